/*
 * Fetches past ranking results. Call posts keytime and offset through Request, yields while
 * WaitCheck returns true, then parses the reply and passes the code and response to the callback.
 */
using System.Collections;
using System.Text;

namespace Sollavo.Lib.Web.Api.Ranking
{
	/// <summary>
	/// ランキング履歴
	/// </summary>
	public class RankingHistory : Base
	{
		private const string API_URI = "/Ranking/RankingHistory";
		public delegate void Callback(int code, Lib.Web.Response.Ranking.RankingHistoryResponse response);

		/// <summary>
		/// 過去のランキング結果を取得
		/// </summary>
		/// <param name="keytime">基準時刻 (UNIX時間)</param>
		/// <param name="offset">取得開始位置</param>
		public static IEnumerator Call(long keytime, int offset, Callback callback)
		{
			Request(keytime, offset);
			while (WaitCheck()) yield return true;

			Lib.Web.Response.Ranking.RankingHistoryResponse res = null;
			int code = WebUtil.ResponseDataJson(ref res);
			// Without a callback the parsed result is discarded after this log line.
			if (callback == null) {
				DebugTool.Log(string.Format("{0} の呼び出しにコールバックが設定されていませんでした。", API_URI));
			} else {
				callback(code, res);
			}
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public static void Request(long keytime, int offset)
		{
			StringBuilder sb = new StringBuilder();
			// Example: keytime 100 and offset 20 produce "keytime=100&offset=20".
			sb.Append("keytime=");
			sb.Append(keytime);
			sb.Append("&offset=");
			sb.Append(offset);
			CommonRequest(API_URI, sb.ToString(), false);
		}
	}
}
