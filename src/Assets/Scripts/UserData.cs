/*
 * Holds the player's state in the static UserData.userData. Init fills it with a default player,
 * five level-1 cards, DECK_MAX empty decks and a protect list read back from PlayerPrefsManager.
 * The static helpers then read that single instance to look up cards, decks, currencies and
 * protected cards, so Init must run before any of them. Nested types describe the player info,
 * cards, deck slots and currencies, plus gacha and account enums.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Sollavo.Lib.Web.Api.RankingTitle;

public class UserData
{
    //基本情報
	public UserInfo info;
	//カード一覧
	public List<UserCard> card;
	/// <summary>
	/// Index by user_card_id, built from card by updateCardTable. It stays null until
	/// UserCardFromUserCardID or updateCardTable runs, and is not refreshed by itself when card
	/// changes.
	/// </summary>
	public Dictionary<int,UserCard> card_list;
	//デッキ一覧
	public Dictionary<int,Deck> deck;
	//通貨一覧
	public List<UserCurrency> currency;
	
	/// <summary>
	/// User card ids marked as protected, kept in insertion order and saved as a JSON-style array
	/// under the key ProtectCard.
	/// </summary>
	public List<int> protect_list;

    public List<RankingTitle> ranking_titles;

    public static UserData userData = null;
	
	/// <summary>
	/// Replaces any existing instance. The decks are keyed 0 to DECK_MAX-1, and deck_id starts at
	/// 1.
	/// </summary>
	public static void Init()
	{
		userData = new UserData();
		
		//情報
		userData.info = new UserInfo();
		userData.info.user_name = "プレイヤー";
		userData.info.user_level = 1;
		userData.info.stamina_point = 100;
		userData.info.max_stamina_point = 100;
		userData.info.battle_point = 100;
		userData.info.max_battle_point = 100;
		userData.info.deck_id = 1;
		//カード
		userData.card = new List<UserCard>();
		userData.card.Add(
			new UserCard(){
				user_card_id = 1,
				card_id = 1,
				user_card_level = 1,
				user_card_level_max = 10
			}
		);
		userData.card.Add(
			new UserCard(){
				user_card_id = 2,
				card_id = 2,
				user_card_level = 1,
				user_card_level_max = 10
			}
		);
		userData.card.Add(
			new UserCard(){
				user_card_id = 3,
				card_id = 3,
				user_card_level = 1,
				user_card_level_max = 10
			}
		);
		userData.card.Add(
			new UserCard(){
				user_card_id = 4,
				card_id = 4,
				user_card_level = 1,
				user_card_level_max = 10
			}
		);
		userData.card.Add(
			new UserCard(){
				user_card_id = 5,
				card_id = 5,
				user_card_level = 1,
				user_card_level_max = 10
			}
		);
		
		//デッキ
		userData.deck = new Dictionary<int, Deck>();
		for( int i = 0; i < Deck.DECK_MAX; ++i )
		{
			Deck deck = new Deck(i);
			userData.deck.Add( i, deck );
		}

        // 通貨
        userData.currency = new List<UserCurrency>();

        // ゲームをアップデートしたときに値を初期化
        userData.info.stamina_point = 0;
        // These overwrite the 100 set above, so the player starts with 0 stamina and 0 battle
        // points and no leftover recovery time.
        userData.info.battle_point = 0;
        userData.info.sp_past = 0f;
        userData.info.bp_past = 0f;

        // An empty or missing entry gives an empty list. Otherwise the string written by
        // UpdateProtectCard is parsed back into ids.
        string saveData = PlayerPrefsManager.GetString("ProtectCard", string.Empty);
        if(saveData.Length > 0)
        {
            userData.protect_list = JsonUtil.ToObject<List<int>>(saveData);
        }
        else
        {
            userData.protect_list = new List<int>();
        }

        userData.ranking_titles = new List<RankingTitle>();
    }

    /// <summary>
    /// Saves only when the list actually changes, so adding an id twice or removing one that is
    /// absent writes nothing.
    /// </summary>
    public static void SetProtectCard(int user_card_id, bool protect = true)
    {
        List<int> list = userData.protect_list;
        if (protect)
        {
            if (!list.Contains(user_card_id))
            {
                list.Add(user_card_id);
                UpdateProtectCard();
            }
        }
        else
        {
            if (list.Contains(user_card_id))
            {
                list.Remove(user_card_id);
                UpdateProtectCard();
            }
        }
    }

    /// <summary>
    /// Writes the ids as a bracketed, comma-separated list. For example, ids 3 and 8 become [3,8],
    /// and an empty list becomes [].
    /// </summary>
    public static void UpdateProtectCard()
    {
        List<int> list = userData.protect_list;

        StringBuilder stb = new StringBuilder();

        foreach(int data in list)
        {
            if(stb.Length > 0)
            {
                stb.Append(",");
            }
            stb.Append(data.ToString());
        }

        stb.Insert(0, '[');
        stb.Append(']');
        PlayerPrefsManager.SetString("ProtectCard", stb.ToString());
        PlayerPrefsManager.Save();
    }

    /// <summary>
    /// Card capacity minus owned cards. For example, extra_card_num 10 and 95 cards gives
    /// 110-95=15. It reads card_list, so updateCardTable must have run first.
    /// </summary>
    public int card_box_free_num
	{
		get
		{
			return this.info.card_max_limit - card_list.Count;
		}
	}

	// カードテーブルをアップデートする
	public static void updateCardTable(){
		// Dictionary.Add throws if two cards share a user_card_id.
		userData.card_list = new Dictionary<int, UserCard> ();
		foreach ( UserCard card in userData.card ) {
			userData.card_list.Add (card.user_card_id, card);
		}
	}

	/// <summary>
	/// Builds the index on first use. It returns null for an unknown id instead of throwing.
	/// </summary>
	public static UserCard UserCardFromUserCardID(int user_card_id){
		if (userData.card_list == null) {
			// NULLだったら
			updateCardTable();
		}
		
		UserCard data = null;
		userData.card_list.TryGetValue(user_card_id, out data);
		return data;
	}
	
	/// <summary>
	/// Delegates to the deck chosen by info.deck_id. The asserts only check that Init has run.
	/// </summary>
	public static int GetUserDeckUserCardID( int set_id , int row_pos , int col_pos )
	{
		DebugTool.Assert(userData != null);
		DebugTool.Assert(userData.deck != null);
		Deck deck = getUseDeck();
		
		return deck.GetCardId(set_id, row_pos, col_pos);
	}

    // デッキに存在するかチェック
    public static bool CheckDeckCard(int user_card_id)
    {
        DebugTool.Assert(userData != null);

        Deck deck = getUseDeck();

        return deck.isDeck(user_card_id);
    }

    // プロテクトに登録されているか
    public static bool CheckProtectCard(int user_card_id)
    {
        return userData.protect_list.Contains(user_card_id);
    }

    //デッキのHPATKを求める
    public static void GetDeckHPATK()
    {
        UserInfo info = userData.info;
        Deck deck = getUseDeck();
        int deck_hp = deck.GetTotalHp();
        int deck_atk = deck.GetTotalAtk();
        info.deck_hp = deck_hp;
        info.deck_atk = deck_atk;
        DebugTool.Log("deck_hp:" + deck_hp);
        DebugTool.Log("deck_atk:" + deck_atk);
    }

    // バトルポイント
    public static int GetDeckTotalBattlePoint()
    {
        UserInfo info = userData.info;
        Deck deck = getUseDeck();
        int deck_hp = deck.GetTotalHp();
        int deck_atk = deck.GetTotalAtk();
        int deck_def = deck.GetTotalDef();
        return deck_hp + deck_atk + deck_def;
    }

    /// <summary>
    /// The indexer throws if info.deck_id is not one of the keys Init created.
    /// </summary>
    public static Deck getUseDeck()
    {
        return userData.deck[userData.info.deck_id];
    }

    // 通貨IDから個数を取得
    public static int getUserCurrencyNumByCurrencyId(int currency_id)
    {
        // Returns the count of the first matching entry. An id with no entry counts as 0.
        foreach (UserCurrency currency in userData.currency)
        {
            if(currency.currency_id == currency_id )
            {
                return currency.currency_num;
            }
        }
        // なかったら0
        return 0;
    }
    
	
	/// <summary>
	/// Account figures and resource counters for the player. The properties below derive the total
	/// gem count, card capacity and card-extension limits from the stored counters.
	/// </summary>
	public class UserInfo
	{
		public int		user_id               ;	// ユーザID
		public string	user_name             ;	// ユーザ名
		public int		user_level            ;	// ユーザレベル
		public int		user_exp              ;	// ユーザ経験値
		public int		stamina_point         ;	// スタミナ
		public int		battle_point          ;	// バトルポイント
		public int		deck_id               ;	// 使用デッキ番号
		public int		extra_friend_num      ;	// フレンド拡張回数
		public int		extra_card_num        ;	// 拡張カードボックス回数
		public int		login_num             ;	// ログイン回数
		public int		zip_id                ;	// 住所ID
		public int		account_level         ;	// アカウントレベル
		/// <summary>
		/// Fractional recovery time carried over between updates for stamina and battle points.
		/// </summary>
		public float		sp_past               ;	// 現在時刻に対するスタミナ計算用の余り
		public float		bp_past               ;	// 現在時刻に対するバトルポイント計算用の余り
		public int		view_stamina_point    ;	// 表示用スタミナ
		public int		view_battle_point     ;	// 表示用バトルポイント
        private int     _max_stamina_point;
        private int     _max_battle_point;

        public int      level_exp = 0;        // レベルに対する経験値（表示用）
        public int      next_exp = 0;         // 次のレベルに必要な経験値
        public int      normal_gem = 0;       // 通常ジェム
        public int      zenny = 0;            // ゼニー
        public int      friend_point = 0;     // フレンドポイント
        public int      bonus_gem = 0;        // ボーナスジェム
        
        public Dictionary<int, int> evolutionMaterial = null;   // 進化素材
        public Dictionary<int, int> battleCoin = null;          // バトルコイン
        public Dictionary<int, int> marathonCoin = null;        // マラソンコイン
        public Dictionary<int, int> boostItem = null;           // ブーストアイテム
        public Dictionary<int, int> keyItem = null;             // キー
        public Dictionary<int, int> arousalItem = null;         // 覚醒素材
        public int      now_pv_rank = 0;                      // 対戦ランク
        public int      now_raid_rank = 0;                    // 共同討伐ランク
        public int      past_pv_rank = 0;                     // 前回対戦ランク
        public int      past_raid_rank = 0;                   // 前回共同討伐ランク
        public int      fight_point = 0;                      // ファイトP
        public int      friend_num = 0;                       // フレンド数
        public int      deck_hp = 0;                          // デッキのHP
        public int      deck_atk = 0;                         // デッキのATK
        public int      player_point = 0;
        public int      profile_comment_id = 0;               // プロフィールコメント
        public int      vs_highscore = 0;
        public int      vs_totalscore = 0;
        public List<int>  ranking_title_ids;
        public int personal_title_id = 0;         // 称号id
        public bool     tutorial_end = false;
        public int      complite_battle_mission = 0;

        /// <summary>
        /// Static, so the recovery times are shared by every UserInfo.
        /// </summary>
        public static int sp_recover_time = 300;    // スタミナの回復に必要な秒数
        public static int bp_recover_time = 60;     // バトルポイントの回復に必要な秒数
        
        // スタミナ/BP表示
        // max_stamina_point と max_battle_point は拡張がからんでくるため
        // 拡張後の値を取得できるアクセッサを使う
        // 事前に拡張を行った結果を計算して追加分を足しておく
        public int max_stamina_point
        {
            get
            {
                return _max_stamina_point;
            }
            set
            {
                _max_stamina_point = value;
            }
        }
        public int max_battle_point
        {
            get
            {
                return _max_battle_point;
            }
            set
            {
                _max_battle_point = value;
            }
        }
        // 所持ジェム
        public int gem
        {
            get
            {
                // Counts normal and bonus gems together.
                return normal_gem + bonus_gem;
            }
        }
        // カードの所持最大値
        public int card_max_limit
        {
            get
            {
                // Capacity grows one slot per point of extra_card_num, starting from 100.
                return 100 + extra_card_num;
            }
        }
        // カード拡張回数
        public int extra_num_card
        {
            get
            {
                // Integer division: extra_card_num 12 gives 2 extensions, so each extension stands
                // for 5 slots.
                return extra_card_num / 5;
            }
        }
        // カード拡張可能かどうか
        public bool enable_extra_card
        {
            get
            {
                // Allowed while fewer than 30 extensions are used, so at extra_card_num 150 it
                // becomes false.
                return (extra_num_card < 30);
            }
        }
        
    }
    public class UserCard
	{
		public int user_card_id		;	// ユーザカードID
		public long card_id			;	// カードID
		public int user_card_level	;	// カードレベル
		public int user_card_exp	;	// カード経験値
		public int user_card_level_max	;	// カードレベル最大値
		public int user_card_type	;	// カード種別
		public int rank				;	// カード準備ランク
		public bool protect			;
		public bool is_copy;			// カードがコピーかどうか
    }
    public class Slot
	{
		public int user_card_id	;	//ユーザカードID
		public int set_id		;	//セットID
		public int row_pos		;	//配置行
		public int col_pos		;	//配置列
	}
    public class UserDeck
	{
		public int deck_id			;	//デッキ番号
		public List<Slot> slot		;	//スロットリスト
		public int deck_cost		;	//デッキのコスト合計
	}	
    public class UserCurrency
	{
		public int currency_id			;	//通貨ID
		public int currency_num			;	//通貨数
	}

	// ガチャの支払い種類 (gacha_list の paymentType)
	public enum PAYMENT_TYPE
	{
		/// <summary>
		/// The numeric values are the paymentType codes used in gacha_list.
		/// </summary>
		ALL_VALUE = 2,	// paymentValue の通貨で支払う
		CHALLENGE = 4,	// 挑戦ガチャ
	}

	// ガチャの支払いに使う通貨 (paymentValue。table_master_currency.csv の currency_id)
	public enum SHOP_ITEM : long
	{
		GEM = 1,
		FRIEND_POINT = 3,
		GACHA_PT_1 = 12001,
		GACHA_PT_5 = 12005,
		GACHA_PT_10 = 12010,
	}

	// 挑戦ガチャの状態 (gachaChallengeStatus)
	public enum GACHA_CHALLENGE_STATUS
	{
		GET_READY = 0,		// 未挑戦
		NOW_CHALLENGE = 1,	// 挑戦中
		FINISHED = 2,		// 挑戦済み
	}

    public enum AccountLevel
    {
        Normal = 1,
        Level1,
        Level2,
        BAN,
    }
}
