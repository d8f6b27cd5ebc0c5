/*
 * One deserialized row of a ranking table. The public fields hold the raw values and the
 * properties expose them read-only, casting term and group to their enums. IsRankin tells whether
 * the row carries a real position.
 */
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Ranking
{
	/// <summary>
	/// ランキングに載ったプレイヤー
	/// </summary>
	public class RankingPlayerInfo
	{
		public int			rankingId;
		public int			rankingTermType;
		public int			rankingGroupType;
		public int			rank;
		public int			rankingPoint;
		public string		userName;
		public int			userLevel;
		public int			zipId;
		public int			userCommentId;
		public long			cardId;
		public int			cardLevel;
		public int			cardRank;
		public List<Sollavo.Lib.Web.Api.RankingTitle.RankingTitle> rankingTitles;

		public int RankingId
		{
			get {
				return this.rankingId;
			}
		}
		public RankingTermType RankingTermType
		{
			get {
				// The cast does not validate, so an unknown number becomes an unnamed enum value.
				return (RankingTermType)this.rankingTermType;
			}
		}
		public RankingGroupType RankingGroupType
		{
			get {
				return (RankingGroupType)this.rankingGroupType;
			}
		}
		public int Rank
		{
			get {
				return this.rank;
			}
		}
		public int RankingPoint
		{
			get {
				return this.rankingPoint;
			}
		}
		public string UserName
		{
			get {
				return this.userName;
			}
		}
		public int UserLevel
		{
			get {
				return this.userLevel;
			}
		}
		public int ZipId
		{
			get {
				return this.zipId;
			}
		}
		public long CardId
		{
			get {
				return this.cardId;
			}
		}
		public int CardLevel
		{
			get {
				return this.cardLevel;
			}
		}
		public int CardRank
		{
			get {
				return this.cardRank;
			}
		}
		/// <summary>
		/// This returns the stored list itself, so a caller's changes show up on this object.
		/// </summary>
		public List<Sollavo.Lib.Web.Api.RankingTitle.RankingTitle> RankingTitles
		{
			get {
				return this.rankingTitles;
			}
		}

		/// <summary>
		/// 順位がついているか (0 は不参加、999999 は圏外)
		/// </summary>
		public bool IsRankin()
		{
			// Example: ranks 1 and 999998 count as ranked; 0, 999999 and negative ranks do not.
			return 0 < this.rank && this.rank < 999999;
		}
	}
}
