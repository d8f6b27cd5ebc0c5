/*
 * Static helpers for quest screens. They cover type and status code checks, time window tests,
 * lookups of a quest enemy's up to three members in MasterDBQuestEnemy, summing battle records,
 * and whether any episode quest is playable now. The member helpers read qe_member_1_id to
 * qe_member_3_id in that order and skip ids that don't resolve.
 */
using System;
using System.Collections.Generic;
using Sfs.Unity.Native.AudioToolkit;
using Sollavo.Lib.Web.Api.Item;
using Sollavo.Lib.Web.Api.Quest;
using Sollavo.Lib.Battle;
using BraleTor.Csv;

namespace BraleTor
{
    public class QuestUtil
    {
        /// <summary>
        /// Quest type codes: 1 arcade, 2 special, 3 marathon, 4 tower, 5 episode, 11 tag.
        /// </summary>
        public static bool IsArcade(int type)
        {
            return type == 1;
        }

        public static bool IsSpecial(int type)
        {
            return type == 2;
        }

        public static bool IsMarathon(int type)
        {
            return type == 3;
        }

        public static bool IsTower(int type)
        {
            return type == 4;
        }

        public static bool IsTag(int type)
        {
            return type == 11;
        }

        public static bool IsEpisode(int type)
        {
            return type == 5;
        }

        public static bool IsCard(int type)
        {
            return type == 1;
        }

        /// <summary>
        /// A status of 2 means cleared, and any negative status means the quest was never played.
        /// </summary>
        public static bool IsClear(int status)
        {
            return status == 2;
        }

        public static bool IsFirstPlay(int status)
        {
            return status < 0;
        }

        public static bool IsQuestFlag(int flag)
        {
            return flag > 0;
        }

        /// <summary>
        /// Both ends are inclusive, so a now equal to begin or end counts as inside.
        /// </summary>
        public static bool Between(DateTime now, DateTime begin, DateTime end)
        {
            if (begin <= now && now <= end)
            {
                return true;
            }
            return false;
        }

        public static bool Between(TimeSpan now, TimeSpan begin, TimeSpan end)
        {
            if (begin <= now && now <= end)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the window is an hour or less, which includes a negative span when end
        /// precedes begin. Begin 10:00 and end 10:45 give 0.75 hours and true; end 11:30 gives 1.5
        /// and false.
        /// </summary>
        public static bool IsTimeQuest(TimeSpan end, TimeSpan begin)
        {
            TimeSpan term = end - begin;
            if (1.0 >= term.TotalHours)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 0 when the enemy is null or when none of its three member ids resolves.
        /// </summary>
        public static int GetMainCharacterIdFromEnemy(QuestEnemyData enemy)
        {
            if (null == enemy) return 0;
            QuestEnemyMemberData member = GetMainMemberFromEnemy(enemy);
            if (null == member) return 0;
            return member.qe_member_character_id;
        }

        /// <summary>
        /// Falls back from member 1 to member 2 to member 3 and returns the first that exists in
        /// the master data.
        /// </summary>
        public static QuestEnemyMemberData GetMainMemberFromEnemy(QuestEnemyData enemy)
        {
            if (enemy == null) return null;
            QuestEnemyMemberData ret = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_1_id);
            if (null == ret) ret = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_2_id);
            if (null == ret) ret = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_3_id);
            return ret;
        }

        /// <summary>
        /// The list keeps member order, and for a null enemy it is empty rather than null.
        /// </summary>
        public static List<QuestEnemyMemberData> GetMembersFromEmeyData(QuestEnemyData enemy)
        {
            List<QuestEnemyMemberData> retList = new List<QuestEnemyMemberData>();
            if (null == enemy) return retList;

            QuestEnemyMemberData ret = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_1_id);
            if (null != ret) retList.Add(ret);
            ret = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_2_id);
            if (null != ret) retList.Add(ret);
            ret = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_3_id);
            if (null != ret) retList.Add(ret);
            return retList;
        }

        public static List<QuestEnemyMemberData> GetMembersFromEmeyId(int enemyId)
        {
            QuestEnemyData enemy = MasterDBQuestEnemy.GetEnemyDataById(enemyId);
            return GetMembersFromEmeyData(enemy);
        }

        /// <summary>
        /// Returns the distinct card types in first-seen order, so members of types 2, 2 and 3 give
        /// [2, 3].
        /// </summary>
        public static List<CardType> GetEnemyCardTypes(QuestEnemyData enemy)
        {
            List<CardType> retList = new List<CardType>();
            if (null == enemy) return retList;

            QuestEnemyMemberData data = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_1_id);
            if (null != data)
            {
                CardType type = (CardType)data.qe_member_type;
                if (false == retList.Contains(type))
                    retList.Add(type);
            }
            data = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_2_id);
            if (null != data)
            {
                CardType type = (CardType)data.qe_member_type;
                if (false == retList.Contains(type))
                    retList.Add(type);
            }
            data = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_3_id);
            if (null != data)
            {
                CardType type = (CardType)data.qe_member_type;
                if (false == retList.Contains(type))
                    retList.Add(type);
            }
            return retList;
        }

        /// <summary>
        /// Adds each counter of addRecord into baseRecord in place. ScFinish stays true once either
        /// record has it.
        /// </summary>
        public static void AddBattleRecord(BattleInfo2.BattleRecord baseRecord, BattleInfo2.BattleRecord addRecord)
        {
            baseRecord.Damage += addRecord.Damage;
            baseRecord.Damaged += addRecord.Damaged;
            baseRecord.Wave += addRecord.Wave;
            baseRecord.Round += addRecord.Round;
            baseRecord.Turn += addRecord.Turn;
            baseRecord.StunValue += addRecord.StunValue;
            baseRecord.StunedValue += addRecord.StunedValue;
            baseRecord.StunNum += addRecord.StunNum;
            baseRecord.StunedNum += addRecord.StunedNum;
            baseRecord.TapSuccessNum += addRecord.TapSuccessNum;
            baseRecord.ScFinish |= addRecord.ScFinish;
        }

        /// <summary>
        /// Sorts episodes by sort_priority ascending and walks them in that order. An episode is
        /// skipped if its requirement is met and it is cleared. The requirement counts as met when
        /// require_quest_id is 0 or less or that quest is cleared. A met requirement with the
        /// episode uncleared returns true. The walk stops with false at the first unmet
        /// requirement, so later episodes are never checked. For A cleared, then B requiring A and
        /// uncleared, the result is true.
        /// </summary>
        public static bool IsPlayableEpisode()
        {
            List<QuestData> list = MasterDBQuest.GetEpisodeList();
            list.Sort(delegate(QuestData a, QuestData b)
            {
                return a.sort_priority - b.sort_priority;
            });
            foreach (QuestData data in list)
            {
                bool isFoundRequire = false;
                if (0 < data.require_quest_id)
                {
                    isFoundRequire = PlayStatusManager.IsClearQuest(data.require_quest_id);
                }
                else
                {
                    isFoundRequire = true;
                }
                if (isFoundRequire)
                {
                    if (PlayStatusManager.IsClearQuest(data.quest_id))
                    {
                        continue;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
