namespace BraleTor.Csv {
    /// <summary>
    /// 敵の出現グループ
    /// ルルブ(画面左のキャラ絵)のダウンロードフラグのためのみに使用
    /// quest_enemy_group.csv
    /// </summary>
    public class QuestEnemyGroup {
        /// <summary>
        /// [int]
        /// QuestPhaseDataのoption2と結合し敵出現グループのIDを指定するために使用
        /// </summary>
        public int qe_group_id;
        /// <summary>
        /// [int]
        /// QuestEnemyDataのqe_idと結合し敵識別IDを指定するために使用
        /// </summary>
        public int qe_id;
        /// <summary>
        /// [int]
        /// QuestPhaseDataのoption2がこの値の際、abにより分岐し
        /// aは確率でqe_id
        /// bは必ずqe_id
        /// として判定順がはやく、lotが0以上であることが保障されているレコードが先にabに適用される
        /// 通常敵はaということになる。
        /// </summary>
        public int qe_lot_type;
        /// <summary>
        /// [int]
        /// QuestPhaseDataのoption2がこのIDと一致する場合に、qe_lot_typeの結果を重み付けする。その値によって確率が変わる。
        /// </summary>
        public int qe_lot_rate;
    }
}
