/*
 * Data object for a running ranking, whose display strings come from MasterDB messages keyed by
 * enum name. Example: group ALL looks up the code "RANKING_GROUP_ALL".
 */
using System;

namespace Sollavo.Lib.Web.Api.Ranking
{
	/// <summary>
	/// 開催中のランキング
	/// </summary>
	public class Ranking
	{
		public int			rankingSeq;			// ランキングの開催番号
		public int			rankingId;			// ランキング ID (MasterDBRanking)
		public string		rankingName;
		public int			rankingTermType;	// RankingTermType
		public int			rankingGroupType;	// RankingGroupType
		public DateTime		rankingBegin;
		public DateTime		rankingEnd;
		public int			rank;				// 自分の順位 (0 は不参加)
		public bool			isSpecial;

		public int Rank
		{
			get {
				return this.rank;
			}
		}

		public string RankingGroupTypeString
		{
			get {
				// An int with no named member turns into its digits through ToString, e.g.
				// "RANKING_GROUP_9".
				return RankingGroupTypeToString((RankingGroupType)this.rankingGroupType);
			}
		}

		public static string RankingTermTypeToString(RankingTermType type)
		{
			// Term types follow the same naming rule with the RANKING_TERM_ prefix.
			return MasterDB.GetMessageRankingByCode("RANKING_TERM_" + type.ToString());
		}

		public static string RankingGroupTypeToString(RankingGroupType type)
		{
			return MasterDB.GetMessageRankingByCode("RANKING_GROUP_" + type.ToString());
		}
	}
}
