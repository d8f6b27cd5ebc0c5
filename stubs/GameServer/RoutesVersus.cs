// The stand-in server's answers for the versus event, the rankings (points kept per day, week and versus event) and the friends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class Server
	{
		const int HistoryPage = 10;

		void RegisterVersus()
		{
			State s = State;
			Route("/Versus/Info", call => D("vsSeq", s.VsSeq, "vsBegin", s.VsBegin, "vsEnd", s.VsEnd, "datas", VsDatas().Select(VsDataInfo),
				"rankingPlayers", new[] { 4, 3, 1 }.Select(g => RankingPlayer(call.User, 1, 3, g))));
			Route("/Versus/Detail", call =>
			{
				VsData d = s.VsDatas.Find(x => x.id == call.Int("mst_vs_id"));
				return d == null ? Error(999) : D("charaId", d.charaId, "rounds", d.rounds, "words", d.words);
			});
			Route("/Versus/Start", call =>
			{
				User u = call.User;
				VsData d = VsDatas().FirstOrDefault(x => x.id == call.Int("mst_vs_id"));
				if (d == null || call.Int("vs_seq") != s.VsSeq || !u.decks.ContainsKey(call.Int("deck_id")))
				{
					return Error(621);
				}
				if (u.vs.status != 0 && call.Int("is_force_play") == 0)
				{
					return Error(999);
				}
				if (s.Bp(u, out _) < d.bp)
				{
					return Error(502);
				}
				u.battle_point -= d.bp;
				u.deck_id = call.Int("deck_id");
				// the first battle carries nothing over: an empty result
				u.vs = new VsPlay { status = 1, vsSeq = s.VsSeq, mstVsId = d.id, deck_id = u.deck_id, result = new JsonObject() };
				return null;
			});
			Route("/Versus/Status", call =>
			{
				VsPlay v = call.User.vs;
				VsData d = s.VsDatas.Find(x => x.id == v.mstVsId);
				return D("status", v.status, "vsSeq", v.vsSeq, "data", v.status == 0 || d == null ? null : VsDataInfo(d), "result", v.result, "round", v.round, "point", v.point,
					"coins", v.coins.Select(c => new { coinId = c.Key, getAmount = 0, totalAmount = c.Value }));
			});
			Route("/Versus/VersusList", call =>
			{
				User u = call.User;
				if (u.vs.status == 0)
				{
					return Error(999);
				}
				var others = s.Users.Where(x => x != u && x.cards.Count > 0 && x.decks.Count > 0).OrderBy(x => Math.Abs(x.user_level - u.user_level)).ThenBy(x => x.user_id).Take(3).ToList();
				u.vs.targets = others.Select(x => x.user_id).ToList();
				// the challengers: the latest players who beat this one in its defences
				u.vs.challengers = s.Users.SelectMany(x => x.vs_log).Where(l => l.adversary_user_id == u.user_id && l.win_user_id == l.user_id).Reverse()
					.Select(l => l.user_id).Distinct().Where(id => !u.vs.targets.Contains(id) && s.ById(id) is User c && c.decks.Count > 0).Take(3).ToList();
				return D("targets", others.Select((x, i) => Target(x, i + 1, false)), "challengers", u.vs.challengers.Select((id, i) => Target(s.ById(id), i + 1, true)));
			});
			Route("/Versus/VersusDuel", call =>
			{
				User u = call.User;
				int n = call.Int("target_number");
				bool challenger = call.Int("is_challenger") != 0;
				List<int> list = challenger ? u.vs.challengers : u.vs.targets;
				User t = u.vs.status == 0 || n < 1 || n > list.Count ? null : s.ById(list[n - 1]);
				if (t == null)
				{
					return Error(999);
				}
				u.vs.status = 3;
				u.vs.target = t.user_id;
				return D("target", Target(t, n, challenger), "result", u.vs.result);
			});
			Route("/Versus/VersusResolve", call =>
			{
				User u = call.User;
				VsPlay v = u.vs;
				VsData d = s.VsDatas.Find(x => x.id == v.mstVsId);
				User t = s.ById(v.target);
				if (v.status != 3 || d == null || t == null)
				{
					return Error(999);
				}
				bool win = call.Int("win") != 0;
				v.round++;
				int pp = win ? Pp(t) : 0;
				int bonus = win && v.round <= d.rounds.Count ? (int)(pp * d.rounds[v.round - 1] / 100) : 0;
				v.point += pp + bonus;
				if (win)
				{
					v.won++;
					u.vs_wins++;
					u.vs_streak++;
					if (d.coinId > 0)
					{
						v.coins[d.coinId] = (v.coins.TryGetValue(d.coinId, out int c) ? c : 0) + 1;
					}
				}
				else
				{
					u.vs_streak = 0;
				}
				u.vs_log.Add(new VsLog { user_id = u.user_id, adversary_user_id = t.user_id, win_user_id = win ? u.user_id : t.user_id, max_damage = call.Int("max_damage"), record = Json(call.Get("record")) });
				v.result = Json(call.Get("result"));
				bool end = !win || v.round >= d.round;
				v.status = 1;
				v.target = 0;
				return D("getPp", pp, "bonusPp", bonus, "totalPp", v.point, "end", end, "isHighscore", v.point > u.vs_highscore,
					"coins", v.coins.Select(c => new { coinId = c.Key, getAmount = win && c.Key == d.coinId ? 1 : 0, totalAmount = c.Value }));
			});
			Route("/Versus/VersusEnd", call =>
			{
				User u = call.User;
				VsPlay v = u.vs;
				if (v.status == 0)
				{
					return Error(999);
				}
				Row level = s.Level(u.user_level);
				int before = u.user_exp, rankBefore = Rank(u, 1, 3, 4);
				int zenny = level.I("winning_zenny") * v.won, fp = level.I("winning_friend_point") * v.won;
				s.Give(u, 2, 2, zenny, "VS報酬");
				s.Give(u, 2, 3, fp, "VS報酬");
				foreach (var c in v.coins)
				{
					s.Give(u, 2, c.Key, c.Value, "VS報酬");
					u.earned[c.Key] = Earned(u, c.Key) + c.Value;
				}
				s.AddExp(u, level.I("winning_exp") * v.won);
				var beforePlayer = RankingPlayer(u, 1, 3, 4);
				u.vs_totalscore += v.point;
				s.AddPoints(u, 1, v.point);
				int high = v.point > u.vs_highscore ? v.point : 0;
				u.vs_highscore = Math.Max(u.vs_highscore, v.point);
				int rank = Rank(u, 1, 3, 4);
				var players = new List<object>();
				if (rank != rankBefore && rank > 0)
				{
					players.Add(beforePlayer);
					players.Add(RankingPlayer(u, 1, 3, 4));
					User above = Ranked(u, 1, 3, 4).ElementAtOrDefault(rank - 2);
					players.Add(above == null ? (object)new { rank = 0, rankingTitles = s.Titles(u) } : RankingPlayer(above, 1, 3, 4, u));
				}
				var coins = v.coins.Select(c => new { coinId = c.Key, getAmount = c.Value, totalAmount = c.Value }).ToList();
				u.vs = new VsPlay();
				return D("beforeExp", before, "exp", u.user_exp, "zenny", zenny, "fp", fp, "newHighScore", high, "coins", coins, "rankingPlayers", players);
			});
			Route("/Versus/Retire", call =>
			{
				call.User.vs = new VsPlay();
				return null;
			});
			Route("/Versus/BattleLog", call =>
			{
				User u = call.User;
				object Log(VsLog l) => new
				{
					l.user_id, l.adversary_user_id, l.win_user_id,
					user = s.ById(l.user_id) is User a ? Target(a, 0, false) : null, adversary = s.ById(l.adversary_user_id) is User b ? Target(b, 0, false) : null,
				};
				return D("attacks", u.vs_log.AsEnumerable().Reverse().Take(20).Select(Log),
					"defences", s.Users.SelectMany(x => x.vs_log).Where(l => l.adversary_user_id == u.user_id).Reverse().Take(20).Select(Log));
			});

			Route("/Ranking/RankingTermList", call => D("rankingTerms", new[] { true, true, State.Now(s.VsBegin, s.VsEnd) }));
			Route("/Ranking/RankingList", call =>
			{
				int term = call.Int("ranking_term_type"), group = call.Int("ranking_group_type");
				if (term == 3 && !State.Now(s.VsBegin, s.VsEnd))
				{
					return D("rankings", new object[0]);
				}
				return D("rankings", s.Master["ranking"].Select(r => new
				{
					rankingSeq = term * 100 + group * 10 + r.I("ranking_id"), rankingId = r.I("ranking_id"), rankingName = r.S("ranking_name"),
					rankingTermType = term, rankingGroupType = group, rankingBegin = Period(term).Item1, rankingEnd = Period(term).Item2,
					rank = Rank(call.User, r.I("ranking_id"), term, group), isSpecial = r.I("is_special") != 0,
				}));
			});
			Route("/Ranking/RankingRankList", call =>
			{
				int seq = call.Int("ranking_seq"), num = Math.Max(1, call.Int("num", 10));
				var list = Ranked(call.User, seq % 10, seq / 100, seq / 10 % 10);
				int pages = Math.Max(1, (list.Count + num - 1) / num);
				int page = call.Int("top_only") != 0 ? 1 : Math.Min(pages, Math.Max(1, call.Int("page", 1)));
				return D("maxPage", call.Int("top_only") != 0 ? 1 : pages, "rankingPlayers", list.Skip((page - 1) * num).Take(num).Select(p => RankingPlayer(p, seq % 10, seq / 100, seq / 10 % 10, call.User)));
			});
			Route("/Ranking/RankingRewardList", call =>
			{
				// the ranking's rank bands and their rewards (table ranking_reward), by its id, term and group
				int seq = call.Int("ranking_seq");
				return D("rankingRewards", s.Master["ranking_reward"].Where(r => r.I("ranking_id") == seq % 10 && r.I("ranking_term_type") == seq / 100 && r.I("ranking_group_type") == seq / 10 % 10)
					.GroupBy(r => (top: r.I("rank_top"), bottom: r.I("rank_bottom"))).OrderBy(g => g.Key.top).Select(g => new
					{
						rankTop = g.Key.top, rankBottom = g.Key.bottom, rankingTitleId = g.Max(r => r.I("ranking_title_id")),
						rewards = g.Select(r => new Reward { rewardType = r.I("reward_type"), rewardValue = r.L("reward_value"), rewardNum = r.I("reward_num"), isRecommend = r.I("is_recommend") != 0 }).ToList(),
					}));
			});
			Route("/Ranking/RankingHistory", call =>
			{
				// the ended terms the player has points in, each with its rank in each group (4 all, 3 prefecture, 1 rival) and the title won there
				User u = call.User;
				Row arena = s.Master.Find("game_event", r => r.I("game_event_type") == 1) ?? new Row();
				var past = u.points.Keys.Where(k => k != State.PointKey(int.Parse(k.Split(':')[0]), int.Parse(k.Split(':')[1]), s.VsSeq)).OrderByDescending(k => k.Split(':')[2])
					.SelectMany(k => new[] { 4, 3, 1 }.Select(g => (k, g))).ToList();
				return D("total", past.Count, "list", past.Skip(call.Int("offset")).Take(HistoryPage).Select(x =>
				{
					string[] p = x.k.Split(':');
					int id = int.Parse(p[0]), term = int.Parse(p[1]);
					Row r = s.Master.Find("ranking", y => y.I("ranking_id") == id) ?? new Row();
					var ranked = s.Users.Where(y => y.points.TryGetValue(x.k, out int n) && n > 0 && (x.g == 4 || (x.g == 3 && y.zip_id == u.zip_id)
						|| (x.g == 1 && (y == u || u.friends.TryGetValue(y.user_id, out int f) && f == 1)))).OrderByDescending(y => y.points[x.k]).ThenBy(y => y.user_id).ToList();
					int rank = ranked.IndexOf(u) + 1;
					DateTime begin = term == 3 ? arena.D("game_event_play_begin") : DateTime.ParseExact(p[2], "yyyyMMdd", null);
					DateTime end = term == 3 ? arena.D("game_event_play_end") : begin.AddDays(term == 1 ? 7 : 1).AddSeconds(-1);
					Row title = s.Master.Find("ranking_reward", y => y.I("ranking_id") == id && y.I("ranking_term_type") == term && y.I("ranking_group_type") == x.g
						&& rank >= y.I("rank_top") && rank <= y.I("rank_bottom") && y.I("ranking_title_id") > 0);
					return new
					{
						group_type = x.g, point_type = r.I("ranking_point_type"), point_name = r.S("ranking_point_name"), vs_seq = term == 3 ? int.Parse(p[2]) : 0,
						begin = begin.ToString("yyyy/MM/dd HH:mm"), end = end.ToString("yyyy/MM/dd HH:mm"), rank, title_id = title == null ? 0 : title.I("ranking_title_id"),
					};
				}));
			});

			Route("/Friend/FriendRequest", call =>
			{
				User u = call.User, t = s.ById(call.Int("user_id"));
				if (t == null || t == u)
				{
					return Error(302);
				}
				u.friends.TryGetValue(t.user_id, out int st);
				if (st == 1 || st == 2)
				{
					return Error(999);
				}
				if (st == 3)
				{
					return MakeFriends(u, t);
				}
				u.friends[t.user_id] = 2;
				t.friends[u.user_id] = 3;
				return null;
			});
			Route("/Friend/FriendResponse", call =>
			{
				User u = call.User, t = s.ById(call.Int("user_id"));
				if (t == null || !u.friends.TryGetValue(t.user_id, out int st) || st != 3)
				{
					return Error(302);
				}
				if (call.Int("answer") == 1)
				{
					return MakeFriends(u, t);
				}
				u.friends.Remove(t.user_id);
				t.friends.Remove(u.user_id);
				return null;
			});
			Route("/Friend/FriendCancel", call =>
			{
				User u = call.User, t = s.ById(call.Int("user_id"));
				if (t == null || !u.friends.TryGetValue(t.user_id, out int st) || st != 2)
				{
					return Error(302);
				}
				u.friends.Remove(t.user_id);
				t.friends.Remove(u.user_id);
				return null;
			});
			Route("/Friend/FriendDelete", call =>
			{
				User u = call.User, t = s.ById(call.Int("user_id"));
				if (t == null || !u.friends.Remove(t.user_id))
				{
					return Error(302);
				}
				t.friends.Remove(u.user_id);
				return null;
			});
			Route("/Friend/FriendGreet", call =>
			{
				User u = call.User, t = s.ById(call.Int("user_id"));
				return t == null || !u.friends.TryGetValue(t.user_id, out int st) || st != 1 ? Error(302) : Greet(u, t) ? null : Error(999);
			});
			Route("/Friend/AllFriendGreet", call =>
			{
				User u = call.User;
				return D("count", u.friends.Where(f => f.Value == 1).Select(f => s.ById(f.Key)).Where(t => t != null).ToList().Count(t => Greet(u, t)));
			});
			Route("/Friend/FriendScout", call =>
			{
				User u = call.User;
				int min = call.Int("level_min"), max = call.Int("level_max");
				return D("friend_info", s.Users.Where(x => x != u && !u.friends.ContainsKey(x.user_id) && (min == 0 || x.user_level >= min) && (max == 0 || x.user_level <= max))
					.OrderByDescending(x => x.last_play).Take(Math.Max(1, call.Int("num", 3))).Select(x => s.FriendInfo(u, x)));
			});
			Route("/Friend/FriendSearch", call =>
			{
				User t = s.ById(call.Int("user_id"));
				return t == null || t == call.User ? Error(302) : D("friend_info", new[] { s.FriendInfo(call.User, t) });
			});
		}

		int FriendMax(User u)
		{
			return State.Level(u.user_level).I("friend_num") + u.extra_friend_num;
		}

		object MakeFriends(User u, User t)
		{
			if (State.FriendCount(u) >= FriendMax(u) || State.FriendCount(t) >= FriendMax(t))
			{
				return Error(999);
			}
			u.friends[t.user_id] = t.friends[u.user_id] = 1;
			return null;
		}

		// A friend is cheered once a day; both get friend points.
		bool Greet(User u, User t)
		{
			if (u.greeted.TryGetValue(t.user_id, out DateTime last) && last.Date == DateTime.Today)
			{
				return false;
			}
			u.greeted[t.user_id] = DateTime.Now;
			State.Give(u, 2, 3, State.Prices.greet_fp, "エール");
			State.Give(t, 2, 3, State.Prices.greet_fp, "エール");
			return true;
		}

		// A JSON text the client sent (a battle's result or record); null if empty or not JSON.
		static JsonNode Json(string text)
		{
			try
			{
				return string.IsNullOrEmpty(text) ? null : JsonNode.Parse(text);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		IEnumerable<VsData> VsDatas()
		{
			return State.Now(State.VsBegin, State.VsEnd) ? State.VsDatas.Where(d => State.Now(d.begin, d.end)) : Enumerable.Empty<VsData>();
		}

		static object VsDataInfo(VsData d)
		{
			return new { d.id, d.bp, d.round, d.begin, d.end };
		}

		// The points a win over this player gives (table user_level's winning_player_point).
		int Pp(User t)
		{
			return State.Level(t.user_level).I("winning_player_point");
		}

		object Target(User t, int number, bool challenger)
		{
			State s = State;
			int[][] deck = t.decks.TryGetValue(t.deck_id, out int[][] d) ? d : t.decks.Values.First();
			var bonuses = RoadBonuses(t).ToDictionary(b => b.character_type);
			return new
			{
				targetNumber = number, isChallenger = challenger, userId = t.user_id, userName = t.user_name, userLevel = t.user_level, zipId = t.zip_id,
				commentId = t.profile_comment_id, pp = Pp(t), titleIds = t.ranking_title_ids,
				cards = deck.SelectMany((row, r) => row.Select((id, c) => (id, r, c))).Where(x => x.id != 0).Select(x =>
				{
					Card card = x.c == 0 ? null : t.cards.Find(k => k.user_card_id == x.id);
					return new { cId = x.c == 0 ? x.id : card == null ? 0 : card.card_id, cLv = card == null ? 1 : card.user_card_level, rank = card == null ? 1 : card.rank, row = x.r + 1, col = x.c };
				}),
				charas = deck.Select((row, r) => (b: bonuses.TryGetValue(row[0], out RoadBonus b) ? b : null, r)).Where(x => x.b != null).Select(x => new
				{
					no = x.r + 1, x.b.character_type, x.b.HpBonus, x.b.AtkBonus, x.b.DefBonus, x.b.CriBonus, x.b.CsLevel1, x.b.CsLevel2, x.b.CsLevel3, x.b.ArtsAdd, x.b.is_new,
				}),
			};
		}

		// term 2 today, 1 this week (from Monday), 3 the versus event
		Tuple<DateTime, DateTime> Period(int term)
		{
			DateTime today = DateTime.Today, monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
			return term == 2 ? Tuple.Create(today, today.AddDays(1).AddSeconds(-1)) : term == 1 ? Tuple.Create(monday, monday.AddDays(7).AddSeconds(-1)) : Tuple.Create(State.VsBegin, State.VsEnd);
		}

		// The players ranked, best first: group 4 all, 3 the same prefecture, 1 the player and friends.
		List<User> Ranked(User me, int rankingId, int term, int group)
		{
			return State.Users.Where(x => State.Points(x, rankingId, term) > 0 && (group == 4 || (group == 3 && x.zip_id == me.zip_id)
				|| (group == 1 && (x == me || me.friends.TryGetValue(x.user_id, out int f) && f == 1))))
				.OrderByDescending(x => State.Points(x, rankingId, term)).ThenBy(x => x.user_id).ToList();
		}

		int Rank(User u, int rankingId, int term, int group)
		{
			return Ranked(u, rankingId, term, group).IndexOf(u) + 1;
		}

		object RankingPlayer(User p, int rankingId, int term, int group, User me = null)
		{
			Card leader = State.Leader(p);
			return new
			{
				rankingId, rankingTermType = term, rankingGroupType = group, rank = Ranked(me ?? p, rankingId, term, group).IndexOf(p) + 1,
				rankingPoint = State.Points(p, rankingId, term), userName = p.user_name, userLevel = p.user_level, zipId = p.zip_id, userCommentId = p.profile_comment_id,
				cardId = leader == null ? 0 : leader.card_id, cardLevel = leader == null ? 0 : leader.user_card_level, cardRank = leader == null ? 0 : leader.rank,
				rankingTitles = State.Titles(p),
			};
		}
	}
}
