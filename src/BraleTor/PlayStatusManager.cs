/*
 * Keeps the player's quest progress in static dictionaries, fetched from the server by Init and
 * then updated locally as areas are played and cleared. Each quest's PlayStatus holds an
 * area-number-to-status map plus derived IsNew and IsClear flags, which CheckQuestStatus
 * recomputes after Init and after every SetAreaStatus. Condition progress lives in ConditionStatus
 * entries keyed by the string "questId-areaNumber", so quest 12, area 3 gives "12-3". isPerfect is
 * recomputed against the master condition list after each change. Init must succeed before other
 * members are used, since the dictionaries are null until then.
 */
namespace BraleTor {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Sollavo.Lib.Web.Api.Quest;
    using UnityEngine;

    public class PlayStatusManager {
        /// <summary>
        /// Quest id to progress; Init fills it and SetAreaStatus extends it.
        /// </summary>
        private static Dictionary<int, PlayStatus> _statusDic;
        /// <summary>
        /// Keyed by "questId-areaNumber"; Init fills it and SetAreaConditionStatus extends it.
        /// </summary>
        private static Dictionary<string, ConditionStatus> _conditionDic;
        /// <summary>
        /// Holds an int per key, taken as given from the server or from
        /// SetQuestConditionCompliteStatus and never derived from the other tables.
        /// </summary>
        private static Dictionary<string, int> _conditionCompliteDic;

        // Methods
        private static void CheckQuestConditionStatus(string keyId) {
            ConditionStatus status = null;
            _conditionDic.TryGetValue(keyId, out status);
            List<MasterDBQuestCondition.QuestCondtion> questConditionsById = MasterDBQuestCondition.GetByKey(keyId);
            // Only counts are compared: 3 master conditions and 3 recorded ids make the area
            // perfect, while 2 of 3 do not. An entry with no master list keeps its previous flag.
            if (status != null && questConditionsById != null) {
                if (questConditionsById.Count == status.conditionIds.Count) {
                    status.isPerfect = true;
                }
                else {
                    status.isPerfect = false;
                }
            }
        }

        private static void CheckQuestStatus(int questId) {
            PlayStatus status = null;
            _statusDic.TryGetValue(questId, out status);
            Csv.QuestData quest = MasterDBQuest.GetQuest(questId, false);
            // A quest with no local status or no master row keeps its previous flags.
            if ((status != null) && (quest != null)) {
                List<Csv.QuestAreaData> playableArea = GetPlayableArea(quest.quest_type, questId);
                // IsNew becomes true if any playable area is new, and stays false when no area is
                // playable.
                status.IsNew = false;
                foreach (Csv.QuestAreaData data2 in playableArea) {
                    status.IsNew |= IsNewArea(questId, data2.area_number);
                }
                List<Csv.QuestAreaData> areaList = MasterDBArea.GetAreaList(questId);
                // IsClear starts true and drops at the first uncleared playable area, so an empty
                // playable list counts as cleared. Cleared only-once areas are left out of that
                // list, so they never count against it.
                status.IsClear = true;
                foreach (Csv.QuestAreaData data3 in playableArea) {
                    if (!IsClearArea(questId, data3.area_number)) {
                        status.IsClear = false;
                        break;
                    }
                }
            }
        }

        public static List<int> GetAreaConditionRanks(int questId, int areaNumber) {
            List<int> list = new List<int>();
            // Returns the two-element list [beforeRank, afterRank], or null when the area has no
            // condition entry.
            ConditionStatus status = GetQuestConditions(questId + "-" + areaNumber);
            if ((status != null) && (status.conditionIds != null)) {
                list.Add(status.beforeRank);
                list.Add(status.afterRank);
                return list;
            }
            return null;
        }

        public static List<int> GetAreaConditionStatus(int questId, int areaNumber) {
            ConditionStatus status = GetQuestConditions(questId + "-" + areaNumber);
            if ((status != null) && (status.conditionIds != null)) {
                return status.conditionIds;
            }
            return null;
        }

        private static int GetAreaStatus(int questId, int areaNumber) {
            PlayStatus questStatus = GetQuestStatus(questId);
            // -1 means the quest or area has no record; SaveQuestPlay uses it to detect a first
            // play.
            int status = -1;
            if (((questStatus != null) && (questStatus.AreaStatus != null)) && questStatus.AreaStatus.ContainsKey(areaNumber)) {
                status = questStatus.AreaStatus[areaNumber];
            }
            return status;
        }

        private static PlayStatus GetQuestStatus(int questId) {
            PlayStatus result = null;
            _statusDic.TryGetValue(questId, out result);
            return result;
        }

        public static bool GetQuestConditionStatus(int questId) {
            Csv.QuestData quest = MasterDBQuest.GetQuest(questId, false);
            if (quest != null) {
                List<Csv.QuestAreaData> areaList = MasterDBArea.GetAreaList(questId);
                // Every area of the quest needs an entry with isPerfect set, and a missing entry
                // fails at once. A known quest with no areas returns true.
                foreach (Csv.QuestAreaData data2 in areaList) {
                    ConditionStatus status = null;
                    _conditionDic.TryGetValue(string.Concat(new object[] { questId, "-", data2.area_number }), out status);
                    if (status != null) {
                        if (!status.isPerfect) {
                            return false;
                        }
                        continue;
                    }
                    return false;
                }
                return true;
            }
            return false;
        }

        public static bool GetQuestConditionStatusByKey(int questId, int areaNumber) {
            List<Csv.QuestAreaData> areaList = MasterDBArea.GetAreaList(questId);
            ConditionStatus status = null;
            _conditionDic.TryGetValue(questId + "-" + areaNumber, out status);
            if (status != null) {
                return status.isPerfect;
            }
            return false;
        }

        private static ConditionStatus GetQuestConditions(string keyId) {
            ConditionStatus status = null;
            _conditionDic.TryGetValue(keyId, out status);
            return status;
        }

        public static int GetQuestConditionCompliteStatus(string keyId) {
            int num = -1;
            // Returns -1 when the key is absent.
            if (_conditionCompliteDic.TryGetValue(keyId, out num)) {
                return num;
            }
            return -1;
        }

        public static List<Csv.QuestAreaData> GetPlayableArea(int questType, int questId) {
            List<Csv.QuestAreaData> list = new List<Csv.QuestAreaData>();
            bool flag = false;
            List<Csv.QuestAreaData> areaList = MasterDBArea.GetAreaList(questId);
            foreach (Csv.QuestAreaData data2 in areaList) {
                // Each area is tested on its own: a cleared area marked only_once is dropped, and
                // an area whose require_area_number is above 0 is dropped until that area is
                // cleared. For example, area 2 requiring area 1 appears only after area 1 is
                // cleared.
                flag = IsClearArea(questId, data2.area_number);
                if (flag && QuestUtil.IsQuestFlag(data2.only_once)) {
                    continue;
                }
                if ((data2.require_area_number > 0) && !IsClearArea(questId, data2.require_area_number)) {
                    continue;
                }
                list.Add(data2);
            }
            return list;
        }

        public static IEnumerator Init() {
            // The wait panel stays up until the Status request returns and is hidden on both
            // outcomes.
            WebUtil.SetWaitPanel(true);
            Status.Request();
            // Polls once per frame while the web request is pending.
            while (Sollavo.Lib.Web.Api.Base.WaitCheck(true)) {
                yield return 0;
            }
            Status.Response res = Status.Receive();
            // A nonzero code leaves the dictionaries as they were, null on a first call. It shows
            // an error dialog and ends the coroutine only after that dialog closes.
            if (res.code == 0) {
                _statusDic = new Dictionary<int, PlayStatus>();
                foreach (QuestPlayStatus questStatus in res.PlayStatus) {
                    PlayStatus playStatus = new PlayStatus();
                    playStatus.AreaStatus = new Dictionary<int, int>();
                    // Add throws if the response repeats a quest id.
                    _statusDic.Add(questStatus.QuestId, playStatus);
                    foreach (AreaPlayStatus areaPlayStatus in questStatus.AreaStatus) {
                        playStatus.AreaStatus.Add(areaPlayStatus.Number, areaPlayStatus.Status);
                    }
                    // Flags are derived as each quest is added, from master data and the area map
                    // just filled.
                    CheckQuestStatus(questStatus.QuestId);
                }
                _conditionDic = new Dictionary<string, ConditionStatus>();
                foreach (QuestConditionStatus conditionStatus in res.conditionStatus) {
                    ConditionStatus status = new ConditionStatus();
                    status.conditionIds = new List<int>();
                    _conditionDic.Add(conditionStatus.keyId, status);
                    foreach (Conditions areaConditionIds in conditionStatus.conditionIds) {
                        status.conditionIds.Add(areaConditionIds.conditionId);
                    }
                    // Both ranks start at the count of met conditions the server sent, and they
                    // diverge only when SetAreaConditionStatus raises afterRank.
                    status.beforeRank = status.conditionIds.Count;
                    status.afterRank = status.conditionIds.Count;
                    CheckQuestConditionStatus(conditionStatus.keyId);
                }
                _conditionCompliteDic = new Dictionary<string, int>();
                foreach (QuestConditionCompliteStatus compliteStatus in res.conditionCompliteStatus) {
                    _conditionCompliteDic.Add(compliteStatus.keyId, compliteStatus.compliteStatus);
                }
                WebUtil.SetWaitPanel(false);
            }
            else {
                WebUtil.SetWaitPanel(false);
                main.SetErrorDialog(res.code);
                while (main.ErrorDialogState) {
                    yield return 0;
                }
            }
        }

        public static bool IsClearArea(int questId, int areaNumber) {
            return QuestUtil.IsClear(GetAreaStatus(questId, areaNumber));
        }

        public static bool IsClearQuest(int questId) {
            PlayStatus status = GetQuestStatus(questId);
            if (status == null) {
                return false;
            }
            return status.IsClear;
        }

        public static bool IsNewArea(int questId, int areaNumber) {
            return QuestUtil.IsFirstPlay(GetAreaStatus(questId, areaNumber));
        }

        public static bool IsNewQuest(int questId) {
            PlayStatus status = GetQuestStatus(questId);
            // A quest with no record counts as new, whereas IsClearQuest treats the same case as
            // not cleared.
            if (status == null) {
                return true;
            }
            return status.IsNew;
        }

        public static void SaveQuestClear(int questId, int areaNumber) {
            // SaveQuestClear writes 2 and SaveQuestPlay writes 0; QuestUtil.IsClear and
            // IsFirstPlay interpret these values.
            SetAreaStatus(questId, areaNumber, 2);
        }

        public static void SaveQuestPlay(int questId, int areaNumber) {
            // Only an area with no record gets 0, so replaying a cleared area keeps its stored
            // value.
            if (GetAreaStatus(questId, areaNumber) == -1) {
                SetAreaStatus(questId, areaNumber, 0);
            }
        }

        private static void SetAreaStatus(int questId, int areaNumber, int status) {
            PlayStatus questStatus = GetQuestStatus(questId);
            if (questStatus == null) {
                questStatus = new PlayStatus();
                questStatus.AreaStatus = new Dictionary<int, int>();
                // A quest played for the first time since Init gets a new entry, after which
                // IsNewQuest and IsClearQuest read derived flags instead of their defaults.
                _statusDic.Add(questId, questStatus);
            }
            questStatus.AreaStatus[areaNumber] = status;
            CheckQuestStatus(questId);
        }

        public static void SetAreaConditionStatus(int questId, int areaNumber, int conditionId) {
            ConditionStatus status = GetQuestConditions(questId + "-" + areaNumber);
            if (status == null) {
                status = new ConditionStatus();
                status.conditionIds = new List<int>();
                _conditionDic.Add(questId + "-" + areaNumber, status);
            }
            bool flag = true;
            // A repeated conditionId is not added again, so afterRank counts distinct ids.
            foreach (int num in status.conditionIds) {
                if (num == conditionId) {
                    flag = false;
                    break;
                }
            }
            if (flag) {
                status.conditionIds.Add(conditionId);
            }
            // beforeRank is left as it was, so GetAreaConditionRanks reports the old and new
            // counts until SetEndRank sets both to one value.
            status.afterRank = status.conditionIds.Count;
            CheckQuestConditionStatus(questId + "-" + areaNumber);
        }

        public static void SetEndRank(int questId, int areaNumber, int rank) {
            ConditionStatus status = GetQuestConditions(questId + "-" + areaNumber);
            if ((status != null) && (status.conditionIds != null)) {
                // Areas without a condition entry are ignored.
                status.afterRank = rank;
                status.beforeRank = rank;
            }
        }

        public static void SetQuestConditionCompliteStatus(string keyId, int compliteStatus) {
            int num = 0;
            // Remove then Add replaces the stored value, and an absent key is simply added.
            if (_conditionCompliteDic.TryGetValue(keyId, out num)) {
                _conditionCompliteDic.Remove(keyId);
                _conditionCompliteDic.Add(keyId, compliteStatus);
            }
            else {
                _conditionCompliteDic.Add(keyId, compliteStatus);
            }
        }

        // Nested Types
        private class ConditionStatus {
            /// <summary>
            /// Both ranks hold counts of met conditions unless SetEndRank writes another value.
            /// </summary>
            public int afterRank;
            public int beforeRank;
            public List<int> conditionIds;
            /// <summary>
            /// Set when the number of recorded ids equals the master condition count for the key.
            /// </summary>
            public bool isPerfect;
        }

        private class PlayStatus {
            /// <summary>
            /// Area number to stored status; an area with no entry reads as -1 through
            /// GetAreaStatus.
            /// </summary>
            public Dictionary<int, int> AreaStatus;
            public bool IsClear;
            public bool IsNew;
        }
    }
}
