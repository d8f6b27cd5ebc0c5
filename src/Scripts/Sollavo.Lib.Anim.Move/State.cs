namespace Sollavo.Lib.Anim.Move
{
	// Base の進行状態: 待ち時間 → アニメ中 → 終了
	public enum State
	{
		/// <summary>
		/// First member, so a default-initialised State is Wait.
		/// </summary>
		Wait,
		Start,
		End,
	}
}
