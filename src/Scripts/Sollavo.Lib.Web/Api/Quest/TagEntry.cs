/*
 * Creates a tag room. Request builds the form string from the host info plus the shared
 * TagRoomList.ConfigParams, and Call sends it, yields while WaitCheck returns true, then parses
 * the reply and passes the code and response to the callback.
 */
using System.Collections;
using System.Text;
using PelveTor.Data;

namespace Sollavo.Lib.Web.Api.Quest
{
	/// <summary>
	/// タッグモードの部屋を作る (ホスト)
	/// </summary>
	public class TagEntry : Base
	{
		private const string API_URI = "/Quest/TagEntry";
		public delegate void Callback(int code, Lib.Web.Response.Quest.TagEntryResponse response);

		/// <summary>
		/// 部屋を作る。接続先 (url, roomKey) がコールバックに渡る
		/// </summary>
		/// <param name="info">ホストとクエストの情報</param>
		/// <param name="config">募集の条件</param>
		public static IEnumerator Call(Callback callback, TagBattleUserMinimumInfo info, TagBattleConfigInfo config)
		{
			Request(info, config);
			while (WaitCheck()) yield return true;

			Lib.Web.Response.Quest.TagEntryResponse res = null;
			int code = WebUtil.ResponseDataJson(ref res);
			// Without a callback the parsed reply is dropped after this log line.
			if (callback == null) {
				DebugTool.Log(string.Format("{0} の呼び出しにコールバックが設定されていませんでした。", API_URI));
			} else {
				callback(code, res);
			}
		}

		public static void Request(TagBattleUserMinimumInfo info, TagBattleConfigInfo config)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("special_id=").Append(info.SpecialId);
			sb.Append("&quest_id=").Append(info.QuestId);
			sb.Append("&area_number=").Append(info.AreaNumber);
			sb.Append("&card_id=").Append(info.CardId);
			sb.Append("&battle_rank=").Append(info.BattleRank);
			// ConfigParams output starts with '&', so it appends directly after battle_rank.
			sb.Append(TagRoomList.ConfigParams(config));
			CommonRequest(API_URI, sb.ToString(), false);
		}
	}
}
