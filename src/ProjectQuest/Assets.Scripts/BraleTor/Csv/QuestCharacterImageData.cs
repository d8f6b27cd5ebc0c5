namespace BraleTor.Csv
{
    /// <summary>
    /// ボス敵のキャラクター名称ーキャラクターIDーキャラクター画像パス紐づけ
    /// ダウンロードフラグの判定で使用する
    /// quest_character_image.csv
    /// </summary>
    public class QuestCharacterImageData
    {
        /// <summary>
        /// [string]
        /// クエストに登場するキャラクターの名称
        /// </summary>
        public string name;
        /// <summary>
        /// [int]
        /// クエストに登場するキャラクターのマスターキャラクターID
        /// </summary>
        public int character_id;
        /// <summary>
        /// [string]
        /// 用途：クエストの背景画像の左側に表示されます。
        /// </summary>
        public string poster_image;
        /// <summary>
        /// [string]
        /// 用途：クエスト一覧のタブが開いたときに表示されます。
        /// </summary>
        public string list_image;
    }
}
