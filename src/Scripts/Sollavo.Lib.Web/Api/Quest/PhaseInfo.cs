using Sollavo.Lib.Web.ResponseSub.Quest;
using System;
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Quest
{
    /// <summary>
    /// フェーズ情報
    /// </summary>
    public class PhaseInfo
    {
        /// <summary>
        /// フェーズ No
        /// </summary>
        public int Number;
        
        /// <summary>
        /// フェーズの種類
        /// </summary>
        public int Type;
        
        /// <summary>
        /// クエストのオプション情報１
        /// </summary>
        public int Opt1;
        
        /// <summary>
        /// クエストのオプション情報２
        /// </summary>
        public int Opt2;
        
        /// <summary>
        /// クエストのオプション情報３
        /// </summary>
        public int Opt3;

        /// <summary>
        /// クエストのオプション文字列情報
        /// </summary>
        public string OptStr;

        /// <summary>
        /// 付与ゼニー
        /// </summary>
        public int Zenny;
        
        /// <summary>
        /// 付与経験値
        /// </summary>
        public int Exp;
        
        /// <summary>
        /// 付与フレンドポイント
        /// </summary>
        public int Fp;
        
        /// <summary>
        /// 付与報酬
        /// </summary>
        public List<RewardInfo> Rewards;

        /// <summary>
        /// Leaves Rewards null. Only the QuestPhase constructor allocates it.
        /// </summary>
        public PhaseInfo()
        {}
        
        public PhaseInfo(QuestPhase questPhase)
        {
            // Copies the snake_case fields of QuestPhase one to one.
            Number = questPhase.phase_number;
            Type = questPhase.type;
            Opt1 = questPhase.opt1;
            Opt2 = questPhase.opt2;
            Opt3 = questPhase.opt3;
            OptStr = questPhase.opt_str;
            Zenny = questPhase.zenny;
            Exp = questPhase.exp;
            Fp = questPhase.fp;

            // Always a new list, so a phase with no rewards gives an empty list rather than null.
            // questPhase.rewards must be non-null.
            Rewards = new List<RewardInfo>();
            foreach (var questReward in questPhase.rewards)
            {
                Rewards.Add(new RewardInfo(questReward));
            }
        }
    }
}
