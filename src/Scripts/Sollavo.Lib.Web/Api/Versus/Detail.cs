/*
 * Requests a versus's round bonuses and character lines by mst_vs_id. Receive parses the reply and
 * stores it in the static Received only when a response comes back non-null, so a failed read
 * keeps the previous details.
 */
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Versus
{
	/// <summary>
	/// バーサスの詳細 (ラウンドボーナス・キャラクターのセリフ)
	/// </summary>
	public class Detail : Base
	{
		private const string API_URI = "/Versus/Detail";

		public class Response
		{
			public int charaId;										// メインキャラクター
			public List<double> rounds = new List<double>();		// ラウンド別のボーナス率 (%)
			public List<CharacterWord> words = new List<CharacterWord>();
		}

		public static Response Received = new Response();

		public static void Request(int mstVsId)
		{
			CommonRequest(API_URI, "mst_vs_id=" + mstVsId, true);
		}

		public static int Receive()
		{
			Response res = null;
			int code = WebUtil.ResponseDataJson(ref res);
			if (res != null) {
				Received = res;
			}
			return code;
		}
	}
}
