/*
 * Reward tier for one rank band, with read-only properties over the raw fields and a check for
 * whether the tier grants a title.
 */
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Ranking
{
	/// <summary>
	/// 順位帯ごとのランキング報酬
	/// </summary>
	public class RankingReward
	{
		public int		rankTop;			// 順位帯の上端
		public int		rankBottom;			// 順位帯の下端
		public int		rankingTitleId;		// もらえる称号 (0 はなし)
		public List<Sollavo.Lib.Web.Api.Reward.Reward> rewards;

		public int RankTop
		{
			get {
				return this.rankTop;
			}
		}
		public int RankBottom
		{
			get {
				return this.rankBottom;
			}
		}
		public int RankingTitleId
		{
			get {
				return this.rankingTitleId;
			}
		}
		public List<Sollavo.Lib.Web.Api.Reward.Reward> RewardList
		{
			get {
				return this.rewards;
			}
		}

		public bool existsRankingTitle()
		{
			// Any positive id counts as a title; 0 or a negative id means none.
			return 0 < this.rankingTitleId;
		}
	}
}
