/*
 * Loads thirty-seven CSV message tables from the asset archive into static dictionaries keyed by
 * message code, then serves text by category (Situation) and code. Initialize starts coInitialize
 * as a coroutine. coInitialize queues every CSV path on a temporary AssetHolder, starts the load
 * and yields until the completion callback has run CsvLoad. CsvLoad parses each CSV into
 * MessageData rows, fills one dictionary per table and finally builds MessageList. GetMessageList
 * and GetMessage read only MessageList, so before the first load finishes they return null and an
 * empty string.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every member is static, so all callers share one set of tables, and a reload replaces them for
/// everyone.
/// </summary>
public class MasterMessage {
	/// <summary>
	/// One parsed CSV row. The code field becomes the dictionary key in CsvLoad. The message field
	/// is the text that GetMessage returns, and it is used as a composite format string when
	/// arguments are passed.
	/// </summary>
	public class MessageData {
		public string code;
		public string message;
	}
	/// <summary>
	/// Each value selects one table through MessageList, which CsvLoad builds by hand. A value
	/// added here without a matching entry there makes GetMessageList throw when that value is
	/// requested. Strage is the value mapped to the message_storage table.
	/// </summary>
	public enum Situation {
		Button,
        CardInfo,
        CardFilter,
        CardEvolution,
        CardSold,
		CardSort,
		CardTraining,
		CodeInput,
		Deck,
		Friend,
		Gacha,
		LoginBonus,
		PlayerSort,
		Protect,
		Quest,
		Ranking,
		Shop,
		Strage,
		System,
		Time,
		Title,
		User,
        PresentBoxDialog,
        Migration,
        Versus,
        Limit,
        Challenge,
        BattleClass,
        BattleRoad,
        Weldaren,
        Agreement,
        BattleResult,
        Profile,
        Battle,
        Marathon,
        Tower,
        Other,
    }

	/// <summary>
	/// Every asset path is this prefix plus one file name. The same concatenated string is passed
	/// to AddLoadAsset and later to GetString, so both must use the identical pair of constants for
	/// a table to be found.
	/// </summary>
	private const string MessageTableDir = "/Archive/Message/";
	private const string MessageButton = "message_button.csv";
    private const string MessageCardInfo = "message_card_info.csv";
    private const string MessageCardFilter = "message_card_filter.csv";
    private const string MessageCardEvolution = "message_card_evolution.csv";
    private const string MessageCardSold = "message_card_sold.csv";
	private const string MessageCardSort = "message_card_sort.csv";
	private const string MessageCardTraining = "message_card_training.csv";
	private const string MessageCodeInput = "message_code_input.csv";
	private const string MessageDeck = "message_deck.csv";
	private const string MessageFriend = "message_friend.csv";
	private const string MessageGacha = "message_gacha.csv";
	private const string MessageLoginbonus = "message_loginbonus.csv";
	private const string MessagePlayerSort = "message_player_sort.csv";
	private const string MessageProtect = "message_protect.csv";
	private const string MessageQuest = "message_quest.csv";
	private const string MessageRanking = "message_ranking.csv";
	private const string MessageShop = "message_shop.csv";
	private const string MessageStorage = "message_storage.csv";
	private const string MessageSystem = "message_system.csv";
	private const string MessageTime = "message_time.csv";
	private const string MessageTitle = "message_title.csv";
	private const string MessageUser = "message_user.csv";
    private const string MessagePresentBoxDialog = "message_presentbox_dialog.csv";
    private const string MessageMigration = "message_migration.csv";
    private const string MessageVersus = "message_versus.csv";
    private const string MessageLimit = "message_limit.csv";
    private const string MessageChallenge = "message_challenge.csv";
    private const string MessageBattleClass = "message_battle_class.csv";
    private const string MessageBattleRoad = "message_battle_road.csv";
    private const string MessageWeldaren = "message_weldaren.csv";
    private const string MessageAgreement = "message_agreement.csv";
    private const string MessageBattleResult = "message_battle_result.csv";
    private const string MessageProfile = "message_profile.csv";
    private const string MessageBattle = "message_battle.csv";
    private const string MessageMarathon = "message_marathon.csv";
    private const string MessageTower = "message_tower.csv";
    private const string MessageOther = "message_other.csv";

    /// <summary>
    /// These stay null until CsvLoad runs, and each load assigns new dictionary instances.
    /// MessageList holds references to the instances from the most recent load, so a field and its
    /// MessageList entry stay the same object until the next reload.
    /// </summary>
    public static Dictionary<string, MessageData> message_button;
	public static Dictionary<string, MessageData> message_card_info;
	public static Dictionary<string, MessageData> message_card_filter;
	public static Dictionary<string, MessageData> message_card_evolution;
	public static Dictionary<string, MessageData> message_card_sold;
	public static Dictionary<string, MessageData> message_card_sort;
	public static Dictionary<string, MessageData> message_card_training;
	public static Dictionary<string, MessageData> message_code_input;
	public static Dictionary<string, MessageData> message_deck;
	public static Dictionary<string, MessageData> message_friend;
	public static Dictionary<string, MessageData> message_gacha;
	public static Dictionary<string, MessageData> message_loginbonus;
	public static Dictionary<string, MessageData> message_player_sort;
	public static Dictionary<string, MessageData> message_protect;
	public static Dictionary<string, MessageData> message_quest;
	public static Dictionary<string, MessageData> message_ranking;
	public static Dictionary<string, MessageData> message_shop;
	public static Dictionary<string, MessageData> message_storage;
	public static Dictionary<string, MessageData> message_system;
	public static Dictionary<string, MessageData> message_time;
	public static Dictionary<string, MessageData> message_title;
	public static Dictionary<string, MessageData> message_user;
    public static Dictionary<string, MessageData> message_presentbox_dialog;
    public static Dictionary<string, MessageData> message_migration;
    public static Dictionary<string, MessageData> message_versus;
    public static Dictionary<string, MessageData> message_limit;
    public static Dictionary<string, MessageData> message_challenge;
    public static Dictionary<string, MessageData> message_battle_class;
    public static Dictionary<string, MessageData> message_battle_road;
    public static Dictionary<string, MessageData> message_weldaren;
    public static Dictionary<string, MessageData> message_agreement;
    public static Dictionary<string, MessageData> message_battle_result;
    public static Dictionary<string, MessageData> message_profile;
    public static Dictionary<string, MessageData> message_battle;
    public static Dictionary<string, MessageData> message_marathon;
    public static Dictionary<string, MessageData> message_tower;
    public static Dictionary<string, MessageData> message_other;

    /// <summary>
    /// Null until the first CsvLoad completes. GetMessageList treats null as "not initialized", so
    /// this assignment at the end of CsvLoad marks every table as ready.
    /// </summary>
    private static Dictionary<Situation, Dictionary<string, MessageData>> MessageList;

    /// <summary>
    /// Non-null only while a load is in progress, and it also acts as the guard in coInitialize. If
    /// Initialize is called again during a load, that second call skips loading and runs its
    /// loadend at once, before the tables exist. Once a load ends it is null again, so a later
    /// Initialize reloads every table.
    /// </summary>
    private static AssetHolder assetHolder;

	/// <summary>
	/// Returns immediately. The loadend callback runs later from the coroutine, after the tables
	/// are built or straight away if a load is already underway.
	/// </summary>
	public static void Initialize(Action loadend) {
		WebUtil.StartCorutine(coInitialize(loadend));
	}

	/// <summary>
	/// Control flow is: queue paths, start the load, poll a flag until the load callback has parsed
	/// everything, discard the holder, then notify the caller. CsvLoad reads from assetHolder, so
	/// it must run inside the callback, before the holder is cleared.
	/// </summary>
	private static IEnumerator coInitialize(Action loadend) {
		if (assetHolder == null) {
			// The holder is created lazily, and its non-null state blocks overlapping loads.
			assetHolder = new AssetHolder(AssetResource.assetLoader);
			// The queue order here does not matter for parsing, because CsvLoad fetches each table
			// by its full path rather than by position.
			assetHolder.AddLoadAsset(MessageTableDir + MessageButton);
            assetHolder.AddLoadAsset(MessageTableDir + MessageCardInfo);
            assetHolder.AddLoadAsset(MessageTableDir + MessageCardFilter);
            assetHolder.AddLoadAsset(MessageTableDir + MessageCardEvolution);
            assetHolder.AddLoadAsset(MessageTableDir + MessageCardSold);
			assetHolder.AddLoadAsset(MessageTableDir + MessageCardSort);
			assetHolder.AddLoadAsset(MessageTableDir + MessageCardTraining);
			assetHolder.AddLoadAsset(MessageTableDir + MessageCodeInput);
			assetHolder.AddLoadAsset(MessageTableDir + MessageDeck);
			assetHolder.AddLoadAsset(MessageTableDir + MessageFriend);
			assetHolder.AddLoadAsset(MessageTableDir + MessageGacha);
			assetHolder.AddLoadAsset(MessageTableDir + MessageLoginbonus);
			assetHolder.AddLoadAsset(MessageTableDir + MessagePlayerSort);
			assetHolder.AddLoadAsset(MessageTableDir + MessageProtect);
			assetHolder.AddLoadAsset(MessageTableDir + MessageQuest);
			assetHolder.AddLoadAsset(MessageTableDir + MessageRanking);
			assetHolder.AddLoadAsset(MessageTableDir + MessageShop);
			assetHolder.AddLoadAsset(MessageTableDir + MessageStorage);
			assetHolder.AddLoadAsset(MessageTableDir + MessageSystem);
			assetHolder.AddLoadAsset(MessageTableDir + MessageTime);
			assetHolder.AddLoadAsset(MessageTableDir + MessageTitle);
			assetHolder.AddLoadAsset(MessageTableDir + MessageUser);
            assetHolder.AddLoadAsset(MessageTableDir + MessagePresentBoxDialog);
            assetHolder.AddLoadAsset(MessageTableDir + MessageMigration);
            assetHolder.AddLoadAsset(MessageTableDir + MessageVersus);
            assetHolder.AddLoadAsset(MessageTableDir + MessageLimit);
            assetHolder.AddLoadAsset(MessageTableDir + MessageChallenge);
            assetHolder.AddLoadAsset(MessageTableDir + MessageBattleClass);
            assetHolder.AddLoadAsset(MessageTableDir + MessageBattleRoad);
            assetHolder.AddLoadAsset(MessageTableDir + MessageWeldaren);
            assetHolder.AddLoadAsset(MessageTableDir + MessageAgreement);
            assetHolder.AddLoadAsset(MessageTableDir + MessageBattleResult);
            assetHolder.AddLoadAsset(MessageTableDir + MessageProfile);
            assetHolder.AddLoadAsset(MessageTableDir + MessageBattle);
            assetHolder.AddLoadAsset(MessageTableDir + MessageMarathon);
            assetHolder.AddLoadAsset(MessageTableDir + MessageTower);
            assetHolder.AddLoadAsset(MessageTableDir + MessageOther);

			// The flag is captured by the lambda below and is the only signal the polling loop has
			// that CsvLoad has finished.
			bool isLoadEnd = false;
			// The callback sets the flag only after CsvLoad returns. If parsing throws, for
			// example on a duplicate code, the flag is never set and the loop below keeps waiting.
			assetHolder.StartLoadAsset(() => {
				// 読み込みが終わったらアセットからデータを読み取って登録
				CsvLoad();
				isLoadEnd = true;
			});
			// Each pass yields control back to the coroutine runner, so waiting does not block. If
			// the load callback never fires, loadend is never reached.
			while (isLoadEnd == false) { yield return 0;}
			// Clearing happens only after the flag confirms CsvLoad has copied everything into the
			// dictionaries. Nulling the field re-enables a future reload and makes any in-progress
			// guard check false again.
			assetHolder.Clear();
			assetHolder = null;
		}
		// loadend is optional. A null callback just skips notification.
		if (loadend != null) {
			loadend();
		}
	}

	/// <summary>
	/// Each table follows the same steps: fetch the CSV text by full path, convert it with
	/// CSVUtil.ToObject into MessageData rows, and add each row keyed by its code. Dictionary.Add
	/// throws on a duplicate code within one file, or on a null code. Such a throw stops the method
	/// before MessageList is rebuilt, leaving earlier tables replaced and later ones unchanged.
	/// Codes only need to be unique within a single file, because each table has its own
	/// dictionary.
	/// </summary>
	private static void CsvLoad() {
		string csv = assetHolder.GetString(MessageTableDir + MessageButton);
		List<MessageData> dataList = CSVUtil.ToObject<MessageData>(csv);
		message_button = new Dictionary<string, MessageData>();
		// Rows are added in CSV order. With rows whose codes are A, B, A, adding the second A
		// throws and the load does not finish.
		dataList.ForEach((row) => {
			message_button.Add(row.code, row);
		});

        // The csv string is reused while each table gets its own list variable. Every block below
        // follows this same fetch, parse and add pattern for its own file.
        csv = assetHolder.GetString(MessageTableDir + MessageCardInfo);
        List<MessageData> dataList2 = CSVUtil.ToObject<MessageData>(csv);
        message_card_info = new Dictionary<string, MessageData>();
        dataList2.ForEach((row) => {
            message_card_info.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageCardFilter);
        List<MessageData> dataList3 = CSVUtil.ToObject<MessageData>(csv);
        message_card_filter = new Dictionary<string, MessageData>();
        dataList3.ForEach((row) => {
            message_card_filter.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageCardEvolution);
        List<MessageData> dataList4 = CSVUtil.ToObject<MessageData>(csv);
        message_card_evolution = new Dictionary<string, MessageData>();
        dataList4.ForEach((row) => {
            message_card_evolution.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageCardSold);
        List<MessageData> dataList5 = CSVUtil.ToObject<MessageData>(csv);
        message_card_sold = new Dictionary<string, MessageData>();
        dataList5.ForEach((row) => {
            message_card_sold.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageCardSort);
        List<MessageData> dataList6 = CSVUtil.ToObject<MessageData>(csv);
        message_card_sort = new Dictionary<string, MessageData>();
        dataList6.ForEach((row) => {
            message_card_sort.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageCardTraining);
        List<MessageData> dataList7 = CSVUtil.ToObject<MessageData>(csv);
        message_card_training = new Dictionary<string, MessageData>();
        dataList7.ForEach((row) => {
            message_card_training.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageCodeInput);
        List<MessageData> dataList8 = CSVUtil.ToObject<MessageData>(csv);
        message_code_input = new Dictionary<string, MessageData>();
        dataList8.ForEach((row) => {
            message_code_input.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageDeck);
        List<MessageData> dataList9 = CSVUtil.ToObject<MessageData>(csv);
        message_deck = new Dictionary<string, MessageData>();
        dataList9.ForEach((row) => {
            message_deck.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageFriend);
        List<MessageData> dataList10 = CSVUtil.ToObject<MessageData>(csv);
        message_friend = new Dictionary<string, MessageData>();
        dataList10.ForEach((row) => {
            message_friend.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageGacha);
        List<MessageData> dataList11 = CSVUtil.ToObject<MessageData>(csv);
        message_gacha = new Dictionary<string, MessageData>();
        dataList11.ForEach((row) => {
            message_gacha.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageLoginbonus);
        List<MessageData> dataList12 = CSVUtil.ToObject<MessageData>(csv);
        message_loginbonus = new Dictionary<string, MessageData>();
        dataList12.ForEach((row) => {
            message_loginbonus.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessagePlayerSort);
        List<MessageData> dataList13 = CSVUtil.ToObject<MessageData>(csv);
        message_player_sort = new Dictionary<string, MessageData>();
        dataList13.ForEach((row) => {
            message_player_sort.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageProtect);
        List<MessageData> dataList14 = CSVUtil.ToObject<MessageData>(csv);
        message_protect = new Dictionary<string, MessageData>();
        dataList14.ForEach((row) => {
            message_protect.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageQuest);
        List<MessageData> dataList15 = CSVUtil.ToObject<MessageData>(csv);
        message_quest = new Dictionary<string, MessageData>();
        dataList15.ForEach((row) => {
            message_quest.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageRanking);
        List<MessageData> dataList16 = CSVUtil.ToObject<MessageData>(csv);
        message_ranking = new Dictionary<string, MessageData>();
        dataList16.ForEach((row) => {
            message_ranking.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageShop);
        List<MessageData> dataList17 = CSVUtil.ToObject<MessageData>(csv);
        message_shop = new Dictionary<string, MessageData>();
        dataList17.ForEach((row) => {
            message_shop.Add(row.code, row);
        });

        // The storage file fills message_storage, which MessageList later exposes under the
        // Situation value Strage.
        csv = assetHolder.GetString(MessageTableDir + MessageStorage);
        List<MessageData> dataList18 = CSVUtil.ToObject<MessageData>(csv);
        message_storage = new Dictionary<string, MessageData>();
        dataList18.ForEach((row) => {
            message_storage.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageSystem);
        List<MessageData> dataList19 = CSVUtil.ToObject<MessageData>(csv);
        message_system = new Dictionary<string, MessageData>();
        dataList19.ForEach((row) => {
            message_system.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageTime);
        List<MessageData> dataList20 = CSVUtil.ToObject<MessageData>(csv);
        message_time = new Dictionary<string, MessageData>();
        dataList20.ForEach((row) => {
            message_time.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageTitle);
        List<MessageData> dataList21 = CSVUtil.ToObject<MessageData>(csv);
        message_title = new Dictionary<string, MessageData>();
        dataList21.ForEach((row) => {
            message_title.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageUser);
        List<MessageData> dataList22 = CSVUtil.ToObject<MessageData>(csv);
        message_user = new Dictionary<string, MessageData>();
        dataList22.ForEach((row) => {
            message_user.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessagePresentBoxDialog);
        List<MessageData> dataList23 = CSVUtil.ToObject<MessageData>(csv);
        message_presentbox_dialog = new Dictionary<string, MessageData>();
        dataList23.ForEach((row) => {
            message_presentbox_dialog.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageMigration);
        List<MessageData> dataList24 = CSVUtil.ToObject<MessageData>(csv);
        message_migration = new Dictionary<string, MessageData>();
        dataList24.ForEach((row) => {
            message_migration.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageVersus);
        List<MessageData> dataList25 = CSVUtil.ToObject<MessageData>(csv);
        message_versus = new Dictionary<string, MessageData>();
        dataList25.ForEach((row) => {
            message_versus.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageLimit);
        List<MessageData> dataList26 = CSVUtil.ToObject<MessageData>(csv);
        message_limit = new Dictionary<string, MessageData>();
        dataList26.ForEach((row) => {
            message_limit.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageChallenge);
        List<MessageData> dataList27 = CSVUtil.ToObject<MessageData>(csv);
        message_challenge = new Dictionary<string, MessageData>();
        dataList27.ForEach((row) => {
            message_challenge.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageBattleClass);
        List<MessageData> dataList28 = CSVUtil.ToObject<MessageData>(csv);
        message_battle_class = new Dictionary<string, MessageData>();
        dataList28.ForEach((row) => {
            message_battle_class.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageBattleRoad);
        List<MessageData> dataList29 = CSVUtil.ToObject<MessageData>(csv);
        message_battle_road = new Dictionary<string, MessageData>();
        dataList29.ForEach((row) => {
            message_battle_road.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageWeldaren);
        List<MessageData> dataList30 = CSVUtil.ToObject<MessageData>(csv);
        message_weldaren = new Dictionary<string, MessageData>();
        dataList30.ForEach((row) => {
            message_weldaren.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageAgreement);
        List<MessageData> dataList31 = CSVUtil.ToObject<MessageData>(csv);
        message_agreement = new Dictionary<string, MessageData>();
        dataList31.ForEach((row) => {
            message_agreement.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageBattleResult);
        List<MessageData> dataList32 = CSVUtil.ToObject<MessageData>(csv);
        message_battle_result = new Dictionary<string, MessageData>();
        dataList32.ForEach((row) => {
            message_battle_result.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageProfile);
        List<MessageData> dataList33 = CSVUtil.ToObject<MessageData>(csv);
        message_profile = new Dictionary<string, MessageData>();
        dataList33.ForEach((row) => {
            message_profile.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageBattle);
        List<MessageData> dataList34 = CSVUtil.ToObject<MessageData>(csv);
        message_battle = new Dictionary<string, MessageData>();
        dataList34.ForEach((row) => {
            message_battle.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageMarathon);
        List<MessageData> dataList35 = CSVUtil.ToObject<MessageData>(csv);
        message_marathon = new Dictionary<string, MessageData>();
        dataList35.ForEach((row) => {
            message_marathon.Add(row.code, row);
        });

        csv = assetHolder.GetString(MessageTableDir + MessageTower);
        List<MessageData> dataList36 = CSVUtil.ToObject<MessageData>(csv);
        message_tower = new Dictionary<string, MessageData>();
        dataList36.ForEach((row) => {
            message_tower.Add(row.code, row);
        });

        // This is the last table. Any new table must also be added here, in the path queue in
        // coInitialize and in MessageList below, or it will never load or be reachable by
        // Situation.
        csv = assetHolder.GetString(MessageTableDir + MessageOther);
        List<MessageData> dataList37 = CSVUtil.ToObject<MessageData>(csv);
        message_other = new Dictionary<string, MessageData>();
        dataList37.ForEach((row) => {
            message_other.Add(row.code, row);
        });
        
        // Built last, so it becomes non-null only after all thirty-seven tables parsed without
        // error. It stores references to the dictionaries just created, not copies. The collection
        // initializer calls Add, so listing one Situation twice would throw here.
        MessageList = new Dictionary<Situation, Dictionary<string, MessageData>>() {
			{ Situation.Button, message_button },
            { Situation.CardInfo, message_card_info },
            { Situation.CardFilter, message_card_filter },
            { Situation.CardEvolution, message_card_evolution },
            { Situation.CardSold, message_card_sold },
			{ Situation.CardSort, message_card_sort },
			{ Situation.CardTraining, message_card_training },
			{ Situation.CodeInput, message_code_input },
			{ Situation.Deck, message_deck },
			{ Situation.Friend, message_friend },
			{ Situation.Gacha, message_gacha },
			{ Situation.LoginBonus, message_loginbonus },
			{ Situation.PlayerSort, message_player_sort },
			{ Situation.Protect, message_protect },
			{ Situation.Quest, message_quest },
			{ Situation.Ranking, message_ranking },
			{ Situation.Shop, message_shop },
			{ Situation.Strage, message_storage },
			{ Situation.System, message_system },
			{ Situation.Time, message_time },
			{ Situation.Title, message_title },
            { Situation.User, message_user },
            { Situation.PresentBoxDialog, message_presentbox_dialog },
            { Situation.Migration, message_migration },
            { Situation.Versus, message_versus },
            { Situation.Limit, message_limit },
            { Situation.Challenge, message_challenge },
            { Situation.BattleClass, message_battle_class },
            { Situation.BattleRoad, message_battle_road },
            { Situation.Weldaren, message_weldaren },
            { Situation.Agreement, message_agreement },
            { Situation.BattleResult, message_battle_result },
            { Situation.Profile, message_profile },
            { Situation.Battle, message_battle },
            { Situation.Marathon, message_marathon },
            { Situation.Tower, message_tower },
            { Situation.Other, message_other },
        };
    }

	/// <summary>
	/// Returns null with a warning when called before initialization. Otherwise it returns the
	/// table for the given situation. The count log runs on every call and uses the indexer, so a
	/// Situation with no MessageList entry throws KeyNotFoundException instead of returning the
	/// null that TryGetValue leaves in result.
	/// </summary>
	public static Dictionary<string, MessageData> GetMessageList(Situation situation) {
		if (MessageList == null) {
			DebugTool.LogWarning("MessageListが初期化されていません");
			return null;
		}
		Dictionary<string, MessageData> result = null;
		// result stays null if the situation is absent, but the next line's indexer throws first
		// in that case.
		MessageList.TryGetValue(situation, out result);
		DebugTool.Log(MessageList[situation].Count.ToString());
		return result;
	}

	/// <summary>
	/// Looks up one message and optionally formats it. It returns an empty string when the tables
	/// are not loaded or the code is absent, so callers cannot tell a missing message from an empty
	/// one. A null code makes TryGetValue throw ArgumentNullException.
	/// </summary>
	public static string GetMessage(Situation situation, string code, params object[] args) {
		string message = string.Empty;
		var dataTable = GetMessageList(situation);
		if (dataTable != null) {
			MessageData data = null;
			// data stays null when the code is not present, and message then keeps its empty
			// default.
			dataTable.TryGetValue(code, out data);
			if (data != null) {
				message = data.message;
			}
		}
		// Formatting happens only when arguments are passed. For example, a message "Gold {0}/{1}"
		// with args 3 and 10 returns "Gold 3/10", while with no args the braces are returned
		// literally. With args, the text must be a valid format string and refer only to supplied
		// indexes, or string.Format throws FormatException. An empty message formats to an empty
		// string.
		return args.Length > 0 ? string.Format(message, args) : message;
	}
}
