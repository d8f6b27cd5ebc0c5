// The stand-in server's answers for quests (from the master's quest, area, phase and enemy tables), tag rooms, tower, marathon and challenges.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public sealed partial class Server
	{
		void RegisterQuests()
		{
			State s = State;
			Route("/Quest/Status", call =>
			{
				User u = call.User;
				return D("PlayStatus", u.areas.GroupBy(a => int.Parse(a.Key.Split('-')[0])).Select(q => new
				{
					QuestId = q.Key,
					AreaStatus = q.Select(a => new { Number = int.Parse(a.Key.Split('-')[1]), Status = a.Value }),
				}), "conditionStatus", u.conditions.Select(c => new { keyId = c.Key, conditionIds = c.Value.Select(id => new { conditionId = id }) }),
				"conditionCompliteStatus", u.completes.Select(c => new { keyId = c.Key, compliteStatus = c.Value }));
			});
			Route("/Quest/Begin", Begin);
			Route("/Quest/Clear", Clear);
			Route("/Quest/Retire", call =>
			{
				call.User.quest = null;
				return null;
			});
			Route("/Quest/SendClone", call =>
			{
				User partner = s.ById(call.Int("tag_user_id"));
				Card c = call.User.cards.Find(x => x.user_card_id == call.Int("user_card_id"));
				if (partner == null || c == null || partner == call.User)
				{
					return Error(999);
				}
				s.PresentTo(partner, 1, c.card_id, 1, call.User.user_name + "の分身");
				return D("is_bonus", false);
			});
			Route("/Quest/SpecialList", call =>
			{
				int type = call.Int("quest_type");
				IEnumerable<object> Of(int qt) => type != qt ? Enumerable.Empty<object>()
					: s.Master["quest"].Where(q => q.I("quest_type") == qt && State.Now(q.D("quest_begin"), q.D("quest_end")))
						.Select(q => new { sId = q.I("quest_id"), qId = q.I("quest_id"), day = 0, begin = q.D("quest_begin"), end = q.D("quest_end") });
				// the list asked for by its type; a tag quest (11) is listed as a special one
				return D("normal", Of(type == 11 ? 11 : 2), "marathon", Of(3), "tower", Of(4));
			});
			Route("/Quest/SpecialEvent", call =>
			{
				Row ev = s.Master["game_event"].FirstOrDefault(e => e.I("game_event_type") == 2 && State.Now(e.D("game_event_play_begin"), e.D("game_event_play_end")));
				if (ev == null)
				{
					return Error(1800);
				}
				Row m = s.Master.Find("marathon", r => r.I("game_event_id") == ev.I("game_event_id")) ?? new Row();
				return D("text", ev.S("game_event_hint"), "img", "/TopImage/" + ev.S("game_event_main_img") + ".png", "banner", "/Banner/" + ev.S("game_event_ad_img") + ".png",
					"currencyId", m.I("currency_id"), "currencyNum", call.User.Cur(m.I("currency_id")),
					"begin", ev.D("game_event_play_begin").ToString("yyyy/MM/dd HH:mm"), "end", ev.D("game_event_play_end").ToString("yyyy/MM/dd HH:mm"),
					"rewards", s.Master["marathon_episode"].Where(e => e.I("game_event_id") == ev.I("game_event_id")).Select(e => new
					{
						title = e.S("episode_name"), rewardType = 0, rewardId = m.I("currency_id"), rewardNum = e.I("currency_num"),
						isClear = Earned(call.User, m.I("currency_id")) >= e.I("currency_num") ? 1 : 0,
					}));
			});

			Route("/Quest/TagEntry", call =>
			{
				User u = call.User;
				if (!SpecialOpen(call.Int("quest_id")))
				{
					return Error(514);
				}
				s.TagRooms.RemoveAll(r => r.UserId == u.user_id);
				var room = new TagRoom
				{
					RoomKey = Guid.NewGuid().ToString("N").Substring(0, 12), UserId = u.user_id, SpecialId = call.Int("special_id"), QuestId = call.Int("quest_id"),
					AreaNumber = call.Int("area_number"), CardId = call.Long("card_id"), BattleRank = call.Int("battle_rank"), FriendLimit = call.Int("friend_limit"),
					RankLimitType = call.Int("rank_limit_type"), RankLimitValue = call.Int("rank_limit_value"), TestWord = call.Get("test_word"),
					Comment = call.Get("comment"), ConnectionType = call.Int("connection_type"),
				};
				s.TagRooms.Add(room);
				return D("url", RoomUrl(room), "roomKey", room.RoomKey);
			});
			Route("/Quest/TagOpen", call =>
			{
				TagRoom room = s.TagRooms.Find(r => r.UserId == call.User.user_id);
				if (room == null || !SpecialOpen(room.QuestId))
				{
					return Error(514);
				}
				room.Open = true;
				return null;
			});
			Route("/Quest/TagClose", call =>
			{
				s.TagRooms.RemoveAll(r => r.UserId == call.User.user_id);
				return null;
			});
			Route("/Quest/TagRoomList", call =>
			{
				User u = call.User;
				var hosts = call.Ints("user_ids");
				return D("rooms", s.TagRooms.Where(r => r.Open && r.UserId != u.user_id && s.ById(r.UserId) != null && (hosts.Count == 0 || hosts.Contains(r.UserId))
					&& r.ConnectionType == call.Int("connection_type", r.ConnectionType) && (string.IsNullOrEmpty(r.TestWord) || r.TestWord == call.Get("test_word"))
					&& (call.Int("friend_limit") == 0 || u.friends.TryGetValue(r.UserId, out int f) && f == 1)).Select((r, index) =>
				{
					User host = s.ById(r.UserId);
					return new
					{
						r.UserId, UserLv = host.user_level, UserName = host.user_name, r.SpecialId, r.QuestId, r.AreaNumber, r.CardId, DeviceIndex = index, r.BattleRank,
						r.RankLimitType, r.RankLimitValue, r.Comment, IsFriend = u.friends.TryGetValue(r.UserId, out int fs) && fs == 1 ? 1 : 0, Url = RoomUrl(r), r.RoomKey,
					};
				}));
			});

			Route("/Tower/TowerRewardList", call =>
			{
				if (!EventOpen(call.Int("game_event_id")))
				{
					return Error(1900);
				}
				return D("rewards", s.Master["quest"].Where(q => q.I("quest_type") == 4).SelectMany(q => s.Master["quest_area"].Where(a => a.I("quest_id") == q.I("quest_id")))
					.Select(a => new
					{
						areaName = a.S("area_name"),
						isAchieved = call.User.areas.TryGetValue(a.I("quest_id") + "-" + a.I("area_number"), out int st) && st == 2,
						reward = AreaReward(a).FirstOrDefault(),
					}));
			});
			Route("/Marathon/MarathonTop", call => EventOpen(call.Int("game_event_id")) ? Marathon(call.User, call.Int("game_event_id")) : Error(1800));
			Route("/Marathon/MarathonEpisodeCheck", call =>
			{
				int ev = call.Int("game_event_id"), order = call.Int("episode_order");
				return !EventOpen(ev) ? Error(1800) : Episode(ev, order) == null || order > NextEpisode(call.User, ev) ? Error(999) : null;
			});
			Route("/Marathon/MarathonEpisodeSave", call =>
			{
				User u = call.User;
				int ev = call.Int("game_event_id"), order = call.Int("episode_order");
				if (!EventOpen(ev))
				{
					return Error(1800);
				}
				if (Episode(ev, order) == null || order > NextEpisode(u, ev))
				{
					return Error(999);
				}
				u.marathon[ev] = Math.Max(order, u.marathon.TryGetValue(ev, out int seen) ? seen : 0);
				return Marathon(u, ev);
			});

			Route("/Challenge/ChallengeConfirm", call => ChallengeMark(call, call.User.challenges_confirmed));
			Route("/Challenge/ChallengeClick", call => ChallengeMark(call, call.User.challenges_achieved));
			Route("/Challenge/ChallengeAchieve", call =>
			{
				if (s.Challenges.Find(c => c.challengeCourseId == call.Int("challenge_course_id")) == null)
				{
					return Error(999);
				}
				if (!call.User.challenges_achieved.Contains(call.Int("challenge_course_id")))
				{
					call.User.challenges_achieved.Add(call.Int("challenge_course_id"));
				}
				return null;
			});
			Route("/Challenge/ChallengeConfirmAll", call =>
			{
				s.OpenChallenges(call.User).Where(c => !call.User.challenges_confirmed.Contains(c.challengeCourseId)).ToList()
					.ForEach(c => call.User.challenges_confirmed.Add(c.challengeCourseId));
				return null;
			});
			Route("/Challenge/ChallengeClear", call =>
			{
				User u = call.User;
				ChallengeDef c = s.OpenChallenges(u).Find(x => x.challengeCourseId == call.Int("challenge_course_id"));
				if (c == null || s.Progress(u, c) < c.target)
				{
					return Error(999);
				}
				u.challenges_done.Add(c.challengeCourseId);
				c.rewards.ForEach(r => s.Give(u, r.rewardType, r.rewardValue, r.rewardNum, c.challengeName, true));
				return D("challenges", s.OpenChallenges(u).Select(x => s.Challenge(u, x)));
			});
		}

		string RoomUrl(TagRoom room)
		{
			return "ws" + Url.Substring(4) + "/Tag/" + room.RoomKey;
		}

		bool SpecialOpen(int quest_id)
		{
			Row q = State.Master.Find("quest", r => r.I("quest_id") == quest_id);
			return q != null && State.Now(q.D("quest_begin"), q.D("quest_end"));
		}

		bool EventOpen(int game_event_id)
		{
			Row e = State.Master.Find("game_event", r => r.I("game_event_id") == game_event_id);
			return e != null && State.Now(e.D("game_event_play_begin"), e.D("game_event_play_end"));
		}

		static int Earned(User u, int currency)
		{
			return u.earned.TryGetValue(currency, out int n) ? n : 0;
		}

		Row Episode(int ev, int order)
		{
			return State.Master.Find("marathon_episode", r => r.I("game_event_id") == ev && r.I("episode_order") == order);
		}

		// The next episode: the one after the last seen, once the coins earned in the event reach its currency_num.
		int NextEpisode(User u, int ev)
		{
			int seen = u.marathon.TryGetValue(ev, out int n) ? n : 0;
			Row m = State.Master.Find("marathon", r => r.I("game_event_id") == ev) ?? new Row();
			Row next = Episode(ev, seen + 1);
			return next != null && Earned(u, m.I("currency_id")) >= next.I("currency_num") ? seen + 1 : seen;
		}

		object Marathon(User u, int ev)
		{
			Row m = State.Master.Find("marathon", r => r.I("game_event_id") == ev) ?? new Row();
			return D("gameEventId", ev, "hasCurrencyNum", u.Cur(m.I("currency_id")), "getCurrencyNum", Earned(u, m.I("currency_id")),
				"episodeOrder", u.marathon.TryGetValue(ev, out int seen) ? seen : 0, "nextEpisodeOrder", NextEpisode(u, ev));
		}

		object ChallengeMark(Call call, List<int> marks)
		{
			ChallengeDef c = State.OpenChallenges(call.User).Find(x => x.challengeCourseId == call.Int("challenge_course_id"));
			if (c == null)
			{
				return Error(999);
			}
			if (!marks.Contains(c.challengeCourseId))
			{
				marks.Add(c.challengeCourseId);
			}
			return D("challenge", State.Challenge(call.User, c));
		}

		// The area's condition rewards (table quest_condition_reward), given when all its conditions are met.
		IEnumerable<Reward> AreaReward(Row area)
		{
			Row r = State.Master.Find("quest_condition_reward", x => x.I("quest_id") == area.I("quest_id") && x.I("area_number") == area.I("area_number"));
			return r == null ? Enumerable.Empty<Reward>() : Enumerable.Range(1, 3).Where(i => r.I("reward" + i + "_type") > 0)
				.Select(i => new Reward { rewardType = r.I("reward" + i + "_type"), rewardValue = r.L("reward" + i + "_id"), rewardNum = r.I("reward" + i + "_amount") });
		}

		bool AreaCleared(User u, int quest, int area)
		{
			return u.areas.TryGetValue(quest + "-" + area, out int st) && st == 2;
		}

		// Begin takes the stamina (and key) and lays out the phases, each battle with its enemy's rewards and drawn drops.
		object Begin(Call call)
		{
			State s = State;
			User u = call.User;
			int quest = call.Int("quest_id"), number = call.Int("area_number");
			Row q = s.Master.Find("quest", r => r.I("quest_id") == quest);
			Row area = s.Master.Find("quest_area", r => r.I("quest_id") == quest && r.I("area_number") == number);
			if (q == null || area == null || !State.Now(q.D("quest_begin"), q.D("quest_end")) || !u.decks.ContainsKey(call.Int("deck_id", u.deck_id))
				|| (area.I("require_area_number") > 0 && !AreaCleared(u, quest, area.I("require_area_number")))
				|| (q.I("require_quest_id") > 0 && !s.Master["quest_area"].Where(a => a.I("quest_id") == q.I("require_quest_id")).All(a => AreaCleared(u, a.I("quest_id"), a.I("area_number"))))
				|| (area.I("only_once") > 0 && AreaCleared(u, quest, number)))
			{
				return Error(999);
			}
			// An extra stage's area is begun only with the es_id its clear offered, once.
			bool extra = s.Master["extra_stage"].Any(r => r.I("quest_id") == quest && r.I("area_number") == number);
			if ((extra || call.Long("es_id") != 0) && (call.Long("es_id") != u.es_id || u.es_key != quest + "-" + number || u.es_id == 0))
			{
				return Error(999);
			}
			if (u.cards.Count >= u.CardLimit)
			{
				return Error(503);
			}
			int sp = (int)Math.Ceiling(area.I("use_stamina_point") * CampaignRate(quest, 5));
			if (s.Sp(u, out _) < sp)
			{
				return Error(501);
			}
			if (area.I("use_currency_id") > 0 && u.Cur(area.I("use_currency_id")) < area.I("use_currency_num"))
			{
				return Error(510);
			}
			u.es_id = 0;
			u.stamina_point -= sp;
			if (area.I("use_currency_id") > 0)
			{
				u.AddCur(area.I("use_currency_id"), -area.I("use_currency_num"));
			}
			var play = new QuestPlay { special_id = call.Int("special_id"), quest_id = quest, area_number = number, tag_user_id = call.Int("tag_user_id") };
			var words = new List<object>();
			foreach (Row p in s.Master["quest_phase"].Where(r => r.I("quest_id") == quest && r.I("area_number") == number).OrderBy(r => r.I("phase_flow")))
			{
				var phase = new QuestPhase
				{
					phase_number = p.I("phase_flow"), type = p.I("phase_type"), opt1 = p.I("option_id"), opt2 = p.I("option_id2"), opt3 = p.I("option_id3"), opt_str = p.S("option_str"),
				};
				Row enemy = phase.type == 1 || phase.type == 2 ? s.Master.Find("quest_enemy", r => r.I("qe_id") == phase.opt1) : null;
				if (enemy != null)
				{
					phase.exp = enemy.I("qe_exp");
					phase.zenny = enemy.I("qe_zenny");
					phase.fp = enemy.I("qe_fp");
					phase.rewards.AddRange(Drops(enemy, quest));
					Row member = s.Master.Find("quest_enemy_member", r => r.I("qe_member_id") == enemy.I("qe_member_1_id"));
					if (member != null && enemy.S("qe_encounter_message").Length > 0)
					{
						words.Add(new { charaId = member.I("qe_member_character_id"), type = 2, word = enemy.S("qe_encounter_message") });
					}
				}
				play.phases.Add(phase);
			}
			u.quest = play;
			string key = quest + "-" + number;
			u.areas[key] = u.areas.TryGetValue(key, out int st) ? st : 0;
			// a tag battle's partner plays the same phases (his run has no Begin of its own) and clears them with the leader
			User partner = play.tag_user_id == 0 ? null : s.ById(play.tag_user_id);
			if (partner != null && partner != u)
			{
				partner.quest = new QuestPlay { special_id = play.special_id, quest_id = quest, area_number = number, tag_user_id = u.user_id, phases = play.phases };
				partner.areas[key] = partner.areas.TryGetValue(key, out int pst) ? pst : 0;
				// the room's battle has begun: no one else is shown it
				s.TagRooms.RemoveAll(r => r.UserId == u.user_id);
			}
			return D("phases", play.phases, "words", words);
		}

		// An enemy's drops: a drop campaign (2) raises their rates, a coin campaign (6) the event coins among them.
		IEnumerable<QuestReward> Drops(Row enemy, int quest)
		{
			State s = State;
			double rate = CampaignRate(quest, 2), coin = CampaignRate(quest, 6);
			var drops = s.Master["quest_enemy_reward"].Where(r => r.I("reward_group_id") == enemy.I("qe_always_reward_group_id") && s.Next(100) < r.I("reward_ratio") * rate).ToList();
			for (int lot = 1; lot <= 3; lot++)
			{
				var group = s.Master["quest_enemy_reward"].Where(r => r.I("reward_group_id") == enemy.I("qe_lot_reward_group_id_" + lot)).ToList();
				int total = group.Sum(r => r.I("reward_ratio"));
				for (int n = 0; n < enemy.I("qe_lot_count_" + lot) && total > 0; n++)
				{
					if (s.Next(1000) < enemy.F("qe_drop_persent_" + lot) * 10 * rate)
					{
						int roll = s.Next(total);
						drops.Add(group.First(r => (roll -= r.I("reward_ratio")) < 0));
					}
				}
			}
			return drops.Select(r => new QuestReward { reward_type = r.I("reward_type"), reward_id = r.L("reward_id"),
				reward_amount = (int)(r.I("reward_amount") * (r.I("reward_type") == 2 && s.Master["marathon"].Any(m => m.I("currency_id") == r.I("reward_id")) ? coin : 1)) });
		}

		// The rate of the running campaigns of a kind (1 exp, 2 drops, 3 zenny, 4 friend points, 5 SP, 6 coins) on a quest (campaign_option); 1 without one.
		double CampaignRate(int quest, int kind)
		{
			return State.Campaigns.Where(c => c.campaign_kind == kind && c.campaign_option == quest.ToString() && State.Now(c.campaign_begin, c.campaign_end))
				.Aggregate(1.0, (rate, c) => rate * double.Parse(c.campaign_value, CultureInfo.InvariantCulture));
		}

		// Clear: the area clears when all its battles are won (phase_number), giving their rewards, the area's and its condition rewards.
		object Clear(Call call)
		{
			State s = State;
			User u = call.User;
			QuestPlay play = u.quest;
			if (play == null || play.quest_id != call.Int("quest_id") || play.area_number != call.Int("area_number"))
			{
				return Error(999);
			}
			u.quest = null;
			var battles = play.phases.Where(p => p.type == 1 || p.type == 2).ToList();
			bool cleared = call.Int("phase_number") >= battles.Count;
			string key = play.quest_id + "-" + play.area_number;
			int before = u.user_exp;
			var a = D("beforeExp", before, "exp", before, "zenny", 0, "fp", 0, "isFirstClear", 0, "isFirstComp", 0, "dropCard", new object[0], "dropCurrency", new object[0],
				"complete", new object[0], "hasClone", false, "needFriend", 0, "esId", 0, "esType", 0, "esQuestId", 0, "esAreaNumber", 0, "questKey", "");
			if (!cleared)
			{
				return a;
			}
			Row area = s.Master.Find("quest_area", r => r.I("quest_id") == play.quest_id && r.I("area_number") == play.area_number) ?? new Row();
			int exp = (int)((battles.Sum(p => p.exp) + area.I("winning_exp")) * CampaignRate(play.quest_id, 1));
			int zenny = (int)((battles.Sum(p => p.zenny) + area.I("winning_zenny")) * CampaignRate(play.quest_id, 3));
			int fp = (int)((battles.Sum(p => p.fp) + area.I("winning_fp")) * CampaignRate(play.quest_id, 4));
			var drops = battles.SelectMany(p => p.rewards).ToList();
			bool first = !AreaCleared(u, play.quest_id, play.area_number);
			u.areas[key] = 2;
			s.Give(u, 2, 2, zenny, "クエスト報酬");
			s.Give(u, 2, 3, fp, "クエスト報酬");
			foreach (QuestReward d in drops)
			{
				s.Give(u, d.reward_type, d.reward_id, d.reward_amount, "クエスト報酬");
				if (d.reward_type == 2)
				{
					u.earned[(int)d.reward_id] = Earned(u, (int)d.reward_id) + d.reward_amount;
				}
			}
			s.AddExp(u, exp);
			s.AddPoints(u, 2, exp);
			Dictionary<string, bool> met = null;
			try
			{
				met = JsonSerializer.Deserialize<Dictionary<string, bool>>(call.Get("condition_status", "{}"));
			}
			catch (JsonException)
			{
			}
			var ids = u.conditions.TryGetValue(key, out List<int> have) ? have : u.conditions[key] = new List<int>();
			foreach (var m in met ?? new Dictionary<string, bool>())
			{
				if (m.Value && int.TryParse(m.Key, out int id) && !ids.Contains(id))
				{
					ids.Add(id);
				}
			}
			var complete = new List<QuestReward>();
			var all = s.Master["quest_condition"].Where(r => r.I("quest_id") == play.quest_id && r.I("area_number") == play.area_number).Select(r => r.I("condition_id")).ToList();
			if (!u.completes.ContainsKey(key) && all.Count > 0 && all.All(ids.Contains))
			{
				u.completes[key] = 1;
				foreach (Reward r in AreaReward(area))
				{
					s.Give(u, r.rewardType, r.rewardValue, r.rewardNum, "エリア達成報酬");
					complete.Add(new QuestReward { reward_type = r.rewardType, reward_id = r.rewardValue, reward_amount = r.rewardNum });
				}
			}
			User partner = play.tag_user_id == 0 ? null : s.ById(play.tag_user_id);
			a["exp"] = u.user_exp;
			a["zenny"] = zenny;
			a["fp"] = fp;
			a["isFirstClear"] = first ? 1 : 0;
			a["isFirstComp"] = complete.Count > 0 ? 1 : 0;
			a["dropCard"] = drops.Where(d => d.reward_type == 1);
			a["dropCurrency"] = drops.Where(d => d.reward_type == 2);
			a["complete"] = complete;
			a["needFriend"] = partner != null && !u.friends.ContainsKey(partner.user_id) ? 1 : 0;
			// An extra stage appears, by its rate, after a clear of the area it names while its event (Extra Stage Fes) is on.
			Row es = s.Master["extra_stage"].FirstOrDefault(r => EventOpen(r.I("game_event_id")) && r.I("appear_quest_id") == play.quest_id
				&& r.I("appear_area_number") == play.area_number && s.Next(100) < r.I("appear_rate"));
			if (es != null)
			{
				u.es_id = 1 + s.Next(int.MaxValue - 1);
				u.es_key = es.I("quest_id") + "-" + es.I("area_number");
				a["esId"] = u.es_id;
				a["esType"] = es.I("es_type");
				a["esQuestId"] = es.I("quest_id");
				a["esAreaNumber"] = es.I("area_number");
				a["questKey"] = u.es_key;
			}
			return a;
		}
	}
}
