namespace SollaVan.Loader
{
	/// <summary>
	/// One row of the character command CSV; type holds a TYPE value.
	/// </summary>
	public class CommandDataChara
	{
		//キャラの動作の種類
		//  出る
		//  入る
		//  台詞
		//
		//２つのタイプの場合は
		//入る = 2 + 台詞 = 4
		//という感じで、足して表現する
		public enum TYPE
		{
			OUT			= 1 << 0,
			IN			= 1 << 1,
			TALK		= 1 << 2,
			LOOP_TALK	= 1 << 3,	// ループ中の会話
			LOOP_TALK_END = 1 << 4,	// ループの終端
		}

		//パーツID
		public int phase_id;

		//忘れないようにメモ
		public string note;

		//動作の種類
		// CommandDataChara.TYPEを利用する
		public int type;

		//キャラクター位置
		public int slot;

		//キャラクターID
		public int chara_id;

		//メッセージ
		public string message;
	}
}
