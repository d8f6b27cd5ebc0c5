namespace Sollavo.Lib.Web.Api.Versus
{
	/// <summary>
	/// バーサスを開始 (BP を消費)。結果は WebUtil.GetComData で受け取る
	/// </summary>
	public class Start : Base
	{
		private const string API_URI = "/Versus/Start";

		/// <param name="vsSeq">開催回</param>
		/// <param name="mstVsId">開始するバーサス (Info.Response.Data.id)</param>
		/// <param name="deckId">使うデッキ</param>
		/// <param name="isForcePlay">1: 前回のバーサスが残っていても始める</param>
		public static void Request(int vsSeq, int mstVsId, int deckId, int isForcePlay)
		{
			string postdata = string.Format("vs_seq={0}&mst_vs_id={1}&deck_id={2}&is_force_play={3}", vsSeq, mstVsId, deckId, isForcePlay);
			CommonRequest(API_URI, postdata, true);
		}
	}
}
