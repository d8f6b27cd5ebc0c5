// The stand-in server's answers for decks, card training and selling, gachas, presents, shops and the lab (battle road).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public sealed partial class Server
	{
		const int PresentPage = 10;

		void RegisterCards()
		{
			State s = State;
			Route("/User/ChangeDeckId", call =>
			{
				if (!call.User.decks.ContainsKey(call.Int("deck_id")))
				{
					return Error(999);
				}
				call.User.deck_id = call.Int("deck_id");
				return D("deck_id", call.User.deck_id);
			});
			Route("/User/UserDeckSet", call =>
			{
				User u = call.User;
				int[][] rows;
				try
				{
					rows = System.Text.Json.JsonSerializer.Deserialize<int[][]>(call.Get("deck"));
				}
				catch (System.Text.Json.JsonException)
				{
					return Error(999);
				}
				var supports = rows?.SelectMany(r => r.Skip(1)).Where(id => id != 0).ToList();
				var charas = Characters(u);
				if (rows == null || rows.Length != 3 || rows.Any(r => r.Length != 4) || !u.decks.ContainsKey(call.Int("deck_id"))
					|| supports.Distinct().Count() != supports.Count || supports.Any(id => !u.cards.Any(c => c.user_card_id == id))
					|| rows.Any(r => r[0] != 0 && !charas.Contains(r[0])))
				{
					return Error(999);
				}
				u.decks[call.Int("deck_id")] = rows;
				return null;
			});
			Route("/User/ChangeProtect", call =>
			{
				Card c = call.User.cards.Find(x => x.user_card_id == call.Int("user_card_id"));
				if (c == null)
				{
					return Error(999);
				}
				c.protect = call.Int("protect") != 0;
				return null;
			});
			Route("/User/ChangeProfileComment", call =>
			{
				if (s.Master.Find("profile_comment", r => r.I("profile_comment_id") == call.Int("profile_comment_id")) == null)
				{
					return Error(999);
				}
				call.User.profile_comment_id = call.Int("profile_comment_id");
				return null;
			});
			Route("/User/UserCardComposite", call => Composite(call.User, call.Int("base_user_card_id"), call.Ints("material_user_card_ids")));
			Route("/User/UserCardEvolution", call => Evolve(call.User, call.Int("base_user_card_id")));
			Route("/User/UserCardSell", call =>
			{
				User u = call.User;
				var cards = call.Ints("user_card_ids").Select(id => u.cards.Find(c => c.user_card_id == id)).ToList();
				if (cards.Count == 0 || cards.Any(c => c == null || c.protect || InDeck(u, c.user_card_id)))
				{
					return Error(999);
				}
				foreach (Card c in cards)
				{
					Row rarity = s.Master.Find("card_rarity", r => r.I("rarity_id") == s.Rarity(c) && r.I("card_mode") == s.Mode(c)) ?? new Row();
					s.Give(u, 2, 2, rarity.I("base_sell_currency_num") + rarity.I("add_sell_currency_num") * (c.user_card_level - 1), "売却");
					u.cards.Remove(c);
				}
				return null;
			});

			Route("/Gacha/GachaList", call =>
			{
				User u = call.User;
				var stands = s.Gachas.Where(g => !g.tutorial).GroupBy(g => g.gachaStandId).ToList();
				int select = stands.Any(g => g.Key == call.Int("gacha_stand_id")) ? call.Int("gacha_stand_id") : stands.Select(g => g.Key).FirstOrDefault();
				return D("gacha_stands", stands.Select(g => new
				{
					gachaStandId = g.Key,
					g.First().gachaStandName,
					gachaStandDescription = g.First().gachaStandDescription ?? "",
					bannerImage = g.First().bannerImage ?? "",
					isSelect = g.Key == select,
					gachas = g.Select(x => new
					{
						x.gachaId, x.gachaStandId, stock = Stock(u, x), gachaRoundMin = x.count, gachaRoundMax = x.count, x.paymentType, x.paymentValue, x.paymentAmount,
						buyButtonMessage = x.buyButtonMessage ?? "", gachaRound = x.count, gachaChallengeStatus = ChallengeStatus(u, x), gachaChallengeEnd = "",
						challenge = u.gacha_pending.TryGetValue(x.gachaId, out List<int> p) ? p.Select(id => GachaCard(s.CardRow(id))) : Enumerable.Empty<object>(),
					}),
				}));
			});
			Route("/Gacha/GachaRecommend", call =>
			{
				var gachas = s.Gachas.Where(g => g.gachaStandId == call.Int("gacha_stand_id") && !g.tutorial).ToList();
				if (gachas.Count == 0)
				{
					return Error(999);
				}
				var pool = gachas.SelectMany(g => g.rates.Keys).Distinct().SelectMany(r => Pool(r)).Distinct().ToList();
				int top = pool.Count == 0 ? 0 : pool.Max(r => r.I("rarity_id"));
				var rates = gachas[0].rates.Where(r => Pool(r.Key).Any()).ToList();
				int total = Math.Max(1, rates.Sum(r => r.Value));
				return D("pickupCards", pool.Where(r => r.I("rarity_id") == top).Select(GachaCard), "recommendCards", pool.Where(r => r.I("rarity_id") != top).Select(GachaCard),
					"persList", rates.Select(r => new { rarity_id = r.Key, pers = r.Value * 100 / total }));
			});
			Route("/Gacha/GachaBuy", call => Draw(call, false));
			Route("/Gacha/GachaChallenge", call => Draw(call, true));
			Route("/Gacha/GachaChallengeBuy", call =>
			{
				User u = call.User;
				if (!u.gacha_pending.TryGetValue(call.Int("gacha_id"), out List<int> pending))
				{
					return Error(999);
				}
				u.gacha_pending.Remove(call.Int("gacha_id"));
				u.gacha_drawn[call.Int("gacha_id")] = (u.gacha_drawn.TryGetValue(call.Int("gacha_id"), out int n) ? n : 0) + 1;
				var cards = pending.Select(id => s.CardRow(id)).Where(r => r != null).ToList();
				cards.ForEach(r => GiveCard(u, r.L("card_id"), "ガチャ"));
				return D("gacha_cards", cards.Select(GachaCard));
			});

			Route("/Present/PresentList", call =>
			{
				var list = Presents(call.User).OrderByDescending(p => p.user_present_id).ToList();
				int pages = Math.Max(1, (list.Count + PresentPage - 1) / PresentPage);
				int page = Math.Min(pages, Math.Max(1, call.Int("page", 1)));
				return D("present_box_info", new[] { list.Count, page, pages }, "present_info", list.Skip((page - 1) * PresentPage).Take(PresentPage));
			});
			Route("/Present/PresentReceive", call => Receive(call.User, Presents(call.User).Where(p => p.user_present_id == call.Int("user_present_id")).ToList()));
			Route("/Present/PresentReceiveAll", call => Receive(call.User, Presents(call.User).OrderByDescending(p => p.user_present_id)
				.Skip((Math.Max(1, call.Int("page", 1)) - 1) * PresentPage).Take(PresentPage).ToList()));
			Route("/Present/PresentReceiveOtherCard", call => Receive(call.User, Presents(call.User).Where(p => p.present_type != 1).ToList()));

			Route("/Shop/ShopItemList", call => ShopItems(call.User, call.Int("shop_id")));
			Route("/Shop/ShopItemBuy", call =>
			{
				User u = call.User;
				Row item = s.Master.Find("shop_item", r => r.I("shop_item_id") == call.Int("shop_item_id") && State.Now(r.D("shop_item_begin"), r.D("shop_item_end")));
				int num = Math.Max(1, call.Int("num", 1));
				if (item == null || (item.I("stock") > 0 && Bought(u, item) + num > item.I("stock")))
				{
					return Error(999);
				}
				int cost = item.I("payment_amount") * num, pay = item.I("payment_value");
				if (u.Cur(pay) < cost)
				{
					return Error(pay == 1 ? 431 : pay == 3 ? 433 : 999);
				}
				u.AddCur(pay, -cost);
				u.shop_bought[item.I("shop_item_id")] = Bought(u, item) + num;
				s.Give(u, item.I("reward_type"), item.L("reward_value"), item.I("reward_num") * num, "ショップ交換");
				return ShopItems(u, item.I("shop_id"));
			});
			Route("/Shop/ShopExtraStorage", call =>
			{
				User u = call.User;
				if (u.extra_card_num >= 150)
				{
					return Error(404);
				}
				if (!Pay(u, s.Prices.extra_storage))
				{
					return Error(431);
				}
				u.extra_card_num += 5;
				return null;
			});
			Route("/Shop/ShopExtraFriend", call =>
			{
				if (!Pay(call.User, s.Prices.extra_friend))
				{
					return Error(431);
				}
				call.User.extra_friend_num++;
				return null;
			});
			Route("/Shop/ShopRecovery", call =>
			{
				User u = call.User;
				bool sp = call.Int("recovery_type") == 1;
				if (sp ? s.Sp(u, out _) >= s.MaxSp(u) : s.Bp(u, out _) >= s.MaxBp(u))
				{
					return Error(403);
				}
				if (!Pay(u, sp ? s.Prices.recover_sp : s.Prices.recover_bp))
				{
					return Error(431);
				}
				if (sp)
				{
					u.stamina_point = s.MaxSp(u);
				}
				else
				{
					u.battle_point = s.MaxBp(u);
				}
				return null;
			});

			Route("/BattleRoad/Character", call => D("progress_list", s.Master["character_type"].Select(r => r.I("character_type")).Select(c => new
			{
				character_type = c, hp_clear = Cleared(call.User, c, 2), atk_clear = Cleared(call.User, c, 3), def_clear = Cleared(call.User, c, 4),
				fighter_rank = s.RoadRank(call.User, c), max_rank = s.Maps(c).Count, is_lock = !Characters(call.User).Contains(c),
			})));
			Route("/BattleRoad/Map", call => D("map_list", State.Maps(call.Int("character_type")).Select(m => MapInfo(call.User, m))));
			Route("/BattleRoad/MapDepend", call =>
			{
				User u = call.User;
				int map = call.Int("map_id");
				if (!s.Maps(map / 100).Contains(map) || u.road_maps.Contains(map) || !MapOpenable(u, map))
				{
					return Error(999);
				}
				var depend = Depend(map);
				if (depend.Any(d => u.Cur(d.Key) < d.Value))
				{
					return Error(999);
				}
				depend.ToList().ForEach(d => u.AddCur(d.Key, -d.Value));
				u.road_maps.Add(map);
				return null;
			});
			Route("/BattleRoad/Grid", call =>
			{
				Row m = s.MapRow(call.Int("map_id"));
				return m == null ? Error(999) : D("grid_list", Grids(call.User, call.Int("map_id")), "complete_reward_type", m.I("reward_type"),
					"complete_reward_id", m.L("reward_id"), "complete_reward_num", m.I("reward_num"));
			});
			// The client names a grid by its number on the map (grid_no), in grid_id and in open_id_list.
			Route("/BattleRoad/GridUnlock", call =>
			{
				User u = call.User;
				int map = call.Int("map_id");
				Row grid = s.GridRows(map).Find(g => g.I("grid_no") == call.Int("grid_id"));
				if (!MapUnlocked(u, map) || grid == null || Open(u, map, grid.I("grid_no")) || (grid.I("before_grid_no") > 0 && !Open(u, map, grid.I("before_grid_no"))))
				{
					return Error(999);
				}
				if (u.Cur(grid.I("currency_id")) < grid.I("currency_num"))
				{
					return Error(999);
				}
				u.AddCur(grid.I("currency_id"), -grid.I("currency_num"));
				return D("grid_list", Grids(u, map), "is_complete", OpenGrid(u, map, grid));
			});
			// All closed grids for their costs, or for the gems the client shows: as many as the map's number.
			Route("/BattleRoad/MapAllOpen", call =>
			{
				User u = call.User;
				int map = call.Int("map_id");
				bool gem = call.Int("map_open_by_gem") != 0;
				var closed = s.GridRows(map).Where(g => !Open(u, map, g.I("grid_no"))).ToList();
				var cost = gem ? new Dictionary<int, int> { { 1, map % 10 } }
					: closed.GroupBy(g => g.I("currency_id")).ToDictionary(c => c.Key, c => c.Sum(g => g.I("currency_num")));
				if (!MapUnlocked(u, map) || closed.Count == 0)
				{
					return Error(999);
				}
				if (cost.Any(c => u.Cur(c.Key) < c.Value))
				{
					return Error(gem ? 431 : 999);
				}
				cost.ToList().ForEach(c => u.AddCur(c.Key, -c.Value));
				bool complete = false;
				closed.ForEach(g => complete = OpenGrid(u, map, g));
				return D("open_id_list", closed.Select(g => g.I("grid_no")), "is_complete", complete);
			});
			Route("/BattleRoad/CompleteBonusList", call => D("map_list", s.Master["character_type"].SelectMany(r => s.Maps(r.I("character_type"))).Select(m => new
			{
				map_id = m, character_type = m / 100, road_type = m / 10 % 10, map_no = m % 10, reward_type = s.MapRow(m).I("reward_type"),
				reward_id = s.MapRow(m).L("reward_id"), reward_num = s.MapRow(m).I("reward_num"),
				depend_item_list = Depend(m).Select(d => new { currency_id = d.Key, amount = d.Value }), is_complete = s.Complete(call.User, m),
			})));
			Route("/BattleRoad/Bonus", call => D("chara_bonus_list", RoadBonuses(call.Int("user_id") > 0 ? s.ById(call.Int("user_id")) ?? call.User : call.User)));
		}

		public IEnumerable<Present> Presents(User u)
		{
			return u.presents.Where(p => State.Now(p.show_begin, p.show_end));
		}

		// Presents received into the cards and currencies; result_code bit 1: a card did not fit, bit 2: a currency.
		object Receive(User u, List<Present> list)
		{
			int failed = 0, code = 0;
			foreach (Present p in list)
			{
				if (p.present_type == 1 ? u.cards.Count + p.target_value > u.CardLimit : u.Cur((int)p.target_id) + p.target_value > State.CurrencyMax((int)p.target_id))
				{
					failed++;
					code |= p.present_type == 1 ? 1 : 2;
					continue;
				}
				if (p.present_type == 1)
				{
					for (int i = 0; i < p.target_value; i++)
					{
						State.NewCard(u, p.target_id);
					}
				}
				else
				{
					u.AddCur((int)p.target_id, p.target_value);
				}
				u.presents.Remove(p);
			}
			return list.Count == 0 ? Error(999) : D("all_count", list.Count, "success_count", list.Count - failed, "failure_count", failed, "result_code", code);
		}

		public static bool InDeck(User u, int user_card_id)
		{
			return u.decks.Values.Any(d => d.Any(r => r.Skip(1).Contains(user_card_id)));
		}

		// The character types a player may set in a deck: those of the cards the player has.
		public HashSet<int> Characters(User u)
		{
			return new HashSet<int>(u.cards.Select(c => State.CharaType(c.card_id)).Where(t => t != 0));
		}

		bool Pay(User u, int gems)
		{
			if (u.Cur(1) < gems)
			{
				return false;
			}
			u.AddCur(1, -gems);
			return true;
		}

		// Training as the client's training screen counts it (composite_exp, x1.5 same type, rank from the same card or a mode 3 card).
		object Composite(User u, int baseId, List<int> materials)
		{
			State s = State;
			Card b = u.cards.Find(c => c.user_card_id == baseId);
			var mats = materials.Select(id => u.cards.Find(c => c.user_card_id == id)).ToList();
			if (b == null || mats.Count == 0 || mats.Any(m => m == null || m == b || m.protect || InDeck(u, m.user_card_id)) || mats.Distinct().Count() != mats.Count)
			{
				return Error(999);
			}
			int cost = 0, exp = 0, rank = 0;
			foreach (Card m in mats)
			{
				Row ml = s.CardLevelRow(m, m.user_card_level);
				cost += s.CardLevelRow(b, b.user_card_level).I("base_composite_currency_num") + ml.I("material_composite_currency_num");
				exp += (int)(ml.I("composite_exp") * (m.user_card_type == b.user_card_type ? 1.5 : 1));
				rank += m.card_id == b.card_id ? m.rank : s.Mode(m) == 3 ? 1 : 0;
			}
			if (u.Cur(2) < cost)
			{
				return Error(999);
			}
			u.AddCur(2, -cost);
			mats.ForEach(m => u.cards.Remove(m));
			b.rank = Math.Min(State.RankMax, b.rank + rank);
			b.user_card_exp += exp;
			s.Relevel(b);
			Row top = s.CardLevelRow(b, b.user_card_level_max);
			if (top.Count > 0)
			{
				b.user_card_exp = Math.Min(b.user_card_exp, top.I("require_exp"));
			}
			return null;
		}

		// Awakening: a card at top rank and level becomes the next of its line (card_id + 1), paying table evolution_material.
		object Evolve(User u, int baseId)
		{
			State s = State;
			Card b = u.cards.Find(c => c.user_card_id == baseId);
			Row next = b == null ? null : s.CardRow(b.card_id + 1);
			if (b == null || next == null || b.rank < State.RankMax || b.user_card_level < b.user_card_level_max)
			{
				return Error(999);
			}
			var need = s.Master["evolution_material"].Where(r => r.I("rarity_id") == s.Rarity(b) && r.I("user_card_type") == b.user_card_type).ToList();
			if (need.Any(r => u.Cur(r.I("currency_id")) < r.I("currency_num")))
			{
				return Error(999);
			}
			need.ForEach(r => u.AddCur(r.I("currency_id"), -r.I("currency_num")));
			b.card_id = next.L("card_id");
			b.user_card_type = next.I("card_type");
			b.rank = 1;
			b.user_card_exp = 0;
			s.Relevel(b);
			return null;
		}

		List<Row> Pool(int rarity)
		{
			return State.Master["card_info"].Where(r => r.I("card_mode") == 1 && r.I("rarity_id") == rarity).ToList();
		}

		static object GachaCard(Row r)
		{
			return r == null ? null : new { cardId = r.L("card_id"), cardType = r.I("card_type"), cardLevel = 1, cardRank = 1 };
		}

		// What is left to draw: the client offers a gacha only while this is above 0, so an unlimited one never runs out.
		int Stock(User u, GachaDef g)
		{
			return g.stock < 0 ? int.MaxValue : Math.Max(0, g.stock - (u.gacha_drawn.TryGetValue(g.gachaId, out int n) ? n : 0));
		}

		static int ChallengeStatus(User u, GachaDef g)
		{
			return g.paymentType != 4 ? 0 : u.gacha_pending.ContainsKey(g.gachaId) ? 1 : u.gacha_drawn.ContainsKey(g.gachaId) ? 2 : 0;
		}

		void GiveCard(User u, long card_id, string desc)
		{
			if (u.cards.Count < u.CardLimit)
			{
				State.NewCard(u, card_id);
			}
			else
			{
				State.PresentTo(u, 1, card_id, 1, desc);
			}
		}

		// A draw of the gacha's round (count cards, the client sends it as gacha_round) takes the price and gives the cards (a challenge gacha keeps them to buy by GachaChallengeBuy).
		object Draw(Call call, bool challenge)
		{
			State s = State;
			User u = call.User;
			GachaDef g = s.Gachas.Find(x => x.gachaId == call.Int("gacha_id") && x.gachaStandId == call.Int("gacha_stand_id"))
				?? s.Gachas.Find(x => x.gachaId == call.Int("gacha_id"));
			if (g == null || (g.tutorial && u.game_step >= 99) || Stock(u, g) == 0 || (challenge != (g.paymentType == 4)) || u.gacha_pending.ContainsKey(g.gachaId)
				|| call.Int("gacha_round") != g.count)
			{
				return Error(999);
			}
			int pay = g.paymentType == 3 ? 3 : (int)g.paymentValue;
			if (g.paymentAmount > 0 && u.Cur(pay) < g.paymentAmount)
			{
				return Error(pay == 1 ? 431 : pay == 3 ? 433 : 999);
			}
			if (!challenge && u.cards.Count + g.count > u.CardLimit)
			{
				return Error(503);
			}
			var rates = g.rates.Where(r => r.Value > 0 && Pool(r.Key).Count > 0).ToList();
			if (rates.Count == 0)
			{
				return Error(999);
			}
			u.AddCur(pay, -g.paymentAmount);
			var drawn = new List<Row>();
			for (int i = 0; i < g.count; i++)
			{
				int roll = s.Next(rates.Sum(r => r.Value));
				var rate = rates.First(r => (roll -= r.Value) < 0);
				var pool = Pool(rate.Key);
				drawn.Add(pool[s.Next(pool.Count)]);
			}
			if (challenge)
			{
				u.gacha_pending[g.gachaId] = drawn.Select(r => (int)r.L("card_id")).ToList();
				return D("gacha_cards", drawn.Select(GachaCard));
			}
			u.gacha_drawn[g.gachaId] = (u.gacha_drawn.TryGetValue(g.gachaId, out int n) ? n : 0) + 1;
			var cards = drawn.Select(r => s.NewCard(u, r.L("card_id"))).ToList();
			return D("gacha_cards", drawn.Select(GachaCard), "gacha_result", cards);
		}

		int Bought(User u, Row item)
		{
			return u.shop_bought.TryGetValue(item.I("shop_item_id"), out int n) ? n : 0;
		}

		object ShopItems(User u, int shop)
		{
			return D("shopId", shop, "shopItems", State.Master["shop_item"].Where(r => r.I("shop_id") == shop && State.Now(r.D("shop_item_begin"), r.D("shop_item_end")))
				.OrderBy(r => r.I("display_order")).Select(r => new
				{
					shopItemId = r.I("shop_item_id"),
					stock = r.I("stock") > 0 ? r.I("stock") - Bought(u, r) : -999,
					maxStock = r.I("stock") > 0 ? r.I("stock") : -999,
					paymentValue = r.L("payment_value"),
					paymentAmount = r.I("payment_amount"),
					reward = new Reward { rewardType = r.I("reward_type"), rewardValue = r.L("reward_value"), rewardNum = r.I("reward_num") },
				}));
		}

		// What opening a map takes (table battle_road_map): an item counted by the client among its type 4 currencies.
		Dictionary<int, int> Depend(int map)
		{
			Row m = State.MapRow(map);
			return m == null || m.I("depend_currency_id") == 0 ? new Dictionary<int, int>() : new Dictionary<int, int> { { m.I("depend_currency_id"), m.I("depend_amount") } };
		}

		static bool Open(User u, int map, int grid_no)
		{
			return u.road_grids.Contains(map * 100L + grid_no);
		}

		bool MapUnlocked(User u, int map)
		{
			return Characters(u).Contains(map / 100) && (map % 100 == 11 || u.road_maps.Contains(map));
		}

		bool MapOpenable(User u, int map)
		{
			return Characters(u).Contains(map / 100) && (map % 10 == 1 ? State.Complete(u, map / 100 * 100 + 11) : State.Complete(u, map - 1));
		}

		int Cleared(User u, int chara, int road)
		{
			return State.Maps(chara).Count(m => m / 10 % 10 == road && State.Complete(u, m));
		}

		object MapInfo(User u, int m)
		{
			Row map = State.MapRow(m);
			return new
			{
				map_id = m, map_title = map.S("map_title"), road_type = m / 10 % 10, map_no = m % 10,
				open_count = State.GridRows(m).Count(g => Open(u, m, g.I("grid_no"))), max_count = State.GridRows(m).Count,
				is_lock = !MapUnlocked(u, m), depend_item = Depend(m).Select(d => new { currency_id = d.Key, amount = d.Value }),
				reward_type = map.I("reward_type"), reward_id = map.L("reward_id"), reward_num = map.I("reward_num"),
			};
		}

		// A grid's reward of type 3 raises a status of the map's character: reward_id is character * 100 + the status (1 HP, 2 ATK, 3 DEF, 4 CRI, 8 arts).
		static long GridReward(int map, Row g)
		{
			return g.I("reward_type") == 3 ? map / 100 * 100L + g.I("reward_id") : g.L("reward_id");
		}

		IEnumerable<object> Grids(User u, int map)
		{
			return State.GridRows(map).Select(g => new
			{
				grid_id = map * 100L + g.I("grid_no"), grid_no = g.I("grid_no"), before_grid_no = g.I("before_grid_no"), is_open = Open(u, map, g.I("grid_no")),
				pos_x = g.I("pos_x"), pos_y = g.I("pos_y"), currency_id = g.I("currency_id"), currency_num = g.I("currency_num"),
				reward_type = g.I("reward_type"), reward_id = GridReward(map, g), reward_num = g.I("reward_num"), is_great = g.I("is_great") != 0,
			});
		}

		// Opens a grid, giving its card or currency reward (completing the map, the map's reward to the presents); tells whether the map is complete.
		bool OpenGrid(User u, int map, Row grid)
		{
			u.road_grids.Add(map * 100L + grid.I("grid_no"));
			if (grid.I("reward_type") != 3)
			{
				State.Give(u, grid.I("reward_type"), grid.L("reward_id"), grid.I("reward_num"), "ラボ報酬");
			}
			bool complete = State.Complete(u, map);
			if (complete)
			{
				Row m = State.MapRow(map);
				State.Give(u, m.I("reward_type"), m.L("reward_id"), m.I("reward_num"), "ラボ完成報酬", true);
			}
			return complete;
		}

		// The status rewards of a character's open grids (type 3); the combo skills' levels grow with the fighter rank.
		public List<RoadBonus> RoadBonuses(User u)
		{
			return Characters(u).OrderBy(c => c).Select(c =>
			{
				int Sum(int status) => u.road_grids.Where(g => g / 10000 == c).Select(g => State.GridRows((int)(g / 100)).Find(r => r.I("grid_no") == g % 100))
					.Where(r => r != null && r.I("reward_type") == 3 && r.I("reward_id") == status).Sum(r => r.I("reward_num"));
				int rank = State.RoadRank(u, c);
				return new RoadBonus
				{
					character_type = c, HpBonus = Sum(1), AtkBonus = Sum(2), DefBonus = Sum(3), CriBonus = Sum(4), ArtsAdd = Sum(8),
					CsLevel1 = 1 + rank / 3, CsLevel2 = 1 + rank / 4, CsLevel3 = 1 + rank / 5,
				};
			}).ToList();
		}
	}

	public sealed class RoadBonus
	{
		public int character_type { get; set; }
		public int HpBonus { get; set; }
		public int AtkBonus { get; set; }
		public int DefBonus { get; set; }
		public int CriBonus { get; set; }
		public int CsLevel1 { get; set; }
		public int CsLevel2 { get; set; }
		public int CsLevel3 { get; set; }
		public int ArtsAdd { get; set; }
		public bool is_new { get; set; }
	}
}
