/*
 * Reward entry of a quest phase, either built empty or copied from a QuestReward's type, id and
 * amount.
 */
using System;
using Sollavo.Lib.Web.ResponseSub.Quest;

namespace Sollavo.Lib.Web.Api.Quest
{
    /// <summary>
    /// クリア報酬情報
    /// </summary>
    public class RewardInfo
    {
        /// <summary>
        /// 報酬種別
        /// </summary>
        public int Type;
        
        // 報酬ID
        public long Id;
        
        // 報酬数
        public int Amount;

        /// <summary>
        /// Leaves Type, Id and Amount at zero.
        /// </summary>
        public RewardInfo()
        {}

        public RewardInfo(QuestReward questReward)
        {
            Type = questReward.reward_type;
            Id = questReward.reward_id;
            Amount = questReward.reward_amount;
        }
    }
}
