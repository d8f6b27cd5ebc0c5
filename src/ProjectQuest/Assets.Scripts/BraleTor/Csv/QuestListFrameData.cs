namespace BraleTor.Csv {
    /// <summary>
    /// クエストフレームデータ
    /// quest_list_frame.csv
    /// </summary>
    public class QuestListFrameData {
        /// <summary>
        /// [int]
        /// クエストフレーム名
        /// </summary>
        public int frame_type;
        /// <summary>
        /// [string]
        /// デザイナー向けのクエストフレームデータのノート用情報です。
        /// </summary>
        public string note;
        /// <summary>
        /// [string]
        /// テンプレートに適用するスプライトの名称です
        /// なお、スプライトはクエスト画面ですべて登録されているので、クエスト画面を開いてからこの処理は実行するようにしてください
        /// </summary>
        public string sprite_name;
        /// <summary>
        /// [int]
        /// クエスト名のテキストのR成分
        /// 255段階
        /// </summary>
        public int title_font_r;

        /// <summary>
        /// クエスト名のテキストのG成分
        /// 255段階
        /// </summary>
        public int title_font_g;

        /// <summary>
        /// クエスト名のテキストのB成分
        /// 255段階
        /// </summary>
        public int title_font_b;

        /// <summary>
        /// クエスト期間のテキストのR成分
        /// 255段階
        /// </summary>
        public int label_font_r;

        /// <summary>
        /// クエスト期間のテキストのG成分
        /// 255段階
        /// </summary>
        public int label_font_g;

        /// <summary>
        /// クエスト期間のテキストのB成分
        /// 255段階
        /// </summary>
        public int label_font_b;
    }
}
