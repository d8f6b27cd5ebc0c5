// The stand-in server's answers for the start (status, banners, notices, account, user data, tutorial, login bonus), migration, codes, payments, push and debug.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	public sealed partial class Server
	{
		static Dictionary<string, object> D(params object[] kv)
		{
			var d = new Dictionary<string, object>();
			for (int i = 0; i + 1 < kv.Length; i += 2)
			{
				d[(string)kv[i]] = kv[i + 1];
			}
			return d;
		}

		void Register()
		{
			RegisterStart();
			RegisterCards();
			RegisterQuests();
			RegisterVersus();
		}

		void RegisterStart()
		{
			State s = State;
			Route("/Info/GameStatus", call =>
			{
				User u = s.ByLogin(call.Get("login_id"));
				return D("gameRetire", s.GameRetire, "gameRetireMessage", s.GameRetireMessage, "gameRetireRedirectMessage", s.GameRetireRedirectMessage,
					"gameRetireRedirectUrl", s.GameRetireRedirectUrl, "gameRetireUserId", s.GameRetire && u != null ? u.user_id : 0,
					"showTitleUpdateScheduleButton", s.ShowUpdateSchedule);
			}, true);
			Route("/Info/GlobalBanner", call => D("banner_info", Banners(call.Int("banner_type"))), true);
			Route("/Info/Banner", call => D("banner_info", Banners(1).Concat(Banners(2))), true);
			Route("/Info/Maintenance", call => D("maintenance_flag", Maintenance != 0 ? s.MaintenanceFlag : 0, "maintenance_message", s.MaintenanceMessage, "banner_info", Banners(4)), true);
			Route("/Info/Announce", call => D("announce_info", s.Announces.Where(a => a.announce_begin <= DateTime.Now && DateTime.Now < a.announce_end)
				.OrderByDescending(a => a.announce_begin).Skip(call.Int("offset")).Take(call.Int("limit", 10))), true);
			Route("/Info/DisableList", call => D("disable_list", s.DisableList), true);
			Route("/Info/Campaign", call => D("campaigns", s.Campaigns.Where(c => State.Now(c.campaign_begin, c.campaign_end))), true);
			Route("/Info/StrongCampaign", call => D("list", s.StrongCampaigns.Where(c => State.Now(c.begin, c.end))), true);
			Route("/Info/IosInReview", call => D("inReview", s.IosInReview), true);
			Route("/Info/Poster", call => D("list", s.Posters.Where(p => p.poster_type == call.Int("poster_type") && State.Now(p.begin, p.end))), true);
			Route("/Logging", call =>
			{
				s.Logs.Add(call.User.user_id + " " + call.Get("type") + " " + call.Get("log"));
				return null;
			});
			// The asset bundle version table: the bundles made from the Archive folder (Bundles.cs).
			Route("/AssetBundle/AssetBundleVersionTable.txt", call => D("resourceVersion", s.ResourceVersion, "table", VersionTable()), true);

			Route("/User/UserCreate", call =>
			{
				User u = s.Create(call.Get("login_id"), call.Get("user_name"), call.Int("zip_id", 1));
				return D("login_id", u.login_id);
			}, true);
			Route("/User/UserLogin", call =>
			{
				User u = s.ByLogin(call.Get("login_id"));
				if (u == null)
				{
					return Error(302);
				}
				if (u.account_level >= 4)
				{
					return Error(206);
				}
				if (DateTime.Now < u.frozen_until)
				{
					return Error(205);
				}
				u.session = call.SetSession = Guid.NewGuid().ToString("N");
				return D("user_id", u.user_id);
			}, true);
			Route("/User/UserStep", call =>
			{
				call.User.game_step = Math.Max(call.User.game_step, call.Int("step"));
				return null;
			});
			Route("/User/TutorialStep", call => D("gameStep", call.User.game_step));
			Route("/User/UserModify", call =>
			{
				string name = call.Get("user_name").Trim();
				if (name.Length == 0)
				{
					return Error(999);
				}
				call.User.user_name = name;
				call.User.zip_id = call.Int("zip_id", call.User.zip_id);
				return null;
			});
			Route("/User/UserWarningCheck", call =>
			{
				if (call.User.account_level == 3)
				{
					call.User.account_level = 1;
				}
				return null;
			});
			Route("/User/GetUserData", call => UserData(call.User, call.Ints("types"), call.Int("friend_list_status", 1)));
			Route("/User/GetUserTutorialHistory", call => D("tutorialHistory", call.User.tutorial_history));
			Route("/User/SetUserTutorialHistory", call =>
			{
				call.User.tutorial_history = call.Ints("tutorial_history").Distinct().ToList();
				return D("tutorialHistory", call.User.tutorial_history);
			});
			Route("/User/UserNotifyList", call => D("userNotifies", Notices(call.User)));
			Route("/User/UserNotifyNotified", call =>
			{
				if (!call.User.notified.Contains(call.Int("user_notify_id")))
				{
					call.User.notified.Add(call.Int("user_notify_id"));
				}
				return D("userNotifies", Notices(call.User));
			});

			Route("/Reward/RewardLogin", call => LoginBonus(call.User));

			Route("/Migration/MigrationPublish", call =>
			{
				const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
				User u = call.User;
				u.migration_code = new string(Enumerable.Range(0, 10).Select(i => letters[s.Next(letters.Length)]).ToArray());
				u.migration_expire = DateTime.Now.AddDays(7);
				return D("migration_code", u.migration_code, "expired_at", u.migration_expire);
			});
			Route("/Migration/MigrationExecute", call =>
			{
				string code = call.Get("migration_code").Trim().ToUpperInvariant();
				User u = s.Users.Find(x => !string.IsNullOrEmpty(x.migration_code) && x.migration_code == code && DateTime.Now < x.migration_expire);
				if (u == null)
				{
					return Error(302);
				}
				s.MovedLogins.Add(u.login_id);
				u.login_id = Guid.NewGuid().ToString("N");
				u.migration_code = null;
				u.session = null;
				return D("login_id", u.login_id);
			}, true);
			Route("/Migration/MigrationExecuted", call => D("isExecuted", s.MovedLogins.Contains(call.Get("login_id"))), true);

			Route("/Code/InviteInput", call =>
			{
				User u = call.User;
				User inviter = s.ById(call.Int("code"));
				if (inviter == null || inviter == u)
				{
					return Error(302);
				}
				if (u.codes_used.Contains("invite"))
				{
					return Error(999);
				}
				u.codes_used.Add("invite");
				foreach (Reward r in s.InviteRewards)
				{
					s.Give(u, r.rewardType, r.rewardValue, r.rewardNum, "招待コード入力報酬", true);
					s.Give(inviter, r.rewardType, r.rewardValue, r.rewardNum, "招待報酬", true);
				}
				return D("reward_info", s.InviteRewards.Select(r => new { reward_type = r.rewardType, reward_value = r.rewardValue, reward_num = r.rewardNum }));
			});
			Route("/Code/EventCodeInput", call =>
			{
				User u = call.User;
				string code = call.Get("code").Trim();
				if (!s.Codes.TryGetValue(code, out List<Reward> rewards))
				{
					return Error(421);
				}
				if (u.codes_used.Contains(code))
				{
					return Error(999);
				}
				u.codes_used.Add(code);
				rewards.ForEach(r => s.Give(u, r.rewardType, r.rewardValue, r.rewardNum, "シリアルコード報酬", true));
				return D("reward_info", rewards.Select(r => new { reward_type = r.rewardType, reward_value = r.rewardValue, reward_num = r.rewardNum }));
			});

			Route("/Payment/PaymentAndroidList", call => D("payment_list", s.Products));
			Route("/Payment/PaymentAndroidHistory", call => D("count", call.User.payments.Count, "sum", call.User.payments.Sum(p => p.price),
				"payment_list", call.User.payments.Select(p => new { prudouct_id = p.product_id, p.price, curency_num = p.gems, p.datetime })));
			Route("/Payment/PaymentAndroidBuy", call => Buy(call.User, call.Get("receipt"), call.Get("signature")));

			Route("/Weldaren/WeldarenLogin", call =>
			{
				if (!call.User.devices.Contains(call.Get("device_id")))
				{
					call.User.devices.Add(call.Get("device_id"));
				}
				return null;
			});
			Route("/Weldaren/PushRegister", call =>
			{
				call.User.devices.Remove(call.Get("device_id"));
				call.User.devices.Add(call.Get("device_id"));
				return null;
			});
			Route("/Weldaren/PushRemove", call =>
			{
				call.User.devices.Remove(call.Get("device_id"));
				return null;
			});
			Route("/Weldaren/PushSetting", call => D("push", call.User.push));
			Route("/Weldaren/PushSettingModify", call =>
			{
				call.User.push = call.Int("push");
				return null;
			});
			Route("/Weldaren/PushSend", call => call.User.devices.Contains(call.Get("device_id")) ? null : Error(999));
			// the trophies the player holds, for the platform id he checks them with
			Route("/Weldaren/IxmerixCheck", call => call.Get("id").Length == 0 ? Error(999) : D("achievement_ids", call.User.achievements));
			Route("/Weldaren/IxmerixAchieve", call =>
			{
				int id = call.Int("achievement_id");
				if (call.User.achievements.Contains(id))
				{
					return Error(999);
				}
				call.User.achievements.Add(id);
				// the trophy's reward, the one the platform lists for it (table weldaren_reward)
				foreach (Row r in s.Master["weldaren_reward"].Where(x => x.S("content_id") == call.Get("content_id") && x.I("achievement_id") == id))
				{
					s.Give(call.User, r.I("reward_type"), r.L("reward_value"), r.I("reward_num"), "トロフィー報酬");
				}
				return null;
			});

			Route("/Dev/UserLevel", call =>
			{
				User u = call.User;
				int level = Math.Max(1, call.Int("level", 1));
				u.user_level = 1;
				u.user_exp = 0;
				s.AddExp(u, s.Level(level).I("require_exp"));
				return null;
			});
			Route("/Dev/UserExp", call =>
			{
				s.AddExp(call.User, call.Int("exp"));
				return null;
			});
			Route("/Dev/Unlock", call =>
			{
				foreach (Row area in s.Master["quest_area"])
				{
					call.User.areas[area.I("quest_id") + "-" + area.I("area_number")] = 2;
				}
				return null;
			});
			Route("/Dev/Currency", call =>
			{
				// the development server's gems (1) are free ones: paid gems come only from a purchase
				int id = call.Int("currency_type");
				int value = call.Int("value");
				int set = Math.Max(0, call.Int("mode") == 2 ? value : (id == 1 ? call.User.bonus_gem : call.User.Held(id)) + value);
				if (id == 1)
				{
					call.User.bonus_gem = set;
				}
				else
				{
					call.User.currency[id] = set;
				}
				return null;
			});
			Route("/Dev/CardAdd", call =>
			{
				if (s.CardRow(call.Long("card_id")) == null)
				{
					return Error(999);
				}
				for (int i = 0; i < Math.Max(1, call.Int("card_num", 1)); i++)
				{
					Card c = s.NewCard(call.User, call.Long("card_id"), Math.Max(1, call.Int("card_level", 1)), Math.Max(1, call.Int("rank", 1)));
					c.is_copy = call.Int("clone") != 0;
				}
				return null;
			});
			Route("/Dev/Reset", call =>
			{
				s.Reset(call.User, call.User.user_name, call.User.zip_id);
				return null;
			});
		}

		// A banner (as an announcement) is up from its begin until its end, as the client reads it (one without an end is not shown).
		IEnumerable<Banner> Banners(int type)
		{
			return State.Banners.Where(b => b.banner_type == type && b.banner_begin <= DateTime.Now && DateTime.Now < b.banner_end).OrderBy(b => b.banner_order);
		}

		IEnumerable<object> Notices(User u)
		{
			return State.Notices.OrderBy(n => n.notifyOrder).Select(n => new
			{
				n.userNotifyId, n.notifyScene, n.notifyType, n.notifyDetail, n.notifyBegin, n.notifyEnd, n.notifyOrder, isNotified = u.notified.Contains(n.userNotifyId),
			});
		}

		Dictionary<string, object> UserData(User u, List<int> types, int friendList)
		{
			State s = State;
			var a = new Dictionary<string, object>();
			if (types.Contains(1) || types.Contains(2))
			{
				var info = D("user_id", u.user_id, "account_level", u.account_level, "tutorial_end", u.game_step >= 99);
				if (types.Contains(2))
				{
					int sp = s.Sp(u, out double sp_past);
					int bp = s.Bp(u, out double bp_past);
					Row next = s.Master.Find("user_level", r => r.I("user_level") == u.user_level + 1) ?? s.Level(u.user_level);
					foreach (var kv in D("user_name", u.user_name, "user_level", u.user_level, "user_exp", u.user_exp, "level_exp", s.Level(u.user_level).I("require_exp"),
						"next_exp", next.I("require_exp"), "stamina_point", sp, "max_stamina_point", s.MaxSp(u), "sp_past", sp_past, "battle_point", bp,
						"max_battle_point", s.MaxBp(u), "bp_past", bp_past, "deck_id", u.deck_id, "extra_friend_num", u.extra_friend_num,
						"extra_card_num", u.extra_card_num, "login_num", u.login_num, "zip_id", u.zip_id, "friend_num", s.FriendCount(u),
						"player_point", u.vs_totalscore, "profile_comment_id", u.profile_comment_id, "vs_highscore", u.vs_highscore,
						"vs_totalscore", u.vs_totalscore, "ranking_title_ids", u.ranking_title_ids, "personal_title_id", u.personal_title_id,
						"now_pv_rank", Rank(u, 1, 3, 4)))
					{
						info[kv.Key] = kv.Value;
					}
					a["rankingTitles"] = u.titles.Select(t => new { rankingTitleId = t });
				}
				a["user"] = info;
			}
			if (types.Contains(3))
			{
				a["cards"] = u.cards;
			}
			if (types.Contains(4))
			{
				a["decks"] = u.decks.OrderBy(d => d.Key).Select(d => new
				{
					deck_id = d.Key,
					slot = d.Value.SelectMany((row, r) => row.Select((id, c) => new { user_card_id = id, set_id = 1, row_pos = r + 1, col_pos = c })),
					deck_cost = 0,
				});
			}
			if (types.Contains(5))
			{
				a["currencies"] = s.Master["currency"].Select(r => r.I("currency_id")).Union(u.currency.Keys).Select(id => new { currency_id = id, currency_num = u.Held(id) });
				// beside the paid gems (currency 1) the free ones, which the client reads among the user's fields
				var user = a.TryGetValue("user", out object info) ? (Dictionary<string, object>)info : D();
				user["bonus_gem"] = u.bonus_gem;
				a["user"] = user;
			}
			if (types.Contains(6))
			{
				int status = friendList == 2 ? 3 : friendList == 3 ? 2 : 1;
				a["friends"] = u.friends.Where(f => f.Value == status && s.ById(f.Key) != null).Select(f => s.FriendInfo(u, s.ById(f.Key)));
			}
			if (types.Contains(7))
			{
				a["presentCount"] = Presents(u).Count();
			}
			if (types.Contains(8))
			{
				a["challenges"] = s.OpenChallenges(u).Select(c => s.Challenge(u, c));
			}
			if (types.Contains(9))
			{
				a["battleRoadBonuses"] = RoadBonuses(u);
			}
			return a;
		}

		// The daily login bonus: the day's reward of the login sheet (table login_sheet, sheets follow next_sheet_id).
		object LoginBonus(User u)
		{
			State s = State;
			bool today = u.login_bonus_date.Date == DateTime.Today;
			if (!today)
			{
				u.login_bonus_date = DateTime.Today;
				u.login_days++;
				u.login_num++;
			}
			int days = Math.Max(1, u.login_days);
			Row sheet = s.Master.Find("login_sheet", r => r.I("sheet_id") == 1);
			for (int week = 0; week < (days - 1) / 7 && sheet != null; week++)
			{
				Row cur = sheet;
				sheet = s.Master.Find("login_sheet", r => r.I("sheet_id") == cur.I("next_sheet_id")) ?? cur;
			}
			if (sheet == null)
			{
				return D("login_received", 1, "login_sheet", 0, "next_login_sheet", 0, "login_num", u.login_num, "campaign_list", new object[0]);
			}
			int day = (days - 1) % 7 + 1;
			string[] columns = { "mon", "tue", "wed", "thu", "fri", "sat", "sun" };
			Row reward = s.Master.Find("login_reward", r => r.L("login_reward_id") == sheet.L(columns[day - 1] + "_reward_id")) ?? new Row();
			// the login bonus campaigns running, given with the day's bonus
			var campaigns = today ? new List<LoginCampaign>() : s.LoginCampaigns.Where(c => State.Now(c.start_at, c.end_at)).ToList();
			if (!today)
			{
				s.Give(u, reward.I("reward_type"), reward.L("reward_value"), reward.I("reward_num"), "ログインボーナス");
			}
			foreach (LoginReward r in campaigns.SelectMany(c => c.reward_list))
			{
				s.Give(u, r.reward_type, r.reward_value, r.reward_num, "ログインボーナス");
			}
			return D("login_received", today ? 1 : 0, "login_sheet", sheet.I("sheet_id"), "next_login_sheet", sheet.I("next_sheet_id"), "login_num", day,
				"reward", new { reward_type = reward.I("reward_type"), reward_value = reward.L("reward_value"), reward_num = reward.I("reward_num") },
				"campaign_list", campaigns);
		}

		// A store receipt (base64 of the purchase's JSON, signed by the base64 of its SHA-256): 912 when it does not check, 911 when already used.
		object Buy(User u, string receipt, string signature)
		{
			string json;
			try
			{
				json = Encoding.UTF8.GetString(Convert.FromBase64String(receipt));
			}
			catch (FormatException)
			{
				return Error(912);
			}
			if (Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json))) != signature)
			{
				return Error(912);
			}
			string order, productId;
			try
			{
				using var doc = JsonDocument.Parse(json);
				order = doc.RootElement.GetProperty("orderId").GetString();
				productId = doc.RootElement.GetProperty("productId").GetString();
			}
			catch (Exception e) when (e is JsonException || e is KeyNotFoundException)
			{
				return Error(912);
			}
			Product p = State.Products.Find(x => x.product_id == productId);
			if (p == null)
			{
				return Error(912);
			}
			if (State.Users.Any(x => x.payments.Any(y => y.order == order)))
			{
				return Error(911);
			}
			u.currency[1] = u.Held(1) + p.gem_num + p.give_gem_num;
			u.payments.Add(new Payment { product_id = productId, order = order, price = p.price, gems = p.gem_num + p.give_gem_num, datetime = DateTime.Now });
			return D("add_currency_gem", p.gem_num + p.give_gem_num, "total_currency_gem", u.Held(1), "total_give_currency_gem", 0);
		}
	}
}
