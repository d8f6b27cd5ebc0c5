namespace BraleTor.Csv {
    /// <summary>
    /// 敵の出現グループ用のメンバ一覧
    /// quest_enemy_member.csv
    /// </summary>
    public class QuestEnemyMemberData {
        /// <summary>
        /// [string]
        /// デザイナー向けの敵のメンバのノート用情報です。
        /// </summary>
        public string note;
        /// <summary>
        /// QuestEnemyDataのflgからのひも使い目
        /// </summary>
        public int qe_member_id;
        /// <summary>
        /// [int]
        /// 敵のメンバの種別を設定します。
        /// </summary>
        public int qe_member_type;
        /// <summary>
        /// [int]
        /// 敵後のHP
        /// </summary>
        public int qe_member_hp;
        /// <summary>
        /// [int]
        /// 敵の攻撃力
        /// </summary>
        public int qe_member_atk;
        /// <summary>
        /// [int]
        /// 敵の防御率(上下１０％でブレる)
        /// </summary>
        public int qe_member_def;
        /// <summary>
        /// [int]
        /// 敵のクリティカル発生率
        /// </summary>
        public int qe_member_crt;
        /// <summary>
        /// [int]
        /// 敵が持つスキルのID
        /// パッシブスキルマスタのskill_idみたい
        /// 全部登録して編成ごとに10ずつ無効化するとかしたいとか言われてもしょうがないつくりです
        /// そのままだと二つめから表記される
        /// </summary>
        public int qe_member_sc_id;
        /// <summary>
        /// [int]
        /// スキル発動成功確率をパーセンテージで設定
        /// </summary>
        public int qe_member_sc_rate;
        /// <summary>
        /// [int]
        /// 敵が持つ特技のID
        /// アクティブスキルマスタのskill_idとかそんな感じ
        /// </summary>
        public int qe_member_cs_id;
        /// <summary>
        /// [int]
        /// 特技レベルを１～5で設定
        /// こっちもアクティブスキルマスタのskill_lv_idみたいな感じ
        /// </summary>
        public int qe_member_cs_lv;
        /// <summary>
        /// [int]
        /// 参照するキャラクターのID
        /// 全カスマスタのゲーム上のIDにあたる
        /// </summary>
        public int qe_member_character_id;
    }
}
