/*
 * Sorts quest rows into three dictionaries by quest type using QuestUtil: arcade, episode, and
 * everything else. GetQuest searches all three and can also require the quest to be open now. The
 * arcade and episode list getters return only quests open at call time, judged by IsOpenQuest.
 * Initialize must run first.
 */
using System;
using System.Collections.Generic;
using BraleTor;
using BraleTor.Csv;

namespace BraleTor
{
    /// <summary>
    /// クエスト情報のMasterDB
    /// </summary>
    public class MasterDBQuest
    {
        private static Dictionary<int,QuestData> _MasterArcadeDict;

        private static Dictionary<int,QuestData> _MasterSpecialDict;

        private static Dictionary<int,QuestData> _MasterEpisodeDict;

        public static void Initialize(string csv)
        {
            _MasterArcadeDict = new Dictionary<int, QuestData>();
            _MasterSpecialDict = new Dictionary<int,QuestData>();
            _MasterEpisodeDict = new Dictionary<int,QuestData>();
            var quests = CSVUtil.ToObject<QuestData>(csv);
            foreach (var quest in quests)
            {
                // Arcade is tested before episode, so a type matching both goes to arcade only.
                // Add throws on an ID repeated within one dictionary, but the same ID may sit in
                // different dictionaries.
                if (QuestUtil.IsArcade(quest.quest_type))
                {
                    _MasterArcadeDict.Add(quest.quest_id, quest);
                }
                else if( QuestUtil.IsEpisode(quest.quest_type))
                {
                    _MasterEpisodeDict.Add( quest.quest_id, quest);
                }
                else
                {
                    _MasterSpecialDict.Add(quest.quest_id, quest);
                }
            }
        }

        /// <summary>
        /// クエストを返す
        /// </summary>
        /// <returns>クエスト情報</returns>
        /// <param name="questId">クエストID</param>
        public static QuestData GetQuest(int questId, bool onlyOpen =false)
        {
            QuestData data = null;
            QuestData arcadeData = null;
            QuestData specialData = null;
            QuestData episodeData = null;
            // All three dictionaries are searched. When an ID exists in several, special takes
            // priority over episode, and episode over arcade.
            _MasterArcadeDict.TryGetValue(questId, out arcadeData);
            _MasterSpecialDict.TryGetValue(questId, out specialData);
            _MasterEpisodeDict.TryGetValue(questId, out episodeData);
            data = arcadeData;

            if(specialData != null)
            {
                data = specialData;
            }else if(episodeData != null)
            {
                data = episodeData;
            }

            // With the default onlyOpen of false, the quest is returned whatever its schedule.
            // Otherwise a quest that is not open now becomes null.
            if(onlyOpen && data != null)
            {
                if (!IsOpenQuest(data, DateTime.Now))
                {
                    data = null;
                }
            }
            return data;
        }

        /// <summary>
        /// アーケードクエスト情報を返す
        /// </summary>
        public static List<QuestData> GetArcadeList()
        {
            List<QuestData> list = new List<QuestData>();
            // The time is read once, so every quest in the list is checked against the same
            // instant.
            DateTime now = DateTime.Now;

            foreach( var val in _MasterArcadeDict.Values )
            {
                if (IsOpenQuest(val, now))
                {
                    list.Add(val);
                }
            }
            return list;
        }

        /// <summary>
        /// エピソードクエスト情報を返す
        /// </summary>
        public static List<QuestData> GetEpisodeList()
        {
            List<QuestData> list = new List<QuestData>();
            DateTime now = DateTime.Now;

            foreach(var val in _MasterEpisodeDict.Values)
            {
                if(IsOpenQuest(val, now))
                {
                    list.Add(val);
                }
            }
            return list;
        }

        /// <summary>
        /// クエスト情報が開催中かどうか
        /// </summary>
        public static bool IsOpenQuest(QuestData data, DateTime now)
        {
            // The schedule check is delegated to QuestUtil.Between with the quest's begin and end
            // times.
            if (QuestUtil.Between(now, data.quest_begin, data.quest_end))
            {
                return true;
            }
            return false;
        }
    }
}
