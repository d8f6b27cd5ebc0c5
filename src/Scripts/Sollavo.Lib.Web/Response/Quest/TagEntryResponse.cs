namespace Sollavo.Lib.Web.Response.Quest
{
	/// <summary>
	/// タッグモードの部屋作成 (/Quest/TagEntry) のレスポンス
	/// </summary>
	public class TagEntryResponse
	{
		/// <summary>
		/// Both stay null until the response fills them; check them before opening the socket.
		/// </summary>
		public string url;			// 部屋の WebSocket の接続先
		public string roomKey;		// 部屋のキー
	}
}
