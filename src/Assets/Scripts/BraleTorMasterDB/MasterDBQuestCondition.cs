/*
 * Parses quest condition and reward CSV text into static lookup tables keyed by the string
 * quest_id + "-" + area_number, e.g. quest 12 area 3 gives "12-3". Set groups condition rows into
 * one list per key, and SetReward stores one reward row per key. GetByKey and GetRewardByKey
 * return null for unknown keys. They need the matching Set call to have run first, since both
 * dictionaries start null.
 */
using System.Collections.Generic;

public class MasterDBQuestCondition
{
    /// <summary>
    /// Set reuses this list while grouping rows; after Set it refers to the last group, the same
    /// list stored under the final key.
    /// </summary>
    static List<QuestCondtion> detailList = null;

    static Dictionary<string, List<QuestCondtion>> dataByKey = null;
    static Dictionary<string, QuestCondtionReward> rewardByKey = null;

    public class QuestCondtion
    {
        public int quest_id;
        public int area_number;
        public int condition_id;
        public int condition_type;
        public int condition_value1;
        public int condition_value2;
        public int condition_value3;
        public int condition_value4;
        public string condition_detail;
    }

    public class QuestCondtionReward
    {
        public int quest_id;
        public int area_number;
        public int reward1_type;
        public long reward1_id;
        public int reward1_amount;
        public int reward2_type;
        public long reward2_id;
        public int reward2_amount;
        public int reward3_type;
        public long reward3_id;
        public int reward3_amount;
        public int present_add_type;
    }

    public static void Set(string csv)
    {
        List<QuestCondtion> datas = CSVUtil.ToObject<QuestCondtion>(csv);

        dataByKey = new Dictionary<string, List<QuestCondtion>>();

        detailList = new List<QuestCondtion>();

        string beforeKey = null;
        string afterKey = null;
        // Rows are grouped in runs: a row joins the current list while its key equals the previous
        // row's key, so rows sharing a key must be adjacent in the CSV. A key that reappears later
        // makes Dictionary.Add throw ArgumentException.
        datas.ForEach(row =>
        {
            if(null == beforeKey)
            {
                beforeKey = row.quest_id + "-" + row.area_number;
                afterKey = row.quest_id + "-" + row.area_number;
                detailList.Add(row);
            }
            else
            {
                afterKey = row.quest_id + "-" + row.area_number;

                if( true == beforeKey.Equals(afterKey))
                {
                    detailList.Add(row);
                }
                else
                {
                     // add row
                    dataByKey.Add(beforeKey, detailList);
                    beforeKey = afterKey;
                    detailList = new List<QuestCondtion>();
                    detailList.Add(row);
                }
            }
        });

        // Stores the final run, which the loop itself never adds; with zero rows afterKey is still
        // null and Dictionary.Add throws ArgumentNullException.
        dataByKey.Add(afterKey, detailList);
    }

    public static void SetReward(string csv)
    {
        rewardByKey = new Dictionary<string, QuestCondtionReward>();
        List<QuestCondtionReward> datas = CSVUtil.ToObject<QuestCondtionReward>(csv);
        foreach(var row in datas)
        {
            // Each key may appear once; a second row for the same quest and area makes Add throw.
            rewardByKey.Add(row.quest_id + "-" + row.area_number, row);
        }
    }

    public static List<QuestCondtion> GetByKey(string key)
    {
        List<QuestCondtion> result = null;
        dataByKey.TryGetValue(key, out result);

        return result;
    }

    public static QuestCondtionReward GetRewardByKey(string key)
    {
        QuestCondtionReward result = null;
        rewardByKey.TryGetValue(key, out result);

        return result;
    }
}
