/*
 * Collects what the trophy menu knows about one content from three separate responses: the content
 * list JSON, one download URL entry and its achievements. Each setter copies its fields and raises
 * its own Init flag, so a caller can tell which parts have arrived. Achievements arrive one call
 * at a time and are appended to an AchievementList that is created on first use. The two
 * SetAchievement overloads differ in the source type, in whether rewards are copied, and in IsSFS.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Weldaren.Data
{
	public class WeldarenContentInfo
	{
		public bool InitContentList;
		public string ContentId;
		public string ContentName;
		public string ContentFullname;
		public int TagId;
		public string TagName;
		public string TagFullname;
		public string Comment;
		public string Appdata;
		public bool ContentAlive;

		public bool InitContentDownLoadUrllist;
		public int PlatformId;
		public int UrlAlive;
		public string DlUrl;
		public int CrossingFlag;

		public bool InitContentAchievementrelation;
		public string ContentURL;
		public List<WeldarenAchievementInfo> AchievementList;

		/// <summary>
		/// Reads each field from the JsonData by key. Any alive value above zero makes ContentAlive
		/// true, so 2 gives true while 0 or -1 gives false. Calling this again on the same object
		/// overwrites these fields but leaves the URL and achievement data alone.
		/// </summary>
		public void SetContentList(JsonData data)
		{
			string contentId = (string)data["content_id"];
			string contentName = (string)data["content_name"];
			string contentFullname = (string)data["content_fullname"];
			int tagId = (int)data["tag_id"];
			string tagName = (string)data["tag_name"];
			string tagFullname = (string)data["tag_fullname"];
			string comment = (string)data["comment"];
			string appdata = (string)data["appdata"];
			int alive = (int)data["alive"];

			this.ContentId = contentId;
			this.ContentName = contentName;
			this.ContentFullname = contentFullname;
			this.TagId = tagId;
			this.TagName = tagName;
			this.TagFullname = tagFullname;
			this.Comment = comment;
			this.Appdata = appdata;
			this.ContentAlive = alive > 0 ? true : false;
			this.InitContentList = true;
		}
        
		/// <summary>
		/// Copies one download URL entry. UrlAlive stays an int here, unlike ContentAlive. A later
		/// entry for the same content replaces the earlier values.
		/// </summary>
		public void SetContentDownloadUrllist( Weldaren.FrontApi.content.download.Urllist.Response.download_list response )
		{
			this.PlatformId = response.platform_id;
			this.UrlAlive = response.alive;
			this.DlUrl = response.dl_url;
			this.CrossingFlag = response.crossing_flag;
			this.InitContentDownLoadUrllist = true;
		}

		/// <summary>
		/// Builds one achievement from a relation entry, copying its reward_data, and appends it.
		/// Nothing checks whether the achievement id is already in the list, so a repeated entry is
		/// added twice.
		/// </summary>
		public void SetAchievement(Weldaren.FrontApi.content.achievement.Relation.Response.achievement_list data, string achievementString)
		{
			if (this.AchievementList == null) {
				this.AchievementList = new List<WeldarenAchievementInfo> ();
			}

			WeldarenAchievementInfo info = new WeldarenAchievementInfo ();
			info.AchievementId = data.achievement_id;
			info.AchievementDetail = data.achievement_detail;
			info.AchievementText = data.achievement_text;
			info.Category = data.category;
			info.Alive = data.alive > 0 ? true : false;
			info.Difficulty = data.difficulty;
			info.IconUrl = data.icon_url;
			info.IndefiniteFlag = data.indefinite_flag > 0 ? true : false;
			info.StartAt = data.start_at;
			info.EndAt = data.end_at;
			info.RewardName = data.reward_name;
			info.RewardDetail = data.reward_detail;
			info.RewardCount = data.reward_count;
			info.Bit = data.bit > 0 ? true : false;
            info.IsSFS = false;
			// ContentURL is overwritten on every call, so it ends up holding the icon URL of the
			// achievement added last.
			this.ContentURL = info.IconUrl;

			// カプトロフィー報酬取得
			info.RewardList = new List<WeldarenRewardInfo>();
			foreach (Weldaren.FrontApi.content.achievement.Relation.Response.reward_data rewardData in data.reward_data)
			{
				WeldarenRewardInfo reward = new WeldarenRewardInfo();
				reward.Id = rewardData.id;
				reward.Type = rewardData.type;
				reward.Amount = rewardData.amount;
				info.RewardList.Add(reward);
			}

			// 報酬取得演出のフラグセット
			info.GetPresent = false;
			// GetPresent ends up true only when checkNotActiveAchievement returns true for this id
			// against the achievement string and Bit is also set.
			bool stepUp = WeldarenFunc.checkNotActiveAchievement(info.AchievementId, achievementString);

			if (stepUp && info.Bit ) {
				info.GetPresent = true;
			}
			this.AchievementList.Add (info);

			this.InitContentAchievementrelation = true;
		}

        /// <summary>
        /// Works like the relation overload but for the list response. IsSFS is true, the reward
        /// name, detail and count keep their defaults, and RewardList stays empty. The detail view
        /// depends on this by hiding its reward area for IsSFS entries.
        /// </summary>
        public void SetAchievement(Weldaren.FrontApi.content.achievement.List.Response.achievement_list data, string achievementString)
        {
            if (this.AchievementList == null)
            {
                this.AchievementList = new List<WeldarenAchievementInfo>();
            }

            WeldarenAchievementInfo info = new WeldarenAchievementInfo();
            info.AchievementId = data.achievement_id;
            info.AchievementDetail = data.achievement_detail;
            info.AchievementText = data.achievement_text;
            info.Category = data.category;
            info.Alive = data.alive > 0 ? true : false;
            info.Difficulty = data.difficulty;
            info.IconUrl = data.icon_url;
            info.IndefiniteFlag = data.indefinite_flag > 0 ? true : false;
            info.StartAt = data.start_at;
            info.EndAt = data.end_at;
            info.Bit = data.bit > 0 ? true : false;
            info.IsSFS = true;
            this.ContentURL = info.IconUrl;

            // カプトロフィー報酬取得
            info.RewardList = new List<WeldarenRewardInfo>();

            // 報酬取得演出のフラグセット
            info.GetPresent = false;
            bool stepUp = WeldarenFunc.checkNotActiveAchievement(info.AchievementId, achievementString);

            if (stepUp && info.Bit)
            {
                info.GetPresent = true;
            }
            this.AchievementList.Add(info);

            this.InitContentAchievementrelation = true;
        }
    }
}
