/*
 * Parses ranking replies from JSON and caches them in static fields. Each Get method deserializes
 * its own private reply shape. A positive code is logged and returned with the cache left as it
 * was; any other code replaces one cached field (two for the rank list) and is returned.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Ranking
{
	public class Response : Api.Base
	{
		/// <summary>
		/// 開催中の集計期間 ([日間, 週間, イベント] の開催有無)
		/// </summary>
		private class RankingTermListResponse : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
			public List<bool>		    rankingTerms;
		}
		/// <summary>
		/// ランキング一覧
		/// </summary>
		private class RankingListResponse : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
			public List<Ranking>	    rankings;
		}
		/// <summary>
		/// 順位表
		/// </summary>
		private class RankingRankListResponse : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
			public int				    maxPage;
			public List<RankingPlayerInfo> rankingPlayers;
		}
		/// <summary>
		/// 報酬一覧
		/// </summary>
		private class RankingRewardListResponse : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
			public List<RankingReward>  rankingRewards;
		}

		/// <summary>
		/// Term and ranking lists start empty, but player and reward lists start null, so readers
		/// must handle null for those until a parse succeeds.
		/// </summary>
		public static List<bool> rankingTermList = new List<bool>();
		public static List<Ranking> rankingList = new List<Ranking>();
		public static List<RankingPlayerInfo> rankingPlayerList = null;
		public static int rankingPlayerListMaxPage = 0;
		public static List<RankingReward> rankingRewardList = null;

		/// <summary>
		/// 開催中の集計期間を取得
		/// </summary>
		public static int GetRankingTermList(string json)
		{
			RankingTermListResponse res = JsonUtil.ToObject<RankingTermListResponse>(json);
			// Only a positive code counts as an error; 0 and negative codes both store the result,
			// even when its list is null.
			if (0 < res.code) {
				LogError(res.code);
			} else {
				// The cached list is replaced, not merged, so a reference held elsewhere keeps the
				// old items.
				rankingTermList = res.rankingTerms;
			}
			return res.code;
		}

		/// <summary>
		/// ランキング一覧を取得
		/// </summary>
		public static int GetRankingList(string json)
		{
			RankingListResponse res = JsonUtil.ToObject<RankingListResponse>(json);
			if (0 < res.code) {
				LogError(res.code);
			} else {
				rankingList = res.rankings;
			}
			return res.code;
		}

		/// <summary>
		/// 順位表を取得
		/// </summary>
		public static int GetRankingRankList(string json)
		{
			RankingRankListResponse res = JsonUtil.ToObject<RankingRankListResponse>(json);
			if (0 < res.code) {
				LogError(res.code);
			} else {
				rankingPlayerList = res.rankingPlayers;
				// The page count is set together with the players, so both always describe the
				// same reply.
				rankingPlayerListMaxPage = res.maxPage;
			}
			return res.code;
		}

		/// <summary>
		/// 報酬一覧を取得
		/// </summary>
		public static int GetRankingRewardList(string json)
		{
			RankingRewardListResponse res = JsonUtil.ToObject<RankingRewardListResponse>(json);
			if (0 < res.code) {
				LogError(res.code);
			} else {
				rankingRewardList = res.rankingRewards;
			}
			return res.code;
		}

		/// <summary>
		/// The error text comes from WebFunc.GetError and is written to the debug log.
		/// </summary>
		private static void LogError(int code)
		{
			string error = WebFunc.GetError(code);
			DebugTool.Log(string.Format("code:{0} error:{1}", code, error));
		}
	}
}
