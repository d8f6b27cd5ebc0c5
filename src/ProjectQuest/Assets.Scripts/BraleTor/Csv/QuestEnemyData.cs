namespace BraleTor.Csv
{
    /// <summary>
    /// 敵データ
    /// quest_enemy.csv
    /// </summary>
    public class QuestEnemyData
    {
        /// <summary>
        /// [int]
        /// 敵識別ID
        /// </summary>
        public int qe_id;
        /// <summary>
        /// [string]
        /// デザイナー向けの敵のノート用情報です。
        /// </summary>
        public string note;
        /// <summary>
        /// [int]
        /// 敵の種別を設定します。
        /// </summary>
        public int qe_type;
        /// <summary>
        /// [int]
        /// 小さいほうがよりアクティブに戦闘を行います。
        /// </summary>
        public int qe_ai_level;
        /// <summary>
        /// [int]
        /// ここで用意した行動パターン番号の内容がモンスターの状態ごとに実行されます。
        /// </summary>
        public int qe_ai_pattern;
        /// <summary>
        /// [int]
        /// 敵が持つ特技実行に必要なゲージを設定します。
        /// </summary>
        public int qe_skill_interval;
        /// <summary>
        /// [int]
        /// 敵が持つ特技実行に必要なゲージの初期値を設定します。
        /// </summary>
        public int qe_skill_charge_value;
        /// <summary>
        /// [int]
        /// 敵を倒した場合にユーザーに与えられる経験値
        /// </summary>
        public int qe_exp;
        /// <summary>
        /// [int]
        /// 報酬を設定したIDを記述する。不要な場合は０
        /// </summary>
        public int qe_zenny;
        /// <summary>
        /// [int]
        /// 敵を倒した場合にユーザーに与えられるフレンドポイント
        /// </summary>
        public int qe_fp;
        /// <summary>
        /// [int]
        /// 敵を倒した場合にユーザーに与えられるコイン
        /// </summary>
        public int qe_coin;
        /// <summary>
        /// [int]
        /// 敵を倒した場合に常にユーザーに報酬で用意するID
        /// </summary>
        public int qe_always_reward_group_id;
        /// <summary>
        /// [int]
        /// 敵を倒した場合に報酬を設定したIDを記述する。不要な場合は０
        /// </summary>
        public int qe_lot_reward_group_id_1;
        /// <summary>
        /// [int]
        /// 敵を倒した場合に報酬を設定したIDのドロップ抽選をする回数を記述する。
        /// </summary>
        public int qe_lot_count_1;
        /// <summary>
        /// [float]
        /// 敵を倒した場合に報酬を設定したIDのドロップ確率
        /// </summary>
        public float qe_drop_persent_1;
        /// <summary>
        /// Slots 2 and 3 follow the slot 1 rules: reward group ID (0 when unused), lot count, and
        /// drop percent.
        /// </summary>
        public int qe_lot_reward_group_id_2;
        public int qe_lot_count_2;
        public float qe_drop_persent_2;
        public int qe_lot_reward_group_id_3;
        public int qe_lot_count_3;
        public float qe_drop_persent_3;
        /// <summary>
        /// [string]
        /// 敵の名称
        /// </summary>
        public string qe_name;
        /// <summary>
        /// [string]
        /// ボス敵のエンカウント時のメッセージ
        /// </summary>
        public string qe_encounter_message;
        /// <summary>
        /// [int]
        /// 敵に紐付く敵メンバID
        /// </summary>
        public int qe_member_1_id;
        /// <summary>
        /// [int]
        /// 敵メンバの出現条件を下記フラグ確認して判定する。全部0なら条件なしで必ず出現する。
        /// ・プレイヤーのジョブが２次職以上(2)かつ
        /// ・対象クエストを達成(1)したパーティ
        /// </summary>
        public int qe_member_1_flag;
        /// <summary>
        /// [int]
        /// フラグ条件を満たしている場合に、敵の出現確率を重み付けする。最低でも一体目の敵の合計値は１０とする。
        /// </summary>
        public int qe_member_1_rate;
        /// <summary>
        /// [int]
        /// 敵に紐付く敵メンバID
        /// </summary>
        public int qe_member_2_id;
        /// <summary>
        /// [int]
        /// 敵メンバの出現条件を下記フラグ確認して判定する。全部0なら条件なしで必ず出現する。
        /// ・プレイヤーのジョブが２次職の転職途中(1)
        /// ・プレイヤーが紋章装備可能レベルを満たしていて(銀1,金2,黒4)
        /// かつ プレイヤーが0~10だったら紋章を装備している(1)
        /// ・対象クエストを達成(1)したパーティ
        /// </summary>
        public int qe_member_2_flag;
        /// <summary>
        /// [int]
        /// フラグ条件を満たしている場合に、敵の出現確率を重み付けする。最低でも一体目の敵の合計値は１０とする。
        /// </summary>
        public int qe_member_2_rate;
        /// <summary>
        /// [int]
        /// 敵に紐付く敵メンバID
        /// </summary>
        public int qe_member_3_id;
        /// <summary>
        /// [int]
        /// 敵メンバの出現条件を下記フラグ確認して判定する。全部0なら条件なしで必ず出現する。
        /// ・プレイヤーのジョブが１次職(0)かつ
        /// ・プレイヤーが紋章装備可能レベルを満たしていて(銀1,金2,黒4)
        /// かつ プレイヤーが0~10だったら紋章を装備している(1)
        /// ・対象クエストを達成(1)したパーティ
        /// </summary>
        public int qe_member_3_flag;
        /// <summary>
        /// [int]
        /// フラグ条件を満たしている場合に、敵の出現確率を重み付けする。最低でも一体目の敵の合計値は１０とする。
        /// </summary>
        public int qe_member_3_rate;
    }
}
