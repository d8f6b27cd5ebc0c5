namespace SollaVan.Loader
{
	/// <summary>
	/// Like CommandDataChara without slot; type uses CommandDataChara.TYPE.
	/// </summary>
	public class CommnandDataChara
	{

		//パーツID
		public int phase_id;

		//忘れないようにメモ
		public string note;

		//動作の種類
		// TYPEはCommandDataChara.cs を利用する
		public int type;

		//キャラクターID
		public int chara_id;

		//メッセージ
		public string message;
	}
}
