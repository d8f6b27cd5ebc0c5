/*
 * Keeps quest area rows in a static dictionary whose key joins the quest ID and the area number
 * with a colon. LoadAreaData fills the dictionary. GetArea and GetAreaList read it, so
 * LoadAreaData must run before either of them.
 */
using System.Collections.Generic;
using BraleTor;
using BraleTor.Csv;

namespace BraleTor
{
    /// <summary>
    /// クエスト⇔面の紐づけ情報のMasterDB
    /// </summary>
    public class MasterDBArea
    {
        // Key:QuestID_AreaNumber
        private static Dictionary<string, QuestAreaData> _areaDic;

        /// <summary>
        /// エリア情報データの初期化
        /// </summary>
        public static void LoadAreaData(string csv)
        {
            // A new dictionary replaces the old one, so calling this again drops all earlier rows.
            _areaDic = new Dictionary<string, QuestAreaData>();

            var areas = CSVUtil.ToObject<QuestAreaData>(csv);
            foreach (var area in areas)
            {
                // Quest 12, area 3 gives the key "12:3". GetArea builds its key in the same
                // format, so the two must stay identical. Dictionary.Add throws if the same quest
                // and area pair appears twice.
                var key = string.Format("{0}:{1}", area.quest_id, area.area_number);
                _areaDic.Add(key, area);
            }
        }

        /// <summary>
        /// 指定した面情報の取得
        /// </summary>
        /// <param name="questId">クエストID.</param>
        /// <param name="areaNumber">面番号.</param>
        public static QuestAreaData GetArea(int questId, int areaNumber)
        {
            QuestAreaData area = null;
            var key = string.Format("{0}:{1}", questId, areaNumber);
            // TryGetValue leaves area null when the key is missing, so an unknown pair returns
            // null.
            _areaDic.TryGetValue(key, out area);
            return area;
        }

        /// <summary>
        /// 指定したクエストの面リスト取得
        /// </summary>
        /// <returns>エリアリスト.</returns>
        /// <param name="questId">クエストID.</param>
        public static List<QuestAreaData> GetAreaList(int questId)
        {
            List<QuestAreaData> areaList = new List<QuestAreaData>();
            // Scans every stored row. An unknown quest gives an empty list, and the order follows
            // dictionary enumeration.
            foreach (var val in _areaDic.Values)
            {
                if (val.quest_id == questId)
                {
                    areaList.Add(val);
                }
            }

            return areaList;
        }
    }
}
