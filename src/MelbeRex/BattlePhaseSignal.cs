namespace MelbeRex
{
	// マネージャの段階処理の結果: FORWARD = 次の段階へ進んでよい, HALT = この段階に留まる
	public enum BattlePhaseSignal
	{
		/// <summary>
		/// FORWARD is 0, so an unset default value means advance.
		/// </summary>
		FORWARD = 0,
		HALT = 1,
	}
}
