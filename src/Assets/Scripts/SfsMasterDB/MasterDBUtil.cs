/*
 * Loads the master table directory through an AssetHolder, then fills each card-related master
 * table from its CSV once loading ends, and builds CardInfo objects from that master data for own
 * cards, enemies, raid bosses and tag-battle characters. Initialize starts the asynchronous load,
 * and OnInitializeEnd, run as its completion callback, fills the tables, sets isInitialized,
 * clears nowLoading and fires the stored callback once. The static assetHolder, loadEndAction and
 * flags are shared by these steps. The MakeCardInfo methods read the tables filled there, so
 * initialization must have finished before they are called. Rank raises both the level cap and the
 * stats, capped at RANK_MAX, with an extra 20% for ranks above it.
 */
using UnityEngine;

public static class MasterDBUtil
{
    const int RANK_MAX = 5;             // 初期ランク含む、マスタランク最大値
    public const int RANK_ADD_LEVEL = 5; // ランクアップによる最大Lv増加量
    /// <summary>
    /// Per mille, so 80 adds 8% of the base stat for each rank above 1.
    /// </summary>
    public const int RANK_ADD_PARAM_SCALE = 80; // ランクアップによる基本値に対するスケールを千分率で表したもの
    const string MasterTableDir = "/Archive/MasterDB/";
    const string MasterCardInfoPath = "table_master_card_info.csv";
    const string MasterCardRarityPath = "table_master_card_rarity.csv";
    const string MasterGrowTypePath = "table_master_grow_type.csv";
    const string MasterBCSkillPath = "table_master_bc_skill.csv";
    const string MasterBCSkillLevelPath = "table_master_bc_skill_level.csv";
    const string MasterSCSkillPath = "table_master_sc_skill.csv";
    const string MasterCharactorMessage = "table_master_charactor_message.csv";
    const string MasterCharactorMessageLevel = "table_master_charactor_message_level.csv";
    const string MasterEvolutionMaterial = "table_master_evolution_material.csv";

    static System.Action loadEndAction;

    public static bool nowLoading { get; private set; }

    /// <summary>
    /// When already initialized, the callback runs at once and nothing is reloaded; otherwise the
    /// callback is kept until OnInitializeEnd, which fires after the whole directory is loaded.
    /// </summary>
    public static void Initialize(System.Action loadend = null)
    {
        if (isInitialized)
        {
            DebugTool.Log("Already Initialized");
            if (null != loadend) loadend();
            return;
        }
        loadEndAction = loadend;

        assetHolder = new AssetHolder(AssetResource.assetLoader);
        assetHolder.AddLoadAsset(MasterTableDir);
        assetHolder.StartLoadAsset(OnInitializeEnd);

        nowLoading = true;
    }

    /// <summary>
    /// Does nothing unless initialization finished. It releases the holder and the pending callback
    /// and resets only the state held in this class, so a later Initialize loads again.
    /// </summary>
    public static void Clear()
    {
        if (!isInitialized) return;

        assetHolder.Clear();
        assetHolder = null;

        loadEndAction = null;

        isInitialized = false;
    }

    static bool mIsInitialized = false;
    public static bool isInitialized
    {
        get { return mIsInitialized; }
        private set { mIsInitialized = value; }
    }

    static AssetHolder assetHolder = null;

    /// <summary>
    /// Each table reads its CSV out of assetHolder, so this must run after the load completes.
    /// isInitialized is set only once every table is filled, and the callback is nulled after
    /// running so it fires once.
    /// </summary>
    static void OnInitializeEnd()
    {
        MasterDBCardInfo.Initialize(AssetUtil.Combine(MasterTableDir, MasterCardInfoPath), assetHolder);
        MasterDBCardRarity.Initialize(AssetUtil.Combine(MasterTableDir, MasterCardRarityPath), assetHolder);
        MasterDBGrowType.Initialize(AssetUtil.Combine(MasterTableDir, MasterGrowTypePath), assetHolder);
        MasterDBBCSkill.InitBCSkill(AssetUtil.Combine(MasterTableDir, MasterBCSkillPath), assetHolder);
        MasterDBBCSkill.InitBCSkillLevel(AssetUtil.Combine(MasterTableDir, MasterBCSkillLevelPath), assetHolder);
        MasterDBSCSkill.InitSCSkill(AssetUtil.Combine(MasterTableDir, MasterSCSkillPath), assetHolder);
        MasterDBCharactorMessage.Initialize(AssetUtil.Combine(MasterTableDir, MasterCharactorMessage), assetHolder);
        MasterDBCharactorMessage.InitializeLevel(AssetUtil.Combine(MasterTableDir, MasterCharactorMessageLevel), assetHolder);
        MasterDBEvolutionMaterial.Initialize(AssetUtil.Combine(MasterTableDir, MasterEvolutionMaterial), assetHolder);

        isInitialized = true;
        nowLoading = false;
        if (loadEndAction != null)
        {
            loadEndAction();
            loadEndAction = null;
        }
    }

    /*
     * カード情報のマスタデータから，CardInfo情報を作成
     * isCopy: コピーかどうか(紫ランクでJudgeするときも使用)
     */
    public static CardInfo MakeCardInfo(long card_id, int card_level, int rank = 1, bool isCopy = false, bool isMyCard = false)
    {
		// SA不使用、SA切り変更なしで値を作る
		return MakeCardInfoPriv(card_id, card_level, -1, -1, rank, isCopy, isMyCard);
    }

    /*
     * マスターデータと、指定データから、敵カード情報を作成
     * 主に通常戦闘時の敵用を想定
	 * card_mode = 1の時のみ
     */
    public static CardInfo MakeCardInfoEnemyNormal(long card_id, int card_level, int sa_use, int sa_cut_id, int rank)
    {
		CardInfo card_info = MakeCardInfoPriv(card_id, card_level, sa_use, sa_cut_id, rank, false, false);
		DebugTool.Assert(card_info.cardMode == 1, string.Format("敵カードモードは1でなければならない card_mode:{0}", card_info.cardMode));

		return card_info;
    }

    /*
     * マスターデータと、指定データから、敵カード情報を作成
     * 尚、sa_cutなどはガチ対戦用のものを設定しているため、属性ランクで有利を取られないように設定しています．
     * ガチ対戦敵用を想定
	 * card_mode = 1の時のみ
     */
    public static CardInfo MakeCardInfoEnemyPvP(long card_id, int card_level, int rank)
    {
		int sa_use = 50;
		int sa_cut_id = 301;
		CardInfo card_info = MakeCardInfoPriv(card_id, card_level, sa_use, sa_cut_id, rank, false, false);
		DebugTool.Assert(card_info.cardMode == 1, string.Format("敵カードモードは1でなければならない card_mode:{0}", card_info.cardMode));

		return card_info;
    }

	/*
	 * マスターデータと、指定データから、敵カード情報を作成
	 * サーバーのボス設定時のステータスで作成するかどうかはcard_levelに反映
	 * HP, ATK, DEF はバトルに参照する値を設定しています．
	 * 尚、sa_cutなどはガチ対戦用のものを設定しているため、属性ランクで有利を取られないように設定しています．
	 * card_mode=1のボス用と想定
	 */
	public static CardInfo MakeCardInfoRaidBoss(long card_id, int card_level, int hp, int atk, int def, int sa_use, int sa_cut_id, int rank)
	{
		// Base stats are computed at level 1, then replaced below by the given level and stats.
		// The rank bonuses from MakeCardInfoPriv are therefore lost for hp, atk and def, while
		// cardMaxLevel and kira still follow rank.
		CardInfo card_info = MakeCardInfoPriv(card_id, 1, sa_use, sa_cut_id, rank, false, false);
		DebugTool.Assert(card_info.cardMode == 1, string.Format("敵カードモードは1でなければならない card_mode:{0}", card_info.cardMode));

		// 特殊: 上書き
		card_info.level = card_level;
		card_info.hp = hp;
		card_info.atk = atk;
		card_info.def = def;

		return card_info;
	}

    /*
     * マスターデータと、指定データから、敵カード情報を作成する関数の後ろの方の共通処理部分
	 * sa_use,sa_cut_id を 引数にとる.
     */
    private static CardInfo MakeCardInfoPriv(long card_id, int card_level, int sa_use, int sa_cut_id, int rank, bool isCopy, bool isMyCard)
    {
        MasterDBCardInfo.Row master_card_info = MasterDBCardInfo.ByCardID(card_id);

        if (master_card_info == null)
        {
            // An unknown card_id yields a placeholder card rather than null, and rank, isCopy and
            // isMyCard are then ignored.
            return MakeDummyCardInfo(card_level);
        }

        CardInfo card_info = new CardInfo();

        card_info.name = master_card_info.card_name;
        card_info.cardMode = master_card_info.card_mode;
        card_info.cardNo = master_card_info.card_no;
        card_info.cardID = master_card_info.card_id;
        card_info.level = card_level;
        card_info.characterID = master_card_info.character_id;
        card_info.rarity = master_card_info.rarity_id;
        card_info.type = master_card_info.card_type;
        card_info.hp = MasterDBCardInfo.GetHP(master_card_info.card_id, card_level);
        card_info.atk = MasterDBCardInfo.GetATK(master_card_info.card_id, card_level);
        card_info.def = MasterDBCardInfo.GetDEF(master_card_info.card_id, card_level);
        card_info.kira = false;
		
        // The rarity row is used without a null check, so a row must exist for the card's rarity
        // and card mode pair.
        MasterDBCardRarity.Row rarity = MasterDBCardRarity.ByCardRarity(master_card_info.rarity_id, master_card_info.card_mode);
        card_info.rank = rank;
        // Each rank above 1 adds RANK_ADD_LEVEL to the level cap, up to RANK_MAX. With
        // card_level_max 50, rank 3 gives 50 + 2*5 = 60, and rank 7 is capped to 5, giving 70.
        card_info.cardMaxLevel = rarity.card_level_max + (Mathf.Min(card_info.rank, RANK_MAX) - 1) * RANK_ADD_LEVEL;
        card_info.isCopy = isCopy;
        card_info.isMyCard = isMyCard;

		// rank>1～5には+RANK_ADD_PARAM_SCALE*(rank-1)のステータスが追加でつく
		if (1 < card_info.rank)
		{
			// The bonus is base stat * (rank-1) * 80 / 1000, truncated. For example, hp_base 1000
			// at rank 3 adds 1000*2*80/1000 = 160 on top of the level-derived hp.
			int limitedRank = Mathf.Min(card_info.rank, RANK_MAX);
			card_info.hp  += (int)((float)master_card_info.hp_base  * (float)(limitedRank-1) * RANK_ADD_PARAM_SCALE / 1000f);
			card_info.atk += (int)((float)master_card_info.atk_base * (float)(limitedRank-1) * RANK_ADD_PARAM_SCALE / 1000f);
			card_info.def += (int)((float)master_card_info.def_base * (float)(limitedRank-1) * RANK_ADD_PARAM_SCALE / 1000f);
		}

		// rank > 5 にはステータスを2割追加.
		if( RANK_MAX < card_info.rank )
		{
                        // Applied after the rank bonus, so the 20% is taken from the already
                        // raised value: hp 1160 becomes 1160 + 232 = 1392, truncated toward zero.
                        card_info.hp += (int)(card_info.hp * 0.2f);
                        card_info.atk += (int)(card_info.atk * 0.2f);
                        card_info.def += (int)(card_info.def * 0.2f);
                }

        if (master_card_info.super_combo_id != 0)
        {
            card_info.superCombo = new SuperComboInfo(master_card_info.super_combo_id);
        }

		// Only rank exactly 5 sets kira, so ranks above RANK_MAX stay non-kira even with rarity 3
		// or higher.
		if ((int)card_info.rarity >= 3 && card_info.rank == 5 )
		{
			card_info.kira = true;
		}
        return card_info;
    }

    public static CardInfo MakeDummyCardInfo(int card_level)
    {
        // Fixed placeholder values used when the master row is missing; rank, isCopy and isMyCard
        // are not set here.
        CardInfo card_info = new CardInfo();
        card_info.name = "Dummy_MakeDummyCardInfo";
        card_info.cardID = 999999;
        card_info.characterID = CharacterID.SF4_RYU;
        card_info.level = card_level;
        card_info.rarity = CardRarity.N;
        card_info.type = CardType.Red;
        card_info.hp = 100;
        card_info.atk = 30;
        card_info.def = 30;
        card_info.cardMaxLevel = 100;
        card_info.kira = false;
		card_info.cardMode = 1;
		card_info.cardNo = 1;

		card_info.atk = 33;

        return card_info;
    }

	public static CardInfo MakeCardInfoFromEnemyMember(BraleTor.Csv.QuestEnemyMemberData member)
	{
		if (member == null)
		{
			return null;
		}

		// Built only from the enemy member row, without the master card table, so level, cardID,
		// rank and cardMaxLevel are not set here and rarity is always R.
		CardInfo card_info	= new CardInfo();
		card_info.name			= "enemy";
		card_info.cardNo		= 1;
		card_info.characterID	= (CharacterID)member.qe_member_character_id;
		card_info.rarity		= CardRarity.R;
		card_info.type			= (CardType)member.qe_member_type;
		card_info.hp			= member.qe_member_hp;
		card_info.atk			= member.qe_member_atk;
		card_info.def			= member.qe_member_def;
		card_info.kira			= false;
		card_info.isMyCard		= false;

		if (member.qe_member_sc_id != 0)
		{
			card_info.superCombo = new SuperComboInfo(member.qe_member_sc_id);
		}

		return card_info;
	}

	//-------------------------------------------------------------------
	/// <summary>
	/// タッグバトルインフォからカード情報を作成
	/// </summary>
	public static CardInfo MakeCardInfoFromTagBattleInfo(PelveTor.Data.TagBattleCharacterInfo tagCharacterInfo, int questType)
	{
		if (tagCharacterInfo == null)
		{
			return null;
		}

		// Master data supplies name, mode, rarity and max level, while hp, atk and def are
		// replaced by the values in tagCharacterInfo, dropping any rank bonus.
		CardInfo card_info		= MakeCardInfo(tagCharacterInfo.CardId, tagCharacterInfo.CardLv, tagCharacterInfo.Rank, false, false);
		card_info.hp			= tagCharacterInfo.Hp;
		card_info.atk			= tagCharacterInfo.Atk;
		card_info.def			= tagCharacterInfo.Def;

		SfsCharacterStrongCampaign.CharacterStrongCampaignManager manager = SfsCharacterStrongCampaign.CharacterStrongCampaignManager.GetInstance();
		var openCampaignValues = manager.GetOpenCampaignValues(questType , tagCharacterInfo.CharacterType);
		// Indices 1 to 3 of the campaign values are per-mille scales for hp, atk and def, and a
		// value of zero or below leaves that stat unscaled. For example, hp 1001 with scale 1200
		// gives 1201.2, which rounds to 1201.
		int hp_scale = openCampaignValues[1];
		int atk_scale = openCampaignValues[2];
		int def_scale = openCampaignValues[3];

		if (hp_scale > 0)
		{
			card_info.hp = Mathf.RoundToInt((float)card_info.hp * hp_scale / 1000f);
		}

		if (atk_scale > 0)
		{
			card_info.atk = Mathf.RoundToInt((float)card_info.atk * atk_scale / 1000f);
		}

		if (def_scale > 0)
		{
			card_info.def = Mathf.RoundToInt((float)card_info.def * def_scale / 1000f);
		}

		return card_info;
	}
}
