/*
 * Searches tag rooms. Both Request overloads send a bracketed user id list plus the filter string
 * from ConfigParams, which TagEntry also reuses, and Receive unpacks the room list from the reply.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PelveTor.Data;

namespace Sollavo.Lib.Web.Api.Quest
{
	/// <summary>
	/// 参加できるタッグモードの部屋の一覧
	/// </summary>
	public class TagRoomList : Base
	{
		private const string API_URI = "/Quest/TagRoomList";

		private class ResponseJson
		{
			public List<TagBattleUserMinimumInfo> rooms;
		}

		/// <summary>
		/// オンラインで募集中の部屋を探す
		/// </summary>
		public static void Request(TagBattleConfigInfo config)
		{
			// An empty id list is sent as an escaped "[]".
			Request(new List<int>(), config);
		}

		/// <summary>
		/// 近くで見つけた端末のユーザーの部屋に絞って探す
		/// </summary>
		public static void Request(List<int> userIds, TagBattleConfigInfo config)
		{
			// Example: ids 5 and 7 become "[5,7]", which is escaped as one value before the config
			// pairs follow.
			CommonRequest(API_URI, "user_ids=" + Uri.EscapeDataString("[" + string.Join(",", userIds) + "]") + ConfigParams(config), false);
		}

		public static int Receive(ref List<TagBattleUserMinimumInfo> rooms)
		{
			ResponseJson res = null;
			int code = WebUtil.ResponseDataJson(ref res);
			// If parsing yields null, rooms keeps whatever the caller passed; a missing rooms
			// field becomes an empty list.
			if (res != null) {
				rooms = res.rooms ?? new List<TagBattleUserMinimumInfo>();
			}
			return code;
		}

		// 募集の条件 (制限しない項目は 0 / 空)
		public static string ConfigParams(TagBattleConfigInfo config)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("&friend_limit=").Append(config.IsFriendLimit ? 1 : 0);
			// When the rank limit is off, both rank type and rank value are sent as 0; likewise
			// the test word is sent empty when its limit is off.
			sb.Append("&rank_limit_type=").Append(config.IsTeamRankLimit ? config.TeamRankLimitType : 0);
			sb.Append("&rank_limit_value=").Append(config.IsTeamRankLimit ? config.TeamRankValue : 0);
			sb.Append("&test_word=").Append(Uri.EscapeDataString(config.IsTestWordLimit ? config.TestWord : string.Empty));
			sb.Append("&comment=").Append(Uri.EscapeDataString(config.Comment ?? string.Empty));
			sb.Append("&connection_type=").Append(config.ConnectionTypeValue);
			return sb.ToString();
		}
	}
}
