namespace BraleTor
{
	// クエスト開始 (/Quest/Begin) が返すフェーズの type
	public enum DbPhaseType
	{
		BATTLENORMAL = 1,	// 通常バトル
		BATTLEBOSS = 2,		// ボスバトル
		TALK = 3,			// 会話 (先頭なら開始時、最後なら終了時のスキット)
	}
}
