/*
 * Holds one quest area record as public fields and has no logic. CampaignManager.NeedSp reads the
 * instance that MasterDBArea.GetArea returns.
 */
namespace BraleTor.Csv {
    /// <summary>
    /// quest_area.csv読み込みクラス
    /// </summary>
    public class QuestAreaData {
        public int quest_id;
        public int area_number;
        public string area_name;
        public int frame_type;
        public int require_area_number;
        public int area_phase;
        public int only_once;
        public int is_bonus;
        public int boss_enemy_id;
        public int grade_info_id;
        public int user_limit_type;
        public int user_limit_value;
        public int deck_limit_type;
        public int deck_limit_value;
        /// <summary>
        /// Base stamina cost before the SP campaign factor; NeedSp multiplies the two and rounds
        /// the product up.
        /// </summary>
        public int use_stamina_point;
        public int winning_exp;
        public int winning_zenny;
        public int winning_fp;
        public int winning_coin;
        public string area_info;
        public int battle_type;
        public int use_currency_id;
        public int use_currency_num;
    }
}
