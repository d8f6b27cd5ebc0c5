/*
 * Holds the tower reward list from the API: one TowerReward per floor area, each with its area
 * name, achieved flag and reward, all read through getters; the list starts empty until parsed.
 */
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Tower
{
	/// <summary>
	/// タワーの報酬一覧
	/// </summary>
	public class TowerRewardList
	{
		public List<TowerReward> rewards = new List<TowerReward>();

		public List<TowerReward> Rewards
		{
			get {
				return this.rewards;
			}
		}
	}

	/// <summary>
	/// タワーの階 (エリア) ごとの報酬
	/// </summary>
	public class TowerReward
	{
		public string	areaName;
		public bool		isAchieved;		// 獲得済か
		public Sollavo.Lib.Web.Api.Reward.Reward reward;

		public string AreaName
		{
			get {
				return this.areaName;
			}
		}
		public bool IsAchieved
		{
			get {
				return this.isAchieved;
			}
		}
		public Sollavo.Lib.Web.Api.Reward.Reward Reward
		{
			get {
				return this.reward;
			}
		}
	}
}
