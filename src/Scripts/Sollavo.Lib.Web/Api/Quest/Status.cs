/*
 * Requests the player's quest status; Receive returns a response object whose code field holds the
 * value that ResponseDataJson returned.
 */
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Quest
{
	/// <summary>
	/// クエストのプレイ状況
	/// </summary>
	public class Status : Base
	{
		private const string API_URI = "/Quest/Status";

		public class Response
		{
			public int code;
			public List<QuestPlayStatus> PlayStatus = new List<QuestPlayStatus>();						// クエスト別のエリアの状態
			public List<QuestConditionStatus> conditionStatus = new List<QuestConditionStatus>();		// 達成したクエスト条件
			public List<QuestConditionCompliteStatus> conditionCompliteStatus = new List<QuestConditionCompliteStatus>();
		}

		public static void Request()
		{
			CommonRequest(API_URI, string.Empty, false);
		}

		public static Response Receive()
		{
			Response res = new Response();
			int code = WebUtil.ResponseDataJson(ref res);
			// The code is stored on the response, so callers get the status and the result in one
			// object.
			res.code = code;
			return res;
		}
	}
}
