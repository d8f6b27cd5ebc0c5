/*
 * Holds one achievement as the trophy screens show it. Either SetAchievement overload of
 * WeldarenContentInfo fills it, and its Bit and GetPresent flags drive the cleared count and the
 * receive notice.
 */
using System.Collections.Generic;

namespace Weldaren.Data
{
	public class WeldarenAchievementInfo
	{
		public int AchievementId;
		public string AchievementDetail;
		public string AchievementText;
		public int Category;
		public bool Alive;
		public int Difficulty;
		public string IconUrl;
		public bool IndefiniteFlag;
		public string StartAt;
		public string EndAt;
		public string RewardName;
		public string RewardDetail;
		public int RewardCount;
		public bool Bit;
		public List<WeldarenRewardInfo> RewardList;
		public bool GetPresent;
		public bool IsSFS;
	}
}
