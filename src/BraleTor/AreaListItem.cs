namespace BraleTor
{
    /// <summary>
    /// エリアのリストに使う、管理クラス
    /// </summary>
    public class AreaListItem
    {
        #region フィールド用の変数

        /// <summary>
        /// クリアしたか？
        /// </summary>
        public bool IsClear;

        /// <summary>
        /// Perfectか？
        /// </summary>
        public bool IsPerfect;
        
        /// <summary>
        /// Newステージか？
        /// </summary>
        public bool IsNew;

        /// <summary>
        /// クエストのタイプ
        /// QuestData.tsv__Quest_type値参照
        /// </summary>
        public int Type;

        /// <summary>
        /// ラベル
        /// </summary>
        public string Label;

        /// <summary>
        /// 表示番号
        /// </summary>
        public int Number;

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title;

        /// <summary>
        /// 説明・条件
        /// </summary>
        public string Explain;

        /// <summary>
        /// イベント
        /// </summary>
        public string RoleText;

        /// <summary>
        /// 回数
        /// </summary>
        public int Round;
        
        /// <summary>
        /// SP
        /// </summary>
        public int Sp;

        /// <summary>
        /// 表示用のカード
        /// </summary>
        public CardInfo Card;

        /// <summary>
        /// フレームタイプ
        /// </summary>
        public int FrameType;

        /// <summary>
        /// クエストID
        /// </summary>
        public int QuestId;

        /// <summary>
        /// 特殊ID
        /// </summary>
        public int SpecialId;

        /// <summary>
        /// エリアID
        /// </summary>
        public int AreaNumber;

        /// <summary>
        /// デッキ制限タイプ
        /// </summary>
        public int DeckLimitType;

        /// <summary>
        /// 特殊通貨ID
        /// </summary>
        public int UseCurrencyId;

        /// <summary>
        /// SPの代わりに必要な特殊通貨数
        /// </summary>
        public int UseCurrencyNum;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// フィールド用の変数を初期化してAreaListItemのインスタンスを作成する
        /// </summary>
        public AreaListItem()
        {
            // Round, Sp, Card and FrameType are not assigned here, so they keep the C# defaults of
            // 0 and null.
            IsClear = false;
            IsPerfect = false;
            IsNew = false;
            Type = 0;
            // Text fields start as empty strings rather than null, so display code can read them
            // without a null check.
            Label = string.Empty;
            Number = 0;
            Title = string.Empty;
            Explain = string.Empty;
            RoleText = string.Empty;
            QuestId = 0;
            SpecialId = 0;
            AreaNumber = 0;
            DeckLimitType = 0;
            UseCurrencyId = 0;
            UseCurrencyNum = 0;
        }

        /// <summary>
        /// QuestAreaDataを渡して初期化してAreaListItemのインスタンスを作成する
        /// </summary>
        public AreaListItem(BraleTor.Csv.QuestData quest, BraleTor.Csv.QuestAreaData area)
        {
            // Both quest and area are dereferenced directly, so passing null for either throws
            // NullReferenceException. The clear, perfect and new flags always start false here;
            // they are not read from either data row.
            IsClear = false;
            IsPerfect = false;
            IsNew = false;
            Type = quest.quest_type;
            Label = string.Empty;
            // Number is the quest's sort priority, so every area built from the same quest gets
            // the same Number.
            Number = quest.sort_priority;
            Title = area.area_name;
            Explain = area.area_info;
            RoleText = string.Empty;
            Round = area.battle_type;
            Sp = area.use_stamina_point;
            Card = null;
            FrameType = 0;
            // QuestId comes from the area row, not from the quest argument, and the two are not
            // checked against each other.
            QuestId = area.quest_id;
            SpecialId = 0;
            AreaNumber = area.area_number;
            DeckLimitType = area.deck_limit_type;
            
            // The currency id and amount are copied as a pair; Sp is still copied above regardless
            // of them.
            UseCurrencyId  = area.use_currency_id;
            UseCurrencyNum = area.use_currency_num;
        }

        #endregion Initialize
    }
}
