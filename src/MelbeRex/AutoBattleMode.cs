namespace MelbeRex
{
	// オートバトルの状態。MENUAL(手動) は攻撃キャラを自動で選ばない (NONE と同じ)
	public enum AUTO_BATTLE_MODE
	{
		NONE = 0,
		/// <summary>
		/// Alias of NONE, so a switch cannot list both as separate cases.
		/// </summary>
		MENUAL = NONE,
		AUTO = 1,		// 攻撃キャラを自動で選ぶ
		TURBO = 2,		// 自動で、速さ1.5倍
	}
}
