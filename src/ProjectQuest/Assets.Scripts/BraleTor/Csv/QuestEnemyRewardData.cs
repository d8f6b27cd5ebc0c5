namespace BraleTor.Csv
{
    /// <summary>
    /// 敵を倒した場合に付与される報酬
    /// quest_enemy_reward.csv
    /// </summary>
    public class QuestEnemyRewardData
    {
        /// <summary>
        /// [int]
        /// 敵報酬のID
        /// </summary>
        public int reward_group_id;
        /// <summary>
        /// [int]
        /// 報酬の種別を設定します。
        /// </summary>
        public int reward_type;
        /// <summary>
        /// [long]
        /// 報酬の識別IDを設定します。
        /// </summary>
        public long reward_id;
        /// <summary>
        /// [int]
        /// 報酬の枚数を設定します。
        /// </summary>
        public int reward_amount;
        /// <summary>
        /// [int]
        /// 報酬の抽選の重み付けを設定します。
        /// </summary>
        public int reward_ratio;
    }
}
