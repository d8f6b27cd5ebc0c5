/*
 * Loads a fixed set of CSV master tables through one shared AssetHolder and exposes them as static
 * tables with lookup methods. Initialize starts the coInitialize coroutine. It registers every
 * path, waits for the asset load, and lets LoadEnd parse each CSV into a dictionary or list, or
 * hand it to another master class. It then awaits five more initializers in turn, frees the holder
 * and sets IsLoadEnd. The tables are static and shared program-wide, so callers wait for IsLoadEnd
 * or coWaitLoadEnd before querying. Several getters fall back to a lower level, a default row or
 * error 999 when a key is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マスターデータテーブルを統括する
/// </summary>
public partial class MasterDB
{
	/// <summary>
	/// Each asset key is one of these directories joined to a file name, and the same joined string
	/// must be used in both AddLoadAsset and GetString, because the holder finds loaded text by
	/// that exact path.
	/// </summary>
	public const string MasterTableDir = "/Archive/MasterDB/";
	/// <summary>
	/// Tutorial and help CSVs sit in their own directories instead of MasterTableDir, so their keys
	/// are built from these two prefixes in both coInitialize and LoadEnd.
	/// </summary>
	private const string TutorialTableDir = "/Archive/Tutorial/";
	private const string HelpTableDir = "/Archive/Help/";

	/// <summary>
	/// Bare file names; each is prefixed with one of the directory constants above to form the full
	/// asset key.
	/// </summary>
	private const string MasterTableTutorial = "table_master_tutorial.csv";
	private const string MasterTableHelpMenu = "table_master_help_menu.csv";
	private const string MasterTableHelpData = "table_master_help_data.csv";
	private const string MasterTableErrorMessage = "table_master_error.csv";
	private const string MasterTableZip = "table_master_zip.csv";
	private const string MasterTableCountry = "table_master_country.csv";
	private const string MasterTableUserLevel = "table_master_user_level.csv";
	private const string MasterTableUserLevelReward = "table_master_user_level_reward.csv";
	private const string MasterTableProfileComment = "table_master_profile_comment.csv";
	private const string MasterTableUserBattleRank = "table_master_user_battle_rank.csv";
	private const string MasterTableCardLevel = "table_master_card_level.csv";
	private const string MasterTableCardType = "table_master_card_type.csv";
	private const string MasterTableTitle = "table_master_card_title.csv";
	private const string MasterTableCharacter = "table_master_character.csv";
	private const string MasterTableCharacterType = "table_master_character_type.csv";
	private const string MasterTableCardProfile = "table_master_card_profile.csv";
	private const string MasterTableRewardCard = "table_master_reward_card.csv";
	private const string MasterTableBackground = "table_master_background.csv";
	private const string MasterTableCurrency = "table_master_currency.csv";
	private const string MasterTableCurrencyImage = "table_master_currency_image.csv";
	private const string MasterTableQuest = "table_master_quest.csv";
	private const string MasterTableArea = "table_master_quest_area.csv";
	private const string MasterTableQuestCountry = "table_master_quest_country.csv";
	private const string MasterTableQuestPhase = "table_master_quest_phase.csv";
	private const string MasterTableQuestCondition = "table_master_quest_condition.csv";
	private const string MasterTableQuestConditionReward = "table_master_quest_condition_reward.csv";
	private const string MasterTableRaid = "table_master_raid_enemy.csv";
	private const string MasterTableRaidLevel = "table_master_raid_enemy_level.csv";
	private const string MasterTableLoginSheet = "table_master_login_sheet.csv";
	private const string MasterTableLoginReward = "table_master_login_reward.csv";
	private const string MasterTableLoginCampaign = "table_master_login_campaign.csv";
	private const string MasterTableLoginCampaignReward = "table_master_login_campaign_reward.csv";
	private const string MasterTableRanking = "table_master_ranking.csv";
	private const string MasterTableRankingTitle = "table_master_ranking_title.csv";
	private const string MasterTableGameEvent = "table_master_game_event.csv";
	private const string MasterTableMarathon = "table_master_marathon.csv";
	private const string MasterTableMarathonEpisode = "table_master_marathon_episode.csv";
	private const string MasterTableShopItem = "table_master_shop_item.csv";

	//初期化処理が完了しているか.
	private static bool isLoadEnd = false;

	/// <summary>
	/// Exists only while a load is running: coInitialize creates it, and it is cleared and set back
	/// to null at the end of coInitialize or in DeleteLoadData. It also tells coInitialize whether
	/// a load is already underway.
	/// </summary>
	private static AssetHolder assetHolder = null;
	/// <summary>
	/// Turns true only after every step of coInitialize has finished, including the MasterMessage
	/// initializer, so a true value means all tables and dependent systems are ready.
	/// </summary>
	public static bool IsLoadEnd { get { return isLoadEnd; } }

	/// <summary>
	/// テーブルデータをCSVファイルから読み込む
	/// </summary>
	public static void Initialize()
	{
		// Once a load has completed, calling again does nothing; DeleteLoadData resets the flag so
		// the tables can be reloaded.
		if(isLoadEnd == true){ return; }
		// The load runs as a coroutine over several frames, so this call returns before any table
		// is filled; use IsLoadEnd or coWaitLoadEnd to know when it is done.
		WebUtil.StartCorutine(coInitialize());
	}
	/// <summary>
	/// Runs the whole load in a fixed order: register assets, load and parse them, run five
	/// dependent initializers one after another, then release the holder. Each step waits on a
	/// callback before the next starts, because later initializers may read tables built by earlier
	/// ones.
	/// </summary>
	public static IEnumerator coInitialize()
	{
		// If a load is already in progress, assetHolder is non-null and this coroutine ends at
		// once without touching the running load, so a second concurrent start does no work.
		if (assetHolder == null)
		{
			// AssetResource is set up first because the holder is constructed from its assetLoader
			// on the next line.
			AssetResource.Initialize(null);

			assetHolder = new AssetHolder (AssetResource.assetLoader);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableErrorMessage);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableZip);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableCountry);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableCardLevel);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableCharacterType);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableCardProfile);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableCardType);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableUserLevel);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableUserLevelReward);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableUserBattleRank);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableRaid);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableQuest);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableArea);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableQuestPhase);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableQuestCondition);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableQuestConditionReward);
			// The quest enemy class receives the holder here, before loading starts, and again
			// through Load inside LoadEnd, so it can take part in the same batch as the paths
			// registered here.
			BraleTor.MasterDBQuestEnemy.LoadEntry(assetHolder);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableLoginSheet);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableLoginReward);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableLoginCampaign);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableLoginCampaignReward);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableRewardCard);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableTitle);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableCharacter);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableBackground);
			assetHolder.AddLoadAsset (TutorialTableDir + MasterTableTutorial);
			assetHolder.AddLoadAsset (HelpTableDir + MasterTableHelpMenu);
			assetHolder.AddLoadAsset (HelpTableDir + MasterTableHelpData);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableCurrency);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableCurrencyImage);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableRanking);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableRankingTitle);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableProfileComment);
			assetHolder.AddLoadAsset (MasterTableDir + MasterTableGameEvent);
			assetHolder.AddLoadAsset(MasterTableDir + MasterTableMarathon);
			assetHolder.AddLoadAsset(MasterTableDir + MasterTableMarathonEpisode);
			assetHolder.AddLoadAsset(MasterTableDir + MasterTableShopItem);

			// A local flag cleared by the completion callback; the loop below yields one frame at
			// a time until the callback has run. The same flag is reset to true before each later
			// step and reused.
			bool load_flag = true;
			// The callback runs LoadEnd before clearing the flag, so every table is parsed from
			// the holder before the coroutine moves on and later clears it.
			assetHolder.StartLoadAsset (delegate() {
				LoadEnd();
				load_flag = false;
			});
			DebugTool.Log("StartLoadAsset");
			// Yielding 0 waits a single frame per pass, so this polls once per frame until the
			// asset load callback fires.
			while(load_flag){ yield return 0; }
			DebugTool.Log("MasterDBUtil.Initialize");
			// Each of the following initializers is started only after the previous one reported
			// completion, which keeps them strictly sequential.
			load_flag = true;
			MasterDBUtil.Initialize(delegate() {
				load_flag = false;
			});
			while(load_flag){ yield return 0; }
			DebugTool.Log("DefCardSystem.Initialize");
			load_flag = true;
			DefCardSystem.Initialize(delegate() {
				load_flag = false;
			});
			while(load_flag){ yield return 0; }
			DebugTool.Log("QuestBackground.Initialize");
			load_flag = true;
			QuestBackground.Initialize(delegate() {
				load_flag = false;
			});
			while(load_flag){ yield return 0; }
			load_flag = true;
			TutorialPanel.Initialize(delegate() {
				load_flag = false;
			});
			while(load_flag){ yield return 0; }
			load_flag = true;
			MasterMessage.Initialize(delegate() {
				load_flag = false;
			});
			while(load_flag){ yield return 0; }
			DebugTool.Log("assetHolder.Clear()");
			// The loaded CSV text is no longer needed once LoadEnd and the initializers have run;
			// clearing here frees it, and the null lets a later load after DeleteLoadData build a
			// fresh holder.
			assetHolder.Clear();
			assetHolder = null;
			// Set last, so anything waiting in coWaitLoadEnd resumes only after every step above
			// has finished.
			isLoadEnd = true;
		}
	}

	/// <summary>
	/// Resets the loader so Initialize will run again. It drops any holder that is still present,
	/// clears the done flag and nulls table_background, which is the table LoadEnd uses as its
	/// already-loaded marker. The other tables keep their old contents until the next LoadEnd
	/// replaces them.
	/// </summary>
	public static void DeleteLoadData()
	{
		if(assetHolder != null){
			assetHolder.Clear();
			assetHolder = null;
		}
		isLoadEnd = false;
		// LoadEnd refuses to run while table_background is non-null, so nulling it here is what
		// allows the next load to rebuild every table.
		table_background = null;
	}

	//load end data setup
	private static void LoadEnd()
	{
		// Called from the asset load callback while the holder still holds every CSV. It parses
		// each file in turn: some go to other master classes, the rest become dictionaries keyed
		// by an id column or plain lists. Dictionary.Add throws on a duplicate key, which stops
		// the remaining tables from being built.
		DebugTool.Log("LoadEnd()");
		// table_background is assigned near the end of this method, so a non-null value means an
		// earlier run got at least that far; the method logs an error and returns without
		// rebuilding.
		if(table_background != null){
			DebugTool.LogError("既にCSV読み込み処理は完了している");
			return;
		}
		DebugTool.Log("LoadEnd() start");
		// Quest, area, quest country, phase, condition and login tables are handed as raw CSV text
		// to their own classes, which keep the parsed data themselves rather than in fields of
		// this class.
		string csv = assetHolder.GetString (MasterTableDir + MasterTableQuest);
		BraleTor.MasterDBQuest.Initialize(csv);
		csv = assetHolder.GetString (MasterTableDir + MasterTableArea);
		BraleTor.MasterDBArea.LoadAreaData(csv);	
		csv = assetHolder.GetString (MasterTableDir + MasterTableQuestCountry);
		QuestCountryData.loadCSVData(csv);
		csv = assetHolder.GetString (MasterTableDir + MasterTableQuestPhase);
		BraleTor.Csv.QuestPhaseData.LoadMasterData(csv);
		csv = assetHolder.GetString (MasterTableDir + MasterTableQuestCondition);
		MasterDBQuestCondition.Set(csv);
		csv = assetHolder.GetString (MasterTableDir + MasterTableQuestConditionReward);
		MasterDBQuestCondition.SetReward(csv);
		csv = assetHolder.GetString (MasterTableDir + MasterTableLoginSheet);
		LoginBonusData.loadLoginSheet(csv);	
		csv = assetHolder.GetString (MasterTableDir + MasterTableLoginReward);
		LoginBonusData.loadLoginReward(csv);	

		csv = assetHolder.GetString (MasterTableDir + MasterTableErrorMessage);
		// CSVUtil.ToObject turns the CSV into a list of rows of the given type; each row is then
		// keyed by its error_no so GetErrorMessageById can find it in one lookup.
		List<ErrorMessage> errorMessageList = CSVUtil.ToObject<ErrorMessage>(csv);
		table_error_message = new Dictionary<int, ErrorMessage>();
		errorMessageList.ForEach(delegate(ErrorMessage row) {
			table_error_message.Add(row.error_no, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableZip);
		List<ZipData> zipList = CSVUtil.ToObject<ZipData>(csv);
		table_zip = new Dictionary<int, ZipData>();
		zipList.ForEach(delegate(ZipData row) {
			table_zip.Add(row.zip_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableCountry);
		List<CountryData> countryList = CSVUtil.ToObject<CountryData>(csv);
		table_country = new Dictionary<int, CountryData>();
		countryList.ForEach(delegate(CountryData row) {
			table_country.Add(row.country_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableCardLevel);
		List<CardLevel> cardLevelList = CSVUtil.ToObject<CardLevel>(csv);
		table_card_level = new Dictionary<int, CardLevel>();
		cardLevelList.ForEach(delegate(CardLevel row) {
			// Card levels have no single id column, so the key is packed from three columns by
			// cardLevelKey; every lookup must build its key the same way.
			table_card_level.Add (cardLevelKey(row.rarity_id, row.card_mode, row.card_level), row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableCharacterType);
		List<CardCharacterName> charaNameList = CSVUtil.ToObject<CardCharacterName>(csv);
		table_character_type = new Dictionary<int, CardCharacterName>();
		charaNameList.ForEach(delegate(CardCharacterName row) {
			table_character_type.Add (row.character_type, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableCardProfile);
		List<CardCharacterType> cardCharaTypeList = CSVUtil.ToObject<CardCharacterType>(csv);
		table_card_character_type = new Dictionary<int, CardCharacterType>();
		cardCharaTypeList.ForEach(delegate(CardCharacterType row) {
			table_card_character_type.Add(row.type_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableCardType);
		List<CardType> cardtypeList = CSVUtil.ToObject<CardType>(csv);
		table_card_type = new Dictionary<int, CardType>();
		cardtypeList.ForEach(delegate(CardType row) {
			table_card_type.Add(row.type_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableUserLevel);
		List<UserLevel> userLevelList = CSVUtil.ToObject<UserLevel>(csv);
		table_user_level = new Dictionary<int, UserLevel>();
		userLevelList.ForEach(delegate(UserLevel row) {
			table_user_level.Add(row.user_level, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableUserLevelReward);
		List<UserLevelReward> userLevelRewardList = CSVUtil.ToObject<UserLevelReward>(csv);
		// User level rewards and battle ranks are kept as lists, not dictionaries, because their
		// getters scan by fields that are not unique keys, such as a reward id shared by several
		// rows or a point range.
		table_user_level_reward = new List<UserLevelReward>();
		userLevelRewardList.ForEach(delegate(UserLevelReward row) {
			table_user_level_reward.Add(row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableUserBattleRank);
		List<UserBattleRank> userBattleRankList = CSVUtil.ToObject<UserBattleRank>(csv);
		table_user_battle_rank = new List<UserBattleRank>();
		userBattleRankList.ForEach(delegate(UserBattleRank row) {
			table_user_battle_rank.Add(row);
		});
		csv = assetHolder.GetString (MasterTableDir + MasterTableRaid);
		List<RaidEnemy> raidEnemyList = CSVUtil.ToObject<RaidEnemy>(csv);
		table_raid_enemy = new Dictionary<int, RaidEnemy>();
		raidEnemyList.ForEach(delegate(RaidEnemy row) {
			table_raid_enemy.Add(row.raid_enemy_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableRaidLevel);
		List<RaidLevel> raidLevelList = CSVUtil.ToObject<RaidLevel>(csv);
		// Raid levels are identified by the pair of enemy id and level, so they are stored as a
		// list and GetRaidLevelById searches both fields.
		table_raid_level = new List<RaidLevel>();
		raidLevelList.ForEach(delegate(RaidLevel row) {
			table_raid_level.Add(row);
		});
		// The quest enemy class reads its own data from the holder, matching the LoadEntry call
		// made before loading began.
		BraleTor.MasterDBQuestEnemy.Load(assetHolder);

		csv = assetHolder.GetString (MasterTableDir + MasterTableRewardCard);
		List<RewardCard> rewardCardList = CSVUtil.ToObject<RewardCard>(csv);
		// Reward ids are long, so this table is the only one here keyed by long instead of int.
		table_reward_card = new Dictionary<long, RewardCard>();
		rewardCardList.ForEach(delegate(RewardCard row) {
			table_reward_card.Add(row.reward_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableTitle);
		List<Title> titleList = CSVUtil.ToObject<Title>(csv);
		table_title = new Dictionary<int, Title>();
		titleList.ForEach(delegate(Title row) {
			table_title.Add(row.card_title_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableCharacter);
		List<CardCharacter> characterList = CSVUtil.ToObject<CardCharacter>(csv);
		table_character = new Dictionary<int, CardCharacter>();
		characterList.ForEach(delegate(CardCharacter row) {
			table_character.Add(row.character_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableBackground);
		List<Background> backgroundList = CSVUtil.ToObject<Background>(csv);
		// Assigning this table is what later makes the guard at the top of this method skip any
		// further run until DeleteLoadData nulls it.
		table_background = new Dictionary<int, Background>();
		backgroundList.ForEach(delegate(Background row) {
			table_background.Add(row.background_id, row);
		});

		// Tutorial and help tables are built here during the load; InitTutorialData, InitHelpMenu
		// and InitHelpData can replace them afterwards from CSV text supplied by a caller.
		csv = assetHolder.GetString (TutorialTableDir + MasterTableTutorial);
		List<TutorialData> tutorialList = CSVUtil.ToObject<TutorialData>(csv);
		table_tutorial_data = new Dictionary<int, TutorialData>();
		tutorialList.ForEach(delegate(TutorialData row) {
			table_tutorial_data.Add(row.tutorial_id, row);
		});

		csv = assetHolder.GetString (HelpTableDir + MasterTableHelpMenu);
		List<HelpMenu> helpMenuList = CSVUtil.ToObject<HelpMenu>(csv);
		table_help_menu = new Dictionary<int, HelpMenu>();
		helpMenuList.ForEach(delegate(HelpMenu row) {
			table_help_menu.Add(row.help_id, row);
		});

		csv = assetHolder.GetString (HelpTableDir + MasterTableHelpData);
		List<HelpData> helpDataList = CSVUtil.ToObject<HelpData>(csv);
		table_help_data = new Dictionary<int, HelpData>();
		helpDataList.ForEach(delegate(HelpData row) {
			table_help_data.Add(row.help_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableCurrency);
		List<Currency> currencyList = CSVUtil.ToObject<Currency>(csv);
		table_currency = new Dictionary<int, Currency>();
		currencyList.ForEach(delegate(Currency row) {
			table_currency.Add(row.currency_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableCurrencyImage);
		List<CurrencyImage> currencyImageList = CSVUtil.ToObject<CurrencyImage>(csv);
		table_currency_image = new Dictionary<int, CurrencyImage>();
		currencyImageList.ForEach(delegate(CurrencyImage row) {
			table_currency_image.Add(row.currency_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableRanking);
		// Ranking, game event, marathon, marathon episode and shop item data are handed to their
		// own classes as raw CSV, like the quest data above.
		MasterDBRanking.Set(csv);

		csv = assetHolder.GetString (MasterTableDir + MasterTableRankingTitle);
		List<RankingTitle> titleRankingList = CSVUtil.ToObject<RankingTitle>(csv);
		table_ranking_title = new Dictionary<int, RankingTitle>();
		titleRankingList.ForEach(delegate(RankingTitle row) {
			table_ranking_title.Add(row.ranking_title_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableProfileComment);
		List<ProfileComment> commentList = CSVUtil.ToObject<ProfileComment>(csv);
		table_profile_comment = new Dictionary<int, ProfileComment>();
		commentList.ForEach(delegate(ProfileComment row) {
			table_profile_comment.Add(row.profile_comment_id, row);
		});

		csv = assetHolder.GetString (MasterTableDir + MasterTableGameEvent);
		MasterDBGameEvent.Set(csv);

		csv = assetHolder.GetString(MasterTableDir + MasterTableMarathon);
		MasterDBMarathon.Set(csv);

		csv = assetHolder.GetString(MasterTableDir + MasterTableMarathonEpisode);
		MasterDBMarathonEpisode.Set(csv);

		csv = assetHolder.GetString(MasterTableDir + MasterTableShopItem);
		MasterDBShopItem.Set(csv);

		DebugTool.Log("LoadEnd() end");
	}

	/// <summary>
	/// A coroutine that yields once per frame until IsLoadEnd is true; callers can yield on it to
	/// wait for the full load, including the dependent initializers.
	/// </summary>
	public static IEnumerator coWaitLoadEnd()
	{
		while(!isLoadEnd){ yield return 0; }
	}

	/// <summary>
	/// All tables stay null until LoadEnd assigns them, so calling a getter before the load
	/// finishes throws a NullReferenceException on the TryGetValue or foreach.
	/// </summary>
	public static Dictionary<int, ZipData> table_zip = null;
	public static Dictionary<int, CountryData> table_country = null;
	public static Dictionary<int, CardLevel> table_card_level = null;
	public static Dictionary<int, CardCharacterName> table_character_type = null;
	public static Dictionary<int, CardCharacterType> table_card_character_type = null;
	public static Dictionary<int, CardType> table_card_type = null;
	public static Dictionary<int, UserLevel> table_user_level = null;
	public static List<UserLevelReward> table_user_level_reward = null;
	public static List<UserBattleRank> table_user_battle_rank = null;
	public static Dictionary<int, RaidEnemy> table_raid_enemy = null;
	public static List<RaidLevel> table_raid_level = null;
	public static Dictionary<long, RewardCard> table_reward_card = null;
	public static Dictionary<int, Title> table_title = null;
	public static Dictionary<int, CardCharacter> table_character = null;
	public static Dictionary<int, QuestComplete> table_quest_complete = null;
	public static Dictionary<int, Background> table_background = null;
	public static Dictionary<int, ErrorMessage> table_error_message = null;
	
	public static Dictionary<int, TutorialData> table_tutorial_data = null;
	public static Dictionary<int, HelpMenu> table_help_menu = null;
	public static Dictionary<int, HelpData> table_help_data = null;

	public static Dictionary<int, Currency> table_currency = null;
	public static Dictionary<int, CurrencyImage> table_currency_image = null;

	public static Dictionary<int, RankingTitle> table_ranking_title = null;
	public static Dictionary<int, ProfileComment> table_profile_comment = null;

	public static ZipData GetZipDataByID(int zip_id)
	{
		// Misses raise a debug assertion with the id, and the method still returns null to the
		// caller.
		ZipData retdata = null;
		table_zip.TryGetValue(zip_id, out retdata);
		DebugTool.Assert(retdata != null, string.Format("NotFound zip_id:{0}", zip_id));
		return retdata;
	}

	public static CountryData GetCountryDataByID(int country_id)
	{
		CountryData retdata = null;
		table_country.TryGetValue(country_id, out retdata);
		DebugTool.Assert(retdata != null, string.Format("NotFound country_id:{0}", country_id));
		return retdata;
	}

	/// <summary>
	/// Overload for the enum rarity; it casts to int so both overloads produce identical keys.
	/// </summary>
	public static int cardLevelKey(CardRarity rarity, int card_mode, int level)
	{
		return cardLevelKey((int)rarity, card_mode, level);
	}

	/// <summary>
	/// Packs the three values into one int, for example rarity 3, mode 2, level 15 gives 300000 +
	/// 2000 + 15 = 302015. Keys stay distinct only while level is below 1000 and card_mode below
	/// 100, since larger values spill into the next field.
	/// </summary>
	public static int cardLevelKey(int rarity, int card_mode, int level)
	{
		return rarity * 100000 + card_mode * 1000 + level;
	}

	/// <summary>
	/// 指定したカードのレベルデータを取得
	/// </summary>
	/// <returns>The card level by identifier.</returns>
	/// <param name="rarity">Rarity.</param>
	/// <param name="card_mode">Card mode.</param>
	/// <param name="level">Level.</param>
	public static CardLevel GetCardLevelById(CardRarity rarity, CardMode card_mode, int level)
	{
		// Casts the CardMode enum to int and forwards to the int overload, so all three overloads
		// end in the same lookup.
		return GetCardLevelById(rarity, (int)card_mode, level);
	}
	/// <summary>
	/// 指定したカードのレベルデータを取得
	/// </summary>
	/// <returns>The card level by identifier.</returns>
	/// <param name="rarity">Rarity.</param>
	/// <param name="card_mode">Card mode.</param>
	/// <param name="level">Level.</param>
	public static CardLevel GetCardLevelById(CardRarity rarity, int card_mode, int level)
	{
		return GetCardLevelById((int)rarity, card_mode, level);
	}
	/// <summary>
	/// 指定したカードのレベルデータを取得
	/// </summary>
	/// <returns>The card level by identifier.</returns>
	/// <param name="rarity">Rarity.</param>
	/// <param name="card_mode">Card mode.</param>
	/// <param name="level">Level.</param>
	public static CardLevel GetCardLevelById(int rarity, int card_mode, int level)
	{
		CardLevel data = null;
		// A level below 1 is treated as 1. If the exact level is missing, the method recurses one
		// level lower until a row is found, so a level above the highest stored level returns the
		// top row. For example, with levels up to 50 stored, a request for 53 tries 53, 52 and 51,
		// then returns level 50. It returns null only if even level 1 is missing.
		if(level < 1){ level = 1; }
		table_card_level.TryGetValue(cardLevelKey(rarity, card_mode, level), out data);
		if(data == null && level > 1){
			//無い場合は、指定レベルが上限を超えている
			//上限以下のレベルを指定する
			data = GetCardLevelById(rarity, card_mode, level - 1);
		}
		return data;
	}

	/// <summary>
	/// 合成に必要なゼニー数を取得
	/// </summary>
	/// <returns>The composit currency.</returns>
	/// <param name="baseCardId">Base card identifier.</param>
	/// <param name="materialCardId">Material card identifier.</param>
	public static int GetCompositCurrency(int baseCardId, int materialCardId)
	{
		// Cost of one merge is the base card's base_composite_currency_num plus the material
		// card's material_composite_currency_num, each read from the level row for that card's
		// rarity, mode and current level. GetCardLevelById clamps an out-of-range level to the
		// highest stored row.
		CardInfo baseCard = MasterUtil.makeCardInfoFromUserCardID(baseCardId);
		CardInfo materialCard = MasterUtil.makeCardInfoFromUserCardID(materialCardId);
		int compositCurrency = GetCardLevelById(baseCard.rarity, baseCard.cardMode, baseCard.level).base_composite_currency_num;
		int materialCurrency = GetCardLevelById(materialCard.rarity, materialCard.cardMode, materialCard.level).material_composite_currency_num;
		return compositCurrency + materialCurrency;
	}

	/// <summary>
	/// 合成に必要なゼニー数を取得
	/// </summary>
	/// <returns>The composit currency.</returns>
	/// <param name="baseCardId">Base card identifier.</param>
	/// <param name="materialCardIds">Material card identifiers.</param>
	public static int GetCompositCurrency(int baseCardId, List<int> materialCardIds)
	{
		// The base cost is added once per material, not once in total. For example, a base cost of
		// 100 with materials costing 20 and 30 gives (100 + 20) + (100 + 30) = 250. An empty list
		// returns 0.
		int compositCurrency = 0;
		CardInfo baseCard = MasterUtil.makeCardInfoFromUserCardID(baseCardId);
		int baseCountinCosts = GetCardLevelById(baseCard.rarity, baseCard.cardMode, baseCard.level).base_composite_currency_num;
		int materialCurrency;
		foreach(int materialCardId in materialCardIds)
		{
			CardInfo materialCard = MasterUtil.makeCardInfoFromUserCardID(materialCardId);
			materialCurrency = GetCardLevelById(materialCard.rarity, materialCard.cardMode, materialCard.level).material_composite_currency_num;
			compositCurrency += baseCountinCosts + materialCurrency;
		}
		return compositCurrency;
	}

	public static int GetCardLevel(CardRarity rarity, int card_mode, int exp, int maxLevel)
	{
		// Walks levels upward from 1 while the cumulative require_exp of each level is within exp,
		// and returns the last level reached, capped at maxLevel. For example, with require_exp 0,
		// 100 and 300 for levels 1 to 3, exp 150 passes levels 1 and 2, stops at 3 and returns 2.
		int level = 1;
		CardLevel data;
		table_card_level.TryGetValue(cardLevelKey(rarity, card_mode, level), out data);
		while(true)
		{
			// Running out of rows returns the last level that existed; if even level 1 is missing,
			// the result is 0.
			if(data == null)
			{
				//これより先のデータが存在しない(あり得ないとは思う)
				--level;
				break;
			}
			// This check comes after the null check, so when exp would reach past maxLevel the
			// result is clamped to maxLevel, even if rows beyond it exist.
			if(level > maxLevel)
			{
				level = maxLevel;
				break;
			}
			if(data.require_exp > exp)
			{
				//経験値が足りない
				--level;
				break;
			}
			++level;
			table_card_level.TryGetValue(cardLevelKey(rarity, card_mode, level), out data);
		}
		return level;
	}

	public static int GetNextLevelExp(CardRarity rarity, int card_mode, int exp, int maxLevel)
	{
		// Uses the same upward walk as GetCardLevel, but returns how much experience is still
		// missing to reach the first level not yet reached. With the rows above, exp 150 stops at
		// level 3 and returns 300 - 150 = 150.
		int retExp = 0;
		int level = 1;
		CardLevel data;
		table_card_level.TryGetValue(cardLevelKey(rarity, card_mode, level), out data);
		while(true)
		{
			// Both the end of the table and passing maxLevel return 0, meaning there is no further
			// level to gain.
			if(data == null)
			{
				//これより先のデータが存在しない(あり得ないとは思う)
				retExp = 0;
				break;
			}
			if(level > maxLevel)
			{
				retExp = 0;
				break;
			}
			if(data.require_exp > exp)
			{
				//経験値が足りない
				retExp = data.require_exp - exp;
				break;
			}
			++level;
			table_card_level.TryGetValue(cardLevelKey(rarity, card_mode, level), out data);
		}
		return retExp;
	}

	public static CardCharacterName GetCharacterTypeById(int characterType)
	{
		// Returns null when the type is missing; GetCharacterName below does the same lookup but
		// returns an empty string instead.
		CardCharacterName data = null;
		table_character_type.TryGetValue(characterType, out data);
		return data;
	}

	public static string GetCharacterName(int characterType)
	{
		CardCharacterName data = null;
		table_character_type.TryGetValue(characterType, out data);
		return data == null ? string.Empty : data.character_name;
	}

	public static CardCharacterType GetCardCharacterTypeById(int typeId)
	{
		CardCharacterType data = null;
		table_card_character_type.TryGetValue(typeId, out data);
		return data;
	}

	public static string GetCardCharacterTypeName(int typeId)
	{
		// table_card_character_type is built from the card profile CSV in LoadEnd, not from the
		// character type CSV, so its ids follow that file.
		CardCharacterType data = null;
		table_card_character_type.TryGetValue(typeId, out data);
		return data == null ? string.Empty : data.name;
	}

	public static CardType GetCardTypeById(int typeId)
	{
		CardType data = null;
		table_card_type.TryGetValue(typeId, out data);
		return data;
	}

	public static string GetCardTypeName(int typeId)
	{
		// Each name getter here returns string.Empty on a missing id, so callers can show the
		// result without a null check, while the ById getters return null.
		CardType data = null;
		table_card_type.TryGetValue(typeId, out data);
		return data == null ? string.Empty : data.type_name;
	}

	public static UserLevel GetUserLevelById(int level)
	{
		UserLevel data = null;
		//次レベルは考慮しないレベルのみの情報を取得する
		if(level < 1){ level = 1; }
		table_user_level.TryGetValue(level, out data);
		if(data == null && level > 1){
			//無い場合は、指定レベルが上限を超えている
			//上限以下のレベルを指定する
			data = GetUserLevelById(level - 1);
		}
		return data;
	}

	public static UserLevel GetUserLevelByExp(int exp)
	{
		// Scans the level rows in the dictionary's enumeration order and keeps the last row whose
		// require_exp is within exp, stopping at the first row that needs more. The result
		// therefore depends on rows being enumerated in ascending require_exp. If exp is below the
		// first row's requirement, the result is null.
		UserLevel retUserLevel = null;
		foreach (UserLevel data in table_user_level.Values)
		{
			if(exp < data.require_exp)
			{
				break;
			}
			retUserLevel = data;
		}
		return retUserLevel;
	}

	public static List<UserLevelReward> GetUserLevelRewardByUserLevelRewardId(int userLevelRewardId)
	{
		// Several reward rows can share one user_level_reward_id; all matches are returned in
		// table order, and an unknown id gives an empty list rather than null.
		List<UserLevelReward> retUserLevelRewardDataList = new List<UserLevelReward>();
		foreach (UserLevelReward data in table_user_level_reward)
		{
			if(data.user_level_reward_id == userLevelRewardId)
			{
				retUserLevelRewardDataList.Add(data);
			}
		}
		return retUserLevelRewardDataList;
	}

	public static UserBattleRank GetUserBattleRank(int point)
	{
		// Returns the first rank whose inclusive range point_from to point_to contains the points.
		// If none matches, the result is a fresh UserBattleRank with default fields, not null, so
		// callers must check its fields instead of testing for null.
		foreach (UserBattleRank data in table_user_battle_rank)
		{
			if(data.point_from <= point && data.point_to >= point) { return data; }
		}
		return new UserBattleRank();
	}

	/// <summary>
	/// 指定されたバトルランクが存在するかチェックする
	/// </summary>
	/// <param name="rank_id">Rank identifier.</param>
	public static bool IsExistUserBattleRank(int rank_id)
	{
		// Needed because GetUserBattleRankById never returns null, so a missing rank cannot be
		// detected from its result.
		foreach (UserBattleRank data in table_user_battle_rank)
		{
			if(data.rank_id == rank_id) { return true; }
		}
		return false;
	}

	public static UserBattleRank GetUserBattleRankById(int rank_id)
	{
		// Like GetUserBattleRank, a miss returns a new default UserBattleRank rather than null.
		foreach (UserBattleRank data in table_user_battle_rank)
		{
			if(data.rank_id == rank_id)
			{
				return data;
			}
		}
		return new UserBattleRank();
	}

	public static UserBattleRank GetUserBattleRankByName(string rank_name)
	{
		// The name is matched exactly with string equality, case included; a miss returns a new
		// default UserBattleRank.
		foreach (UserBattleRank data in table_user_battle_rank)
		{
			if(data.rank_name == rank_name)
			{
				return data;
			}
		}
		return new UserBattleRank();
	}

	public static RaidEnemy GetRaidEnemyById(int id)
	{
		RaidEnemy data = null;
		table_raid_enemy.TryGetValue(id, out data);
		return data;
	}

	public static RaidLevel GetRaidLevelById(int id, int level)
	{
		RaidLevel data = null;
		// Linear scan that stops at the first row matching both the enemy id and the level.
		foreach(RaidLevel row in table_raid_level)
		{
			if(row.raid_enemy_id == id && row.raid_enemy_level == level)
			{
				data = row;
				break;
			}
		}
		// A miss is only logged, naming the CSV to fill in and the id and level asked for; the
		// method still returns null.
		if(data == null)
		{
			DebugTool.Log("table_master_raid_enemy_level.csvを設定してください");
			DebugTool.Log("raid_enemy_id:" + id + " raid_level:" + level);
		}
		return data;
	}

	public static RewardCard GetRewardCardById(long reward_id)
	{
		RewardCard data = null;
		table_reward_card.TryGetValue(reward_id, out data);
		return data;
	}

	public static Title GetTitleById(int card_title_id)
	{
		Title data = null;
		table_title.TryGetValue(card_title_id, out data);
		return data;
	}

	public static CardCharacter GetCharacterById(int character_id)
	{
		CardCharacter data = null;
		table_character.TryGetValue(character_id, out data);
		return data;
	}

	public static QuestComplete GetQuestCompleteById(int quest_id)
	{
		QuestComplete data = null;
		table_quest_complete.TryGetValue(quest_id, out data);
		return data;
	}

	public static Background GetBackgroundById(int background_id)
	{
		Background data = null;
		table_background.TryGetValue(background_id, out data);
		return data;
	}

	public static ErrorMessage GetErrorMessageById(int error_no)
	{
		// A known error_no returns the stored row itself. An unknown number is built from the row
		// stored under 999: its buttons are copied and both messages get the code appended. For
		// example, error_no 1234 gets "\n[error code: 1234]" appended. The built object is not
		// added to the table, so each miss creates a new one.
		ErrorMessage retdata = null;
		table_error_message.TryGetValue(error_no, out retdata);
		if(retdata == null)
		{
			//無い場合は、同一errorを返す
			ErrorMessage data = new ErrorMessage();
			table_error_message.TryGetValue(999, out retdata);
			data.button1 = retdata.button1;
			data.button2 = retdata.button2;
			data.dialog_message = retdata.dialog_message + string.Format("\n[error code: {0}]", error_no);
			data.error_message = retdata.error_message + string.Format("\n[error code: {0}]", error_no);
			data.error_no = error_no;
			retdata = data;
		}
		return retdata;
	}

	public class ZipData : Dictionary<string, string>
	{
		/// <summary>
		/// Apart from these id and name fields, rows of this type are also string-to-string
		/// dictionaries, since the class derives from Dictionary&lt;string, string&gt;.
		/// </summary>
		public int zip_id = 0;
		public int zip_group_id = 0;
		public string zip_name;
	}

	public class CountryData : Dictionary<string, string>
	{
		/// <summary>
		/// Like ZipData, this row type derives from Dictionary&lt;string, string&gt; and adds its
		/// id and name fields.
		/// </summary>
		public int country_id = 0;
		public string country_name;
	}

	//レベル別データ
	public class CardLevel
	{
		/// <summary>
		/// These first three columns together form the table key through cardLevelKey.
		/// </summary>
		public int rarity_id;
		public int card_mode;
		public int card_level;
		public int composite_exp;					//合成で手に入れる経験値
		/// <summary>
		/// Because require_exp is cumulative, GetCardLevel and GetNextLevelExp compare the player's
		/// total exp against it directly, level by level.
		/// </summary>
		public int require_exp;						//必要累計経験値
		public int base_composite_currency_num;		//基礎合成ゼニー数
		public int material_composite_currency_num;	//素材合成ゼニー数
	}

	//ステータスベースデータ
	public class CardCharacterName
	{
		/// <summary>
		/// Key column of table_character_type; GetCharacterTypeById and GetCharacterName look rows
		/// up by it.
		/// </summary>
		public int character_type;
		public string character_name;
		public string character_profile;
		public DateTime birthday;
		public int country_id;
		public int card_type;
		public int chara_type;
		public int base_hp;
		public int base_atk;
		public int base_def;
		public int base_critical;
		public int cs_id_1;
		public int cs_id_2;
		public int cs_id_3;
		public int guage_speed;
		public int guage_speed_d;
	}

	public class CardCharacterType
	{
		public int type_id;
		public string name;
	}

	public class CardType
	{
		public int type_id;
		public int good_type;
		public float good_ratio;
		public int bad_type;
		public float bad_ratio;
		public string type_name;
	}

	public class UserLevel
	{
		/// <summary>
		/// Key column of table_user_level; GetUserLevelByExp also relies on require_exp rising with
		/// each level.
		/// </summary>
		public int user_level;
		public int require_exp;
		public int friend_num;
		public int stamina_point;
		public int battle_point;
		public int user_level_reward_id;
		public int winning_player_point;
		public int winning_zenny;
		public int winning_friend_point;
		public int winning_exp;
	}

	public class UserLevelReward
	{
		/// <summary>
		/// Not unique: several rows can share this id, which is why the table is a list filtered by
		/// GetUserLevelRewardByUserLevelRewardId.
		/// </summary>
		public int user_level_reward_id;
		public int reward_type;
		public long reward_value;
		public int reward_num;
	}

	public class UserBattleRank
	{
		public int rank_id;
		public string rank_name;
		/// <summary>
		/// Both bounds are inclusive in GetUserBattleRank, so a point equal to either bound falls
		/// in this rank.
		/// </summary>
		public int point_from;
		public int point_to;
	}

	public class RaidEnemy
	{
		public int raid_enemy_id;
		public int raid_enemy_type;
		public int raid_group_id;
		public int user_id;
		public int user_level;
		public long leader_card_id;
		public int zip_id;
		public int profile_comment_id;
		public int battle_class_id;
		public string ranking_title_id;
		public int time_limit;
		public string raid_enemy_name;
		public long card_id;
		public int card_type;
		public int background_id;
		public int sa_use;
		public int sa_cut_id;
	}

	public class RaidLevel
	{
		/// <summary>
		/// A row is identified by this id together with raid_enemy_level, as matched in
		/// GetRaidLevelById.
		/// </summary>
		public int raid_enemy_id;
		public int raid_enemy_level;
		public int hp_coefficient;
		public int attack_coefficient;
		public int defense_coefficient;
	}

	public class RewardCard
	{
		/// <summary>
		/// Key of table_reward_card; being long, lookups must pass a long id.
		/// </summary>
		public long reward_id;
		public string reward_name;
		public long card_id;
		public int card_level;
		public int rank;
	}

	public class Title
	{
		public int card_title_id;
		public string title_name;
		public string image;
	}

	public class CardCharacter
	{
		public int character_id;
		public string character_name;
		public int character_type;
		public int card_title_id;
		public string win_message_1;
		public string win_message_2;
		public string win_message_3;
	}

	public class QuestComplete
	{
		public int quest_id;
		public int reward_type;
		public int reward_value;
	}

	public class Background
	{
		public int background_id;
		public string background_name;
		public string background_list_label;
	}
	
	/// <summary>
	/// Row of the error table keyed by error_no. The row stored under 999 is the template
	/// GetErrorMessageById copies for unknown codes, so that entry must be present in the CSV.
	/// </summary>
	public class ErrorMessage
	{
		public int error_no;
		public string error_message;		//エラーダイアログ表示文言
		public string dialog_message;		//実メッセージ
		public string button1;				//ボタン名
		public string button2;				//ボタン
	}
	
	public class TutorialData
	{
		public int tutorial_id;
		public int tutorial_no;
		public int page;
		public int frame_no;
		public string tutorial_graphic;
		public string tutorial_text;
	}
	
	public static TutorialData GeTutorialDataById(int tutorial_id)
	{
		// Lookup by tutorial_id; GetTutorialListByNo instead collects all pages of one
		// tutorial_no.
		TutorialData data = null;
		table_tutorial_data.TryGetValue(tutorial_id, out data);
		
		return data;
	}
	
	public static List<TutorialData> GetTutorialListByNo(int tutorial_no)
	{
		// Collects every row with the given tutorial_no, then sorts by page ascending with a
		// subtraction comparer, so pages come back in display order. An unknown number gives an
		// empty list.
		List<TutorialData> new_list = new List<TutorialData>();
		foreach(var data in table_tutorial_data.Values)
		{
			if(data.tutorial_no == tutorial_no){
				new_list.Add(data);
			}
		}
		
		new_list.Sort(
			delegate(TutorialData a, TutorialData b) {
				return a.page - b.page;
			}
		);
		
		return new_list;
	}
	
	public class HelpMenu
	{
		public int help_id;
		public int layer_no;
		public int menu_no;
		public string menu_text;
		public int help_link;
		public int help_no;
	}
	
	public class HelpData
	{
		public int help_id;
		public int help_no;
		public int page;
		public string help_graphic;
		public string help_text;
	}
	
	public static HelpMenu GetHelpMenuById(int help_id)
	{
		HelpMenu data = null;
		table_help_menu.TryGetValue(help_id, out data);
		
		return data;
	}

	public static List<HelpMenu> GetHelpMenuByLayer(int layer_no)
	{
		// Collects the menu entries of one layer and orders them by menu_no ascending; an unknown
		// layer gives an empty list.
		List<HelpMenu> new_list = new List<HelpMenu>();
		foreach(var data in table_help_menu.Values)
		{
			if(data.layer_no == layer_no){
				new_list.Add(data);
			}
		}
		
		new_list.Sort(
			delegate(HelpMenu a, HelpMenu b) {
				return a.menu_no - b.menu_no;
			}
		);
		
		return new_list;
	}

	public static HelpData GetHelpDataById(int help_id)
	{
		HelpData data = null;
		table_help_data.TryGetValue(help_id, out data);
		
		return data;
	}
	
	public static List<HelpData> GetHelpListByNo(int help_no)
	{
		// Gathers all pages sharing help_no and sorts them by page, the same way as
		// GetTutorialListByNo.
		List<HelpData> new_list = new List<HelpData>();
		foreach(var data in table_help_data.Values)
		{
			if(data.help_no == help_no){
				new_list.Add(data);
			}
		}
		
		new_list.Sort(
			delegate(HelpData a, HelpData b) {
				return a.page - b.page;
			}
		);
		
		return new_list;
	}
	
	/// <summary>
	/// 外部からデータを直接取得
	/// </summary>
	public static void InitTutorialData(string csv)
	{
		// Replaces the whole tutorial table with rows parsed from the given CSV text, keyed by
		// tutorial_id. A duplicate id makes Dictionary.Add throw partway through, leaving the new
		// table partly filled.
		List<TutorialData> list = CSVUtil.ToObject<TutorialData>(csv);
		table_tutorial_data = new Dictionary<int, TutorialData>();
		
		list.ForEach(delegate(TutorialData row) {
			table_tutorial_data.Add(row.tutorial_id, row);
		});
	}

	public static void InitHelpMenu(string csv)
	{
		// Rebuilds table_help_menu from the given CSV, replacing whatever LoadEnd stored; ids must
		// be unique or Dictionary.Add throws.
		List<HelpMenu> list = CSVUtil.ToObject<HelpMenu>(csv);
		table_help_menu = new Dictionary<int, HelpMenu>();
		
		list.ForEach(delegate(HelpMenu row) {
			table_help_menu.Add(row.help_id, row);
		});
	}
	
	public static void InitHelpData(string csv)
	{
		// Rebuilds table_help_data from the given CSV, replacing whatever LoadEnd stored; ids must
		// be unique or Dictionary.Add throws.
		List<HelpData> list = CSVUtil.ToObject<HelpData>(csv);
		table_help_data = new Dictionary<int, HelpData>();
		
		list.ForEach(delegate(HelpData row) {
			table_help_data.Add(row.help_id, row);
		});
	}

	public class Currency
	{
		public int currency_id;
		public int currency_type;
		public string currency_name;
		public int currency_max_num;
	}
	
	public class CurrencyImage
	{
		/// <summary>
		/// Shares its key with Currency, so one currency_id finds both the currency row and its
		/// image row.
		/// </summary>
		public int currency_id;
		public string image;
		public string image_back;
		public int present_box_width;
		public int present_box_height;
		public int battle_result_width;
		public int battle_result_height;
		public int ranking_reward_width;
		public int ranking_reward_height;
		public int vs_result_width;
		public int vs_result_height;
		public int challenge_reward_width;
		public int challenge_reward_height;
		public int challenge_result_width;
		public int challenge_result_height;
		public int battle_road_width;
		public int battle_road_height;
		public int shop_list_width;
		public int shop_list_height;
		public int shop_dialog_width;
		public int shop_dialog_height;
	}

	public class RankingTitle
	{
		public int ranking_title_id;
		public int ranking_group_type;
		public string ranking_title_name;
		public int ranking_title_type;
		public string ranking_title_image;
		public int ranking_title_bonus;
	}
	
	public class ProfileComment
	{
		public int profile_comment_id;
		public string message;
		public string reference;
	}
	
	public static Currency GetCurrencyById(int currency_id)
	{
		Currency data = null;
		table_currency.TryGetValue(currency_id, out data);
		return data;
	}
	
	public static CurrencyImage GetCurrencyImageById(int currency_id)
	{
		CurrencyImage data = null;
		table_currency_image.TryGetValue(currency_id, out data);
		return data;
	}
	
	public static RankingTitle GetRankingTitleById(int ranking_title_id)
	{
		RankingTitle data = null;
		table_ranking_title.TryGetValue(ranking_title_id, out data);
		return data;
	}
	
	public static ProfileComment GetProfileCommentById(int comment_id)
	{
		ProfileComment data = null;
		table_profile_comment.TryGetValue(comment_id, out data);
		return data;
	}

	public class MessageData
	{
		public string code;
		public string message;
	}

	public static string GetMessageButtonByCode(string code)
	{
		// Each GetMessage...ByCode wrapper passes one fixed Situation to MasterMessage.GetMessage
		// together with the code. MasterMessage.Initialize runs as the last step of coInitialize,
		// before IsLoadEnd turns true.
		return MasterMessage.GetMessage(MasterMessage.Situation.Button, code);
	}

	public static string GetMessageCardFilterByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.CardFilter, code);
	}

	public static string GetMessageCardEvolutionByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.CardEvolution, code);
	}

	public static string GetMessageCardSoldByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.CardSold, code);
	}

	public static string GetMessageCardSortByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.CardSort, code);
	}

	public static string GetMessageCardTrainingByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, code);
	}

	public static string GetMessageCodeInputByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.CodeInput, code);
	}

	public static string GetMessageDeckByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Deck, code);
	}

	public static string GetMessageFriendByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Friend, code);
	}

	public static string GetMessageGachaByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Gacha, code);
	}

	public static string GetMessageLoginbonusByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.LoginBonus, code);
	}

	public static string GetMessagePlayerSortByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.PlayerSort, code);
	}

	public static string GetMessageProtectByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Protect, code);
	}

	public static string GetMessageQuestByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Quest, code);
	}

	public static string GetMessageRankingByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Ranking, code);
	}

	public static string GetMessageShopByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Shop, code);
	}

	public static string GetMessageStorageByCode( string code )
	{
		// The storage wrapper passes Situation.Strage, so the method name and the enum member
		// differ in spelling.
		return MasterMessage.GetMessage(MasterMessage.Situation.Strage, code);
	}

	public static string GetMessageSystemByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.System, code);
	}

	public static string GetMessageTimeByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Time, code);
	}

	public static string GetMessageTitleByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Title, code);
	}

	public static string GetMessageUserByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.User, code);
	}

	public static string GetMessagePresentBoxDialogByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.PresentBoxDialog, code);
	}

	public static string GetMessageMigrationByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Migration, code);
	}

	public static string GetMessageVersusByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Versus, code);
	}

	public static string GetMessageLimitByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Limit, code);
	}

	public static string GetMessageChallengeByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Challenge, code);
	}

	public static string GetMessageBattleClassByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.BattleClass, code);
	}

	public static string GetMessageWeldarenByCode( string code )
	{
		return MasterMessage.GetMessage(MasterMessage.Situation.Weldaren, code);
	}
}
