namespace MelbeRex
{
	// 攻守交替の演出の段階
	public enum BattleTurnSwapStep
	{
		/// <summary>
		/// The later steps take 1 to 4 implicitly; inserting a member shifts them.
		/// </summary>
		NONE = 0,
		FIRST_WIPE_WAIT,		// 1回目のワイプが閉じるのを待つ (ここで攻守を入れ替える)
		WAIT_POPUP,				// ターン表示を待つ
		SECOND_WIPE_WAIT,		// 2回目のワイプが閉じるのを待つ
		SECOND_WIPE_END_WAIT,	// ワイプが開いたら交替終わり
	}
}
