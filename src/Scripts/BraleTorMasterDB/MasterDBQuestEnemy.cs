/*
 * Holds four quest enemy master tables read from CSV files in the master directory. Enemies and
 * enemy members are keyed by their unique ids, and enemy groups and enemy rewards are kept as
 * lists per group id. LoadEntry must queue the four files on an AssetHolder before it loads, and
 * Load parses them once loading is done. Each table reads only its own file, so their order inside
 * Load does not matter. The getters return null for an unknown id, and calling them before Load
 * throws because the dictionaries start null.
 */
using System.Collections.Generic;

namespace BraleTor
{
    public class MasterDBQuestEnemy
    {
        const string FileNameEnemy = "table_master_quest_enemy.csv";
        const string FileNameEnemyGroup = "table_master_quest_enemy_group.csv";
        const string FileNameEnemyMember = "table_master_quest_enemy_member.csv";
        const string FileNameEnemyReward = "table_master_quest_enemy_reward.csv";

        /// <summary>
        /// Built by the Load* methods and replaced whole on every Load, so references taken to an
        /// earlier dictionary are not updated.
        /// </summary>
        static Dictionary<int, Csv.QuestEnemyData> _MasterDataEnemy = null;
        static Dictionary<int, List<Csv.QuestEnemyGroup>> _MasterDataEnemyGroup = null;
        static Dictionary<int, Csv.QuestEnemyMemberData> _MasterDataEnemyMember = null;
        static Dictionary<int, List<Csv.QuestEnemyRewardData>> _MasterDataEnemyReward = null;

        public static void LoadEntry(AssetHolder assetHolder)
        {
            // Same paths as the ones read back in the Load* methods.
            assetHolder.AddLoadAsset("/Archive/MasterDB/" + FileNameEnemy);
            assetHolder.AddLoadAsset("/Archive/MasterDB/" + FileNameEnemyGroup);
            assetHolder.AddLoadAsset("/Archive/MasterDB/" + FileNameEnemyMember);
            assetHolder.AddLoadAsset("/Archive/MasterDB/" + FileNameEnemyReward);
        }

        public static void Load(AssetHolder assetHolder)
        {
            LoadEnemyData(assetHolder);
            LoadEnemyGroupData(assetHolder);
            LoadEnemyMemberData(assetHolder);
            LoadEnemyRewardData(assetHolder);
        }

        static void LoadEnemyData(AssetHolder assetHolder)
        {
            string data = assetHolder.GetString("/Archive/MasterDB/" + FileNameEnemy);

            List<Csv.QuestEnemyData> list = CSVUtil.ToObject<Csv.QuestEnemyData>(data);

            _MasterDataEnemy = new Dictionary<int, Csv.QuestEnemyData>();
            list.ForEach(row =>
            {
                // Each qe_id may appear once; a duplicate makes Add throw and stops the rest of
                // Load.
                _MasterDataEnemy.Add(row.qe_id, row);
            });
        }

        static void LoadEnemyGroupData(AssetHolder assetHolder)
        {
            string data = assetHolder.GetString("/Archive/MasterDB/" + FileNameEnemyGroup);

            List<Csv.QuestEnemyGroup> list = CSVUtil.ToObject<Csv.QuestEnemyGroup>(data);

            _MasterDataEnemyGroup = new Dictionary<int, List<Csv.QuestEnemyGroup>>();
            // Rows with the same qe_group_id collect into one list in file order, whether or not
            // they are adjacent in the CSV.
            list.ForEach(row =>
            {
                List<Csv.QuestEnemyGroup> group = null;

                if (_MasterDataEnemyGroup.ContainsKey(row.qe_group_id))
                {
                    _MasterDataEnemyGroup.TryGetValue(row.qe_group_id, out group);
                }
                else
                {
                    group = new List<Csv.QuestEnemyGroup>();
                    _MasterDataEnemyGroup.Add(row.qe_group_id, group);
                }


                if (null == group)
                {
                     DebugTool.LogError("敵グループデータの中に異常なデータがあります．");
                }
                else
                {
                     group.Add(row);
                }
            });
        }

        static void LoadEnemyMemberData(AssetHolder assetHolder)
        {
            string data = assetHolder.GetString("/Archive/MasterDB/" + FileNameEnemyMember);

            var list = CSVUtil.ToObject<Csv.QuestEnemyMemberData>(data);

            _MasterDataEnemyMember = new Dictionary<int, Csv.QuestEnemyMemberData>();
            list.ForEach(row =>
            {
                // Each qe_member_id may appear once; a duplicate makes Add throw.
                _MasterDataEnemyMember.Add(row.qe_member_id, row);
            });
        }

        static void LoadEnemyRewardData(AssetHolder assetHolder)
        {
            string data = assetHolder.GetString("/Archive/MasterDB/" + FileNameEnemyReward);

            var list = CSVUtil.ToObject<Csv.QuestEnemyRewardData>(data);

            _MasterDataEnemyReward = new Dictionary<int, List<Csv.QuestEnemyRewardData>>();
            // Rows are grouped per reward_group_id the same way as enemy groups, keeping CSV order
            // within each list.
            list.ForEach(row =>
            {
                List<Csv.QuestEnemyRewardData> reward = null;

                if (_MasterDataEnemyReward.ContainsKey(row.reward_group_id))
                {
                    _MasterDataEnemyReward.TryGetValue(row.reward_group_id, out reward);
                }
                else
                {
                    reward = new List<Csv.QuestEnemyRewardData>();
                    _MasterDataEnemyReward.Add(row.reward_group_id, reward);
                }


                if(null == reward)
                {
                     DebugTool.LogError("敵ドロップデータの中に異常なデータがあります．");
                     DebugTool.LogError(string.Format("reward_group_id: {0}" , row.reward_group_id));
                }
                else
                {
                     reward.Add(row);
                }
            });
        }

        //-------------------------------------------------------------------
        //! 敵データ取得
        public static Csv.QuestEnemyData GetEnemyDataById(int id)
        {
            Csv.QuestEnemyData data = null;
            // Null when the id is absent, so callers must check the result.
            _MasterDataEnemy.TryGetValue(id, out data);

            return data; 
        }

        //-------------------------------------------------------------------
        //! 敵グループデータ取得
        public static List<Csv.QuestEnemyGroup> GetQuestEnemyGroupById(int enemyGroupId)
        {
            List<Csv.QuestEnemyGroup> data = null;
            // The returned list is the stored one, so changes to it alter the table for every
            // later caller.
            _MasterDataEnemyGroup.TryGetValue(enemyGroupId, out data);
            return data;
        }

        //-------------------------------------------------------------------
        //! 敵ユニットデータ取得
        public static Csv.QuestEnemyMemberData GetQuestEnemyMemberById(int memberId)
        {
            Csv.QuestEnemyMemberData data = null;
            // Null for an unknown member id; MasterDBUtil.MakeCardInfoFromEnemyMember turns a null
            // member into a null card.
            _MasterDataEnemyMember.TryGetValue(memberId, out data);
            return data;
        }

        //-------------------------------------------------------------------
        //! 敵報酬データ取得
        public static List<Csv.QuestEnemyRewardData> GetQuestEnemyRewardById(int rewardGroupId)
        {
            List<Csv.QuestEnemyRewardData> data = null;
            // Also hands back the stored list, or null for an unknown reward group.
            _MasterDataEnemyReward.TryGetValue(rewardGroupId, out data);
            return data;
        }
    }
}
