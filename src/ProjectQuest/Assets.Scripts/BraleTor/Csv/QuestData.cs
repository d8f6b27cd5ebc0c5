using System;

namespace BraleTor.Csv {
    /// <summary>
    /// クエストの情報
    /// quest_data.csv
    /// </summary>
    public class QuestData {
        /// <summary>
        /// [int]
        /// クエストを識別するID
        /// </summary>
        public int quest_id;
        /// <summary>
        /// [string]
        /// クエストのタイトルとして表示されます。
        /// </summary>
        public string quest_name;
        /// <summary>
        /// [int]
        /// 小さい値部のほうが先に並びます。
        /// </summary>
        public int sort_priority;
        /// <summary>
        /// [int]
        /// このクエストをクリアしないと出現しないというクエストの設定で使用します。
        /// </summary>
        public int require_quest_id;
        /// <summary>
        /// [int]
        /// ストーリー回想、キャラクタークエストなどクエストの種別を設定します。これはクエスト一覧の表示方法が異なるクエストの種別で使用します。
        /// </summary>
        public int quest_type;
        /// <summary>
        /// [int]
        /// クエスト一覧のフレーム(枠)を設定します。
        /// </summary>
        public int frame_type;
        /// <summary>
        /// [int]
        /// クエスト全体の遷移するエリア数を設定します。ただし1から始まる整数で最初のエリアを終了した場合は1。
        /// </summary>
        public int area_num;
        /// <summary>
        /// [int]
        /// カントリーのマスタと結合して、クエスト番号を指定するクエストなどで使用されます。
        /// </summary>
        public int country_id;
        /// <summary>
        /// [int]
        /// 背景マスタデータと結合して、クエストの背景画像を指定します。
        /// </summary>
        public int background_id;
        /// <summary>
        /// [string]
        /// クエスト画面左側に表示される画像を設定します。
        /// </summary>
        public string poster_image;
        /// <summary>
        /// [datetime]
        /// クエストの一般化開始日時
        /// </summary>
        public DateTime quest_begin;
        /// <summary>
        /// [datetime]
        /// クエストの一般化終了日時
        /// </summary>
        public DateTime quest_end;
        /// <summary>
        /// [string]
        /// クエストの詳細に表示する文字列を設定します。
        /// </summary>
        public string quest_info;
        /// <summary>
        /// [int]
        /// 他の4つ同様のフィールドを使用しないでキャラ画像の判定をしている
        /// かつマスターキャラクターIDを保持しているので、同じ名前なら同じキャラと判定して使用
        /// </summary>
        public int poster_character_id;
        public int list_character_id;
    }
}
