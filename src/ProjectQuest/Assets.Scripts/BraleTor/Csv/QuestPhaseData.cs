namespace BraleTor.Csv {
    using System;
    using System.Collections.Generic;
    /// <summary>
    /// エリア内のフェーズ情報
    /// quest_phase.csv
    /// </summary>
    public class QuestPhaseData {
        /// <summary>
        /// [int]
        /// quests_master.quest_id と結合
        /// </summary>
        public int quest_id;
        /// <summary>
        /// [int]
        /// quest_entry_master.area_numberと結合その際、quest_idでも結合
        /// エリア番号を設定。1から始まる
        /// </summary>
        public int area_number;
        /// <summary>
        /// [int]
        /// フェーズの実行順を設定します。1から始まる
        /// </summary>
        public int phase_flow;
        /// <summary>
        /// [int]
        /// フェーズの種類を設定します。
        /// 下記表のリストの中から指定してください。
        /// No.     名称              option_id   option_str
        /// 1   バトル開始         qe_master.id
        /// 2   敵出現グループ　    qe_group_id
        /// 3   エリア終了フェーズ　　　　   
        ///     エリア移動チェック
        ///     初回エリア終了チェック
        ///         条件未達成の場合、unlock_week_day_fgの曜日が移動できません
        ///     
        ///     option_id1 >> 移動先エリア番号
        ///     option_id2 >> 報酬倍率（小数で←ここ重要）      loot_rate/10000
        ///     option_id3 >> 経験値倍率（小数で←ここ重要）    exp_rate/10000
        ///     
        /// 5   ステータス回復      option_id1＞回復量 -1は全回復
        /// </summary>
        public int phase_type;
        /// <summary>
        /// [int]
        /// phase_typeによってリンク先が変わる(なければ0)
        /// </summary>
        public int option_id;
        /// <summary>
        /// For phase_type 3 these hold the reward and exp rates as integers over 10000, e.g. 15000
        /// / 10000 = 1.5.
        /// </summary>
        public int option_id2;
        public int option_id3;
        /// <summary>
        /// [string]
        /// phase_typeによってリンク先が変わる(なければ空文字)
        /// ただしphase_typeが 4 ＝ 曜日開放、クリアしないと進めないなどの文言が効果に適用される
        /// 尚、open_type == 1の場合は、1/2/1/2/1/2/1/2　と区切るとUI側で処理。
        /// </summary>
        public string option_str;

        /// <summary>
        /// [この情報を元に処理をして、雛形作っちゃいます]
        /// クエストIDとエリアIDを指定するとクエストフェーズのデータまとめて返す
        /// quest_phase.csv
        /// QuestIDとエリアはAreaNumberでフェーズをフローの番号で並べて返す
        /// </summary>
        private static Dictionary<int, Dictionary<int, List<QuestPhaseData>>> _Master = null;

        /// <summary>
        /// 値をクラス変数に入れてるだけ
        /// </summary>
        /// <param name="csv">Csv.</param>
        public static void LoadMasterData(string csv) {
            // Each load replaces the whole table, dropping any earlier data.
            _Master = new Dictionary<int, Dictionary<int, List<QuestPhaseData>>>();
            List<QuestPhaseData> datas = CSVUtil.ToObject<QuestPhaseData>(csv);
            // Rows stay in CSV order within each area. Ordering by phase_flow happens only in
            // GetMasterPhases.
            datas.ForEach(row => {
                //クエストID単位で格納
                Dictionary<int, List<QuestPhaseData>> qadidic = null;
                List<QuestPhaseData> list = null;
                if (_Master.ContainsKey(row.quest_id)) {
                    //すでにクエストID単位で存在しているので追加と言う形に
                    _Master.TryGetValue(row.quest_id, out qadidic);
                } else {
                    //ない場合は新規作成風に
                    qadidic = new Dictionary<int, List<QuestPhaseData>>();
                    _Master.Add(row.quest_id, qadidic);
                }

                //エリア単位で格納
                if (qadidic.ContainsKey(row.area_number)) {
                    //すでにエリアID単位で存在しているので追加と言う形に
                    qadidic.TryGetValue(row.area_number, out list);
                } else {
                    //ない場合は新規作成風に
                    list = new List<QuestPhaseData>();
                    qadidic.Add(row.area_number, list);
                }

                // Rows with the same phase_flow are all kept.
                list.Add(row);
            });
        }

        /// <summary>
        /// クエストIDとエリアIDを指定するとクエストフェーズのデータの配列を返す
        /// </summary>
        public static List<QuestPhaseData> GetMasterPhases(int questId, int areaNumber) {
            // Returns null when nothing is loaded, the quest is missing, or the area is missing.
            // Callers must check for null.
            if (_Master == null) {
                //マスター読んだ処理が走ってない場合
                return null;
            }

            Dictionary<int, List<QuestPhaseData>> dic = null;
            List<QuestPhaseData> phases = null;
            //QuestIDで引いて、出てきたリストを
            _Master.TryGetValue(questId, out dic);
            if (dic == null) {
                return null;
            }
            //エリア番号からリストで出してくる
            dic.TryGetValue(areaNumber, out phases);
            if (phases == null) {
                return null;
            }

            //フェーズフロー基準でソートし（昇順）
            phases.Sort((QuestPhaseData a, QuestPhaseData b) => {
                return a.phase_flow - b.phase_flow;
            });
            return phases;
        }
    }
}
