// The stand-in server's in-memory state (players, and what the operator puts up); a run or a test may seed it from a JSON file (State.Load).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
	public sealed class Card
	{
		public int user_card_id { get; set; }
		public long card_id { get; set; }
		public int user_card_level { get; set; } = 1;
		public int user_card_exp { get; set; }
		public int user_card_level_max { get; set; } = 10;
		public int user_card_type { get; set; } = 1;
		public int rank { get; set; } = 1;
		public bool protect { get; set; }
		public bool is_copy { get; set; }
	}

	public sealed class Present
	{
		public int user_present_id { get; set; }
		public int present_type { get; set; }
		public string present_desc { get; set; }
		public DateTime show_begin { get; set; }
		public DateTime show_end { get; set; }
		public long target_id { get; set; }
		public int target_value { get; set; }
	}

	// A reward as the operator writes it: type 1 a reward card (table reward_card), 2 a currency.
	public sealed class Reward
	{
		public int rewardType { get; set; }
		public long rewardValue { get; set; }
		public int rewardNum { get; set; }
		public bool isRecommend { get; set; }
	}

	public sealed class QuestReward
	{
		public int reward_type { get; set; }
		public long reward_id { get; set; }
		public int reward_amount { get; set; }
	}

	public sealed class QuestPhase
	{
		public int phase_number { get; set; }
		public int type { get; set; }
		public int opt1 { get; set; }
		public int opt2 { get; set; }
		public int opt3 { get; set; }
		public string opt_str { get; set; }
		public int zenny { get; set; }
		public int exp { get; set; }
		public int fp { get; set; }
		public List<QuestReward> rewards { get; set; } = new List<QuestReward>();
	}

	// The quest a player has begun and not yet cleared or retired.
	public sealed class QuestPlay
	{
		public int special_id { get; set; }
		public int quest_id { get; set; }
		public int area_number { get; set; }
		public int tag_user_id { get; set; }
		public List<QuestPhase> phases { get; set; } = new List<QuestPhase>();
	}

	// A versus run: status 0 none, 1 started (no target), 3 target chosen.
	public sealed class VsPlay
	{
		public int status { get; set; }
		public int vsSeq { get; set; }
		public int mstVsId { get; set; }
		public int deck_id { get; set; }
		public int round { get; set; }
		public int point { get; set; }
		public int won { get; set; }
		public int target { get; set; }
		public List<int> targets { get; set; } = new List<int>();
		public List<int> challengers { get; set; } = new List<int>();
		// the last battle's result (its damage carries over to the next round), as the client sent it
		public JsonNode result { get; set; }
		public Dictionary<int, int> coins { get; set; } = new Dictionary<int, int>();
	}

	public sealed class VsLog
	{
		public int user_id { get; set; }
		public int adversary_user_id { get; set; }
		public int win_user_id { get; set; }
		public int max_damage { get; set; }
		public JsonNode record { get; set; }
	}

	public sealed class Payment
	{
		public string product_id { get; set; }
		public string order { get; set; }
		public int price { get; set; }
		public int gems { get; set; }
		public DateTime datetime { get; set; }
	}

	public sealed class User
	{
		public int user_id { get; set; }
		public string login_id { get; set; }
		public string user_name { get; set; }
		public int zip_id { get; set; } = 1;
		public int user_level { get; set; } = 1;
		public int user_exp { get; set; }
		public int stamina_point { get; set; } = -1;
		public DateTime stamina_time { get; set; }
		public int battle_point { get; set; } = -1;
		public DateTime battle_time { get; set; }
		public int deck_id { get; set; } = 1;
		public int extra_friend_num { get; set; }
		public int extra_card_num { get; set; }
		public int login_num { get; set; }
		public int account_level { get; set; } = 1;
		// The tutorial phase reached (TutorialMain.PHASE, 99 done).
		public int game_step { get; set; }
		public int profile_comment_id { get; set; } = 1;
		public int personal_title_id { get; set; }
		public List<int> ranking_title_ids { get; set; } = new List<int> { 0, 0, 0 };
		public List<int> titles { get; set; } = new List<int>();
		public int vs_highscore { get; set; }
		public int vs_totalscore { get; set; }
		public int vs_wins { get; set; }
		public int vs_streak { get; set; }
		public DateTime last_play { get; set; }
		public List<Card> cards { get; set; } = new List<Card>();
		// deck_id -> 3 rows of [character type, support user_card_id x3] (0: empty)
		public Dictionary<int, int[][]> decks { get; set; } = new Dictionary<int, int[][]>();
		public Dictionary<int, int> currency { get; set; } = new Dictionary<int, int>();
		// Gems as the client reads them apart: the paid ones are currency 1, the free ones (rewards, presents) bonus_gem.
		public int bonus_gem { get; set; }
		// currency id -> amount earned in play (event coins counted for the marathon's episodes)
		public Dictionary<int, int> earned { get; set; } = new Dictionary<int, int>();
		public List<Present> presents { get; set; } = new List<Present>();
		// other user id -> 1 friend, 2 asked by me, 3 asking me
		public Dictionary<int, int> friends { get; set; } = new Dictionary<int, int>();
		public Dictionary<int, DateTime> greeted { get; set; } = new Dictionary<int, DateTime>();
		public List<int> tutorial_history { get; set; } = new List<int>();
		// "quest-area" -> area status (0 played, 2 cleared); the quest conditions met; the condition rewards given
		public Dictionary<string, int> areas { get; set; } = new Dictionary<string, int>();
		public Dictionary<string, List<int>> conditions { get; set; } = new Dictionary<string, List<int>>();
		public Dictionary<string, int> completes { get; set; } = new Dictionary<string, int>();
		public QuestPlay quest { get; set; }
		// the extra stage offered at the last clear (its es_id and "quest-area"), to be begun with that es_id
		public long es_id { get; set; }
		public string es_key { get; set; }
		public DateTime login_bonus_date { get; set; }
		public int login_days { get; set; }
		public List<int> challenges_done { get; set; } = new List<int>();
		public List<int> challenges_achieved { get; set; } = new List<int>();
		public List<int> challenges_confirmed { get; set; } = new List<int>();
		public VsPlay vs { get; set; } = new VsPlay();
		public List<VsLog> vs_log { get; set; } = new List<VsLog>();
		public List<int> notified { get; set; } = new List<int>();
		public Dictionary<int, int> shop_bought { get; set; } = new Dictionary<int, int>();
		public Dictionary<int, int> marathon { get; set; } = new Dictionary<int, int>();
		public Dictionary<int, List<int>> gacha_pending { get; set; } = new Dictionary<int, List<int>>();
		public Dictionary<int, int> gacha_drawn { get; set; } = new Dictionary<int, int>();
		public List<int> road_maps { get; set; } = new List<int>();
		public List<long> road_grids { get; set; } = new List<long>();
		public List<string> codes_used { get; set; } = new List<string>();
		// a temporary freeze: logging in answers 205 until then
		public DateTime frozen_until { get; set; }
		public string migration_code { get; set; }
		public DateTime migration_expire { get; set; }
		// "ranking id:term:period" -> points
		public Dictionary<string, int> points { get; set; } = new Dictionary<string, int>();
		public List<Payment> payments { get; set; } = new List<Payment>();
		public int push { get; set; } = 1;
		public List<string> devices { get; set; } = new List<string>();
		public List<int> achievements { get; set; } = new List<int>();
		[JsonIgnore]
		public string session;

		// Of gems (1), the paid and the free together.
		public int Cur(int id)
		{
			return Held(id) + (id == 1 ? bonus_gem : 0);
		}

		// Currency 1 here is the paid gems alone.
		public int Held(int id)
		{
			return currency.TryGetValue(id, out int n) ? n : 0;
		}

		// Gems given are free ones; gems spent are taken from the free ones first.
		public void AddCur(int id, int n)
		{
			int free = id != 1 ? 0 : n > 0 ? n : -Math.Min(bonus_gem, -n);
			bonus_gem += free;
			currency[id] = Held(id) + n - free;
		}

		public Card AddCard(long card_id, int level = 1, int rank = 1)
		{
			int id = cards.Count == 0 ? 1 : cards[cards.Count - 1].user_card_id + 1;
			var card = new Card { user_card_id = id, card_id = card_id, user_card_level = level, rank = rank };
			cards.Add(card);
			return card;
		}

		[JsonIgnore]
		public int CardLimit
		{
			get { return 100 + extra_card_num; }
		}
	}

	public sealed class Banner
	{
		public int banner_id { get; set; }
		public string banner_img { get; set; }
		public string banner_link { get; set; }
		public DateTime banner_begin { get; set; }
		public DateTime banner_end { get; set; }
		public int banner_order { get; set; }
		// 1 home, 2 home topic, 3 title, 4 maintenance
		public int banner_type { get; set; }
		public string banner_message { get; set; }
	}

	public sealed class Announce
	{
		public int announce_id { get; set; }
		public string announce_title { get; set; }
		public string announce_message { get; set; }
		public DateTime announce_begin { get; set; }
		public DateTime announce_end { get; set; }
		public int announce_kind { get; set; } = 1;
		public string banner_image { get; set; }
		public int banner_width { get; set; }
		public int banner_height { get; set; }
	}

	public sealed class Notice
	{
		public int userNotifyId { get; set; }
		public int notifyScene { get; set; } = 1;
		public int notifyType { get; set; } = 1;
		public string notifyDetail { get; set; }
		public DateTime notifyBegin { get; set; }
		public DateTime notifyEnd { get; set; }
		public int notifyOrder { get; set; }
	}

	public sealed class Campaign
	{
		public string name { get; set; }
		public DateTime campaign_begin { get; set; }
		public DateTime campaign_end { get; set; }
		public int campaign_kind { get; set; }
		public string campaign_value { get; set; }
		public string campaign_option { get; set; }
	}

	// a login bonus campaign: its rewards come beside the day's login bonus while it runs
	public sealed class LoginCampaign
	{
		public int campaign_id { get; set; }
		public string detail { get; set; }
		public DateTime start_at { get; set; }
		public DateTime end_at { get; set; }
		public List<LoginReward> reward_list { get; set; } = new List<LoginReward>();
	}

	public sealed class LoginReward
	{
		public int reward_type { get; set; }
		public long reward_value { get; set; }
		public int reward_num { get; set; }
	}

	public sealed class StrongCampaign
	{
		public int id { get; set; }
		public DateTime begin { get; set; }
		public DateTime end { get; set; }
		public int charaId { get; set; }
		public int type { get; set; }
		public int rate { get; set; }
		public string txt { get; set; }
		public int questType { get; set; }
	}

	public sealed class Disable
	{
		public int work_id { get; set; }
		public DateTime disable_begin { get; set; }
		public DateTime disable_end { get; set; }
	}

	public sealed class Poster
	{
		public int poster_type { get; set; }
		public DateTime begin { get; set; }
		public DateTime end { get; set; }
		public string path { get; set; }
		public string text { get; set; }
	}

	public sealed class Product
	{
		public string product_id { get; set; }
		public int price { get; set; }
		public int gem_num { get; set; }
		public int give_gem_num { get; set; }
	}

	// paymentType 2 pays paymentAmount of currency paymentValue, 3 friend points, 4 a challenge gacha; rates weigh the rarities.
	public sealed class GachaDef
	{
		public int gachaStandId { get; set; }
		public string gachaStandName { get; set; }
		public string gachaStandDescription { get; set; }
		public string bannerImage { get; set; }
		public int gachaId { get; set; }
		public int paymentType { get; set; } = 2;
		public long paymentValue { get; set; } = 1;
		public int paymentAmount { get; set; }
		public string buyButtonMessage { get; set; }
		public int count { get; set; } = 1;
		public int stock { get; set; } = -1;
		public bool tutorial { get; set; }
		public Dictionary<int, int> rates { get; set; } = new Dictionary<int, int>();
	}

	// A challenge course; its progress is read from the player (ChallengeType) and it clears at target.
	public sealed class ChallengeDef
	{
		public int challengeCourseId { get; set; }
		public int challengeCourseOrder { get; set; }
		public int challengeCourseType { get; set; }
		public DateTime challengeCourseBegin { get; set; }
		public DateTime challengeCourseEnd { get; set; }
		public int challengeId { get; set; }
		public int challengeType { get; set; }
		public string challengeName { get; set; }
		public string challengeDetail { get; set; }
		public string challengeLink { get; set; } = "";
		public string challengeMisc { get; set; } = "";
		public int target { get; set; } = 1;
		public List<Reward> rewards { get; set; } = new List<Reward>();
	}

	public sealed class VsWord
	{
		public int charaId { get; set; }
		public int type { get; set; }
		public string word { get; set; }
	}

	public sealed class VsData
	{
		public int id { get; set; }
		public int bp { get; set; } = 1;
		public int round { get; set; } = 5;
		public DateTime begin { get; set; }
		public DateTime end { get; set; }
		public int charaId { get; set; } = 1;
		public List<double> rounds { get; set; } = new List<double>();
		public List<VsWord> words { get; set; } = new List<VsWord>();
		public int coinId { get; set; }
	}

	public sealed class TagRoom
	{
		public string RoomKey { get; set; }
		public int UserId { get; set; }
		public int SpecialId { get; set; }
		public int QuestId { get; set; }
		public int AreaNumber { get; set; }
		public long CardId { get; set; }
		public int BattleRank { get; set; }
		public int RankLimitType { get; set; }
		public int RankLimitValue { get; set; }
		public int FriendLimit { get; set; }
		public string TestWord { get; set; }
		public string Comment { get; set; }
		public int ConnectionType { get; set; }
		public bool Open { get; set; }
	}

	public sealed class Prices
	{
		public int recover_sp { get; set; } = 5;
		public int recover_bp { get; set; } = 5;
		public int extra_storage { get; set; } = 5;
		public int extra_friend { get; set; } = 5;
		public int greet_fp { get; set; } = 2;
	}

	public sealed partial class State
	{
		public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Converters = { new DateConverter() } };
		static readonly DateTime Always = new DateTime(2000, 1, 1), Never = new DateTime(2099, 12, 31, 23, 59, 59);

		public List<User> Users { get; set; } = new List<User>
		{
			Rival(1, "リュウ使い", 13, 12, 101001014, 101001013),
			Rival(2, "ケン好き", 27, 6, 101002013, 101002012),
			Rival(3, "春麗ファン", 1, 3, 101003012, 101015012),
		};
		// login ids whose account moved to another device (migration)
		public List<string> MovedLogins { get; set; } = new List<string>();
		public int Seed { get; set; } = 1;
		// A new account's cards (user_card_ids 1, 2, ...), first deck ([character type, user_card_id x3] rows) and currencies.
		public List<long> StarterCards { get; set; } = new List<long> { 101001011, 101002011, 101003011, 101015011, 101001012 };
		public int[][] StarterDeck { get; set; } = { new[] { 1, 1, 5, 0 }, new[] { 2, 2, 0, 0 }, new[] { 3, 3, 0, 0 } };
		public Dictionary<int, int> StarterCurrency { get; set; } = new Dictionary<int, int> { { 1, 50 }, { 2, 1000 }, { 3, 0 } };
		// The versions every answer carries: a client older than ClientVersion is asked to update; a change of
		// ResourceVersion while the client plays sends it back to the title to reload its data.
		public string ClientVersion { get; set; } = "1.0.0";
		public string ResourceVersion { get; set; } = "1.00.00";
		public string MaintenanceMessage { get; set; } = "ただいまメンテナンス中です。しばらくお待ちください。";
		public int MaintenanceFlag { get; set; } = 1;
		public bool GameRetire { get; set; }
		public string GameRetireMessage { get; set; } = "";
		public string GameRetireRedirectMessage { get; set; } = "";
		public string GameRetireRedirectUrl { get; set; } = "";
		public bool ShowUpdateSchedule { get; set; }
		public bool IosInReview { get; set; }
		public List<Banner> Banners { get; set; } = new List<Banner>();
		public List<Announce> Announces { get; set; } = new List<Announce>();
		public List<Notice> Notices { get; set; } = new List<Notice>();
		public List<Campaign> Campaigns { get; set; } = new List<Campaign>();
		public List<StrongCampaign> StrongCampaigns { get; set; } = new List<StrongCampaign>();
		public List<LoginCampaign> LoginCampaigns { get; set; } = new List<LoginCampaign>();
		public List<Disable> DisableList { get; set; } = new List<Disable>();
		public List<Poster> Posters { get; set; } = new List<Poster>();
		public List<Product> Products { get; set; } = new List<Product>
		{
			new Product { product_id = "gem_010", price = 120, gem_num = 10, give_gem_num = 0 },
			new Product { product_id = "gem_055", price = 600, gem_num = 50, give_gem_num = 5 },
		};
		public List<GachaDef> Gachas { get; set; } = new List<GachaDef>
		{
			new GachaDef { gachaStandId = 110001, gachaStandName = "チュートリアル", gachaId = 1100010010, paymentAmount = 0, tutorial = true, stock = 1, rates = { { 2, 80 }, { 3, 20 } } },
			new GachaDef { gachaStandId = 1, gachaStandName = "プレミアムガチャ", gachaStandDescription = "レアリティR以上が出やすい", bannerImage = "PosterGachaPremium001", gachaId = 101, paymentAmount = 5, buyButtonMessage = "1回", rates = { { 2, 70 }, { 3, 24 }, { 4, 5 }, { 5, 1 } } },
			new GachaDef { gachaStandId = 1, gachaStandName = "プレミアムガチャ", gachaId = 102, paymentAmount = 50, count = 11, buyButtonMessage = "11回", rates = { { 2, 70 }, { 3, 24 }, { 4, 5 }, { 5, 1 } } },
			new GachaDef { gachaStandId = 2, gachaStandName = "フレンドガチャ", gachaStandDescription = "フレンドポイントで引ける", bannerImage = "PosterGachaFriend001", gachaId = 201, paymentValue = 3, paymentAmount = 200, buyButtonMessage = "1回", rates = { { 1, 80 }, { 2, 20 } } },
		};
		// event and invitation codes: code -> rewards (the invited and the inviter each get InviteRewards)
		public Dictionary<string, List<Reward>> Codes { get; set; } = new Dictionary<string, List<Reward>>();
		public List<Reward> InviteRewards { get; set; } = new List<Reward> { new Reward { rewardType = 2, rewardValue = 1, rewardNum = 5 } };
		public List<ChallengeDef> Challenges { get; set; } = new List<ChallengeDef>
		{
			new ChallengeDef { challengeCourseId = 1, challengeCourseOrder = 1, challengeCourseType = 1, challengeId = 1, challengeType = 4, challengeName = "レベル5に到達", challengeDetail = "ユーザーレベルを5にしよう", target = 5, rewards = { new Reward { rewardType = 2, rewardValue = 1, rewardNum = 5 } } },
			new ChallengeDef { challengeCourseId = 2, challengeCourseOrder = 2, challengeCourseType = 7, challengeId = 2, challengeType = 11, challengeName = "キャラタイプを学ぶ", challengeLink = "TUTORIAL_1", rewards = { new Reward { rewardType = 2, rewardValue = 2, rewardNum = 1000 } } },
			new ChallengeDef { challengeCourseId = 3, challengeCourseOrder = 3, challengeCourseType = 7, challengeId = 3, challengeType = 11, challengeName = "カードタイプを学ぶ", challengeLink = "TUTORIAL_2", rewards = { new Reward { rewardType = 2, rewardValue = 2, rewardNum = 1000 } } },
			new ChallengeDef { challengeCourseId = 4, challengeCourseOrder = 4, challengeCourseType = 4, challengeId = 4, challengeType = 1, challengeName = "エリアを3つクリア", challengeLink = "QUEST", target = 3, rewards = { new Reward { rewardType = 2, rewardValue = 1, rewardNum = 3 } } },
			new ChallengeDef { challengeCourseId = 5, challengeCourseOrder = 5, challengeCourseType = 5, challengeId = 5, challengeType = 5, challengeName = "3日ログイン", target = 3, rewards = { new Reward { rewardType = 2, rewardValue = 3, rewardNum = 100 } } },
			new ChallengeDef { challengeCourseId = 6, challengeCourseOrder = 6, challengeCourseType = 2, challengeId = 6, challengeType = 6, challengeName = "VSで1勝", challengeLink = "VS", rewards = { new Reward { rewardType = 2, rewardValue = 5001, rewardNum = 10 } } },
		};
		public int VsSeq { get; set; } = 1;
		public DateTime VsBegin { get; set; } = Always;
		public DateTime VsEnd { get; set; } = Never;
		public List<VsData> VsDatas { get; set; } = new List<VsData>
		{
			new VsData { id = 1, bp = 1, round = 5, begin = Always, end = Never, charaId = 1, coinId = 5001, rounds = { 0, 10, 20, 30, 50 }, words = { new VsWord { charaId = 1, type = 1, word = "勝負だ！<>かかってこい！" } } },
		};
		public List<TagRoom> TagRooms { get; set; } = new List<TagRoom>();
		public Prices Prices { get; set; } = new Prices();
		public List<string> Logs { get; set; } = new List<string>();
		[JsonIgnore]
		public Master Master = new Master(Master.FindDir());
		Random random;

		// A seeded player may leave out what a new one has: full stamina, ten decks, the cards' level caps and types.
		public static State Load(string path)
		{
			State state = JsonSerializer.Deserialize<State>(File.ReadAllText(path), Options);
			foreach (User u in state.Users)
			{
				if (u.stamina_point < 0)
				{
					u.stamina_point = state.MaxSp(u);
					u.battle_point = state.MaxBp(u);
					u.stamina_time = u.battle_time = DateTime.Now;
				}
				for (int deck = 1; deck <= 10; deck++)
				{
					u.decks.TryAdd(deck, new[] { new int[4], new int[4], new int[4] });
				}
				foreach (Card c in u.cards)
				{
					Row row = state.CardRow(c.card_id);
					c.user_card_type = row == null ? c.user_card_type : row.I("card_type");
					state.Relevel(c);
				}
			}
			return state;
		}

		public void Save(string path)
		{
			File.WriteAllText(path, JsonSerializer.Serialize(this, Options));
		}

		public int Next(int max)
		{
			random ??= new Random(Seed);
			return random.Next(max);
		}

		static User Rival(int n, string name, int zip, int level, long leader, long support)
		{
			var user = new User { user_id = 100000000 + n, login_id = "", user_name = name, zip_id = zip, user_level = level, game_step = 99, last_play = Always };
			user.AddCard(leader, level);
			user.AddCard(support, level);
			user.decks[1] = new[] { new[] { (int)(leader / 1000 % 1000), 1, 2, 0 }, new int[4], new int[4] };
			return user;
		}

		public User ByLogin(string login_id)
		{
			return string.IsNullOrEmpty(login_id) ? null : Users.Find(u => u.login_id == login_id);
		}

		public User ById(int user_id)
		{
			return Users.Find(u => u.user_id == user_id);
		}

		public User BySession(string session)
		{
			return Users.Find(u => u.session == session);
		}

		public User Create(string login_id, string name, int zip_id)
		{
			int id = 100000001;
			Users.ForEach(u => id = Math.Max(id, u.user_id + 1));
			var user = new User { user_id = id, login_id = string.IsNullOrEmpty(login_id) || ByLogin(login_id) != null ? Guid.NewGuid().ToString("N") : login_id };
			Reset(user, name, zip_id);
			Users.Add(user);
			return user;
		}

		// A new account's start, kept by its ids.
		public void Reset(User user, string name, int zip_id)
		{
			var fresh = new User { user_id = user.user_id, login_id = user.login_id, user_name = name, zip_id = zip_id, session = user.session, last_play = DateTime.Now };
			foreach (long card in StarterCards)
			{
				fresh.AddCard(card);
			}
			for (int deck = 1; deck <= 10; deck++)
			{
				fresh.decks[deck] = deck == 1 ? Array.ConvertAll(StarterDeck, r => (int[])r.Clone()) : new[] { new int[4], new int[4], new int[4] };
			}
			foreach (var c in StarterCurrency)
			{
				fresh.AddCur(c.Key, c.Value);
			}
			fresh.stamina_point = MaxSp(fresh);
			fresh.battle_point = MaxBp(fresh);
			fresh.stamina_time = fresh.battle_time = DateTime.Now;
			foreach (var p in typeof(User).GetProperties().Where(p => p.CanWrite))
			{
				p.SetValue(user, p.GetValue(fresh));
			}
		}

		sealed class DateConverter : JsonConverter<DateTime>
		{
			public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions o)
			{
				return DateTime.Parse(reader.GetString(), CultureInfo.InvariantCulture);
			}

			public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions o)
			{
				writer.WriteStringValue(value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
			}
		}
	}
}
