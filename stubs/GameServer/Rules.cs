// The game's rules as the stand-in server keeps them: levels, stamina, rewards and presents, cards, rankings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	public sealed partial class State
	{
		public const int SpSeconds = 300, BpSeconds = 60, RankMax = 5;

		public Row CardRow(long card_id)
		{
			return Master.Find("card_info", r => r.L("card_id") == card_id);
		}

		public int CharaType(long card_id)
		{
			Row card = CardRow(card_id);
			Row chara = card == null ? null : Master.Find("character", r => r.I("character_id") == card.I("character_id"));
			return chara == null ? 0 : chara.I("character_type");
		}

		public Row Level(int level)
		{
			return Master.Find("user_level", r => r.I("user_level") == level) ?? new Row();
		}

		public int MaxSp(User u)
		{
			return Math.Max(1, Level(u.user_level).I("stamina_point"));
		}

		public int MaxBp(User u)
		{
			return Math.Max(1, Level(u.user_level).I("battle_point"));
		}

		// Points recover one per interval up to the maximum; past is the time into the running interval.
		static int Regen(int point, int max, ref DateTime since, int seconds, out double past)
		{
			DateTime now = DateTime.Now;
			past = 0;
			if (point >= max)
			{
				since = now;
				return point;
			}
			int gained = (int)((now - since).TotalSeconds / seconds);
			point = Math.Min(max, point + gained);
			since = point >= max ? now : since.AddSeconds(gained * (double)seconds);
			past = point >= max ? 0 : (now - since).TotalSeconds;
			return point;
		}

		public int Sp(User u, out double past)
		{
			DateTime since = u.stamina_time;
			u.stamina_point = Regen(u.stamina_point, MaxSp(u), ref since, SpSeconds, out past);
			u.stamina_time = since;
			return u.stamina_point;
		}

		public int Bp(User u, out double past)
		{
			DateTime since = u.battle_time;
			u.battle_point = Regen(u.battle_point, MaxBp(u), ref since, BpSeconds, out past);
			u.battle_time = since;
			return u.battle_point;
		}

		// Experience; each level reached refills stamina and gives its level reward into the presents.
		public void AddExp(User u, int exp)
		{
			u.user_exp += exp;
			while (Master.Find("user_level", r => r.I("user_level") == u.user_level + 1) is Row next && next.I("require_exp") <= u.user_exp)
			{
				u.user_level++;
				u.stamina_point = Math.Max(Sp(u, out _), MaxSp(u));
				u.battle_point = Math.Max(Bp(u, out _), MaxBp(u));
				foreach (Row r in Master["user_level_reward"].Where(r => r.I("user_level_reward_id") == next.I("user_level_reward_id") && next.I("user_level_reward_id") > 0))
				{
					Give(u, r.I("reward_type"), r.L("reward_value"), r.I("reward_num"), "レベル" + u.user_level + "達成報酬", true);
				}
			}
		}

		// A reward (type 1 reward card, 2 currency); what does not fit (or all, to the present box) goes to the presents.
		public void Give(User u, int type, long value, int num, string desc, bool toPresents = false)
		{
			if (type == 1)
			{
				Row rc = Master.Find("reward_card", r => r.L("reward_id") == value);
				long card_id = rc == null ? value : rc.L("card_id");
				for (int i = 0; i < num; i++)
				{
					if (toPresents || u.cards.Count >= u.CardLimit)
					{
						PresentTo(u, 1, card_id, 1, desc);
					}
					else
					{
						NewCard(u, card_id, rc == null ? 1 : rc.I("card_level"), rc == null ? 1 : rc.I("rank"));
					}
				}
			}
			else if (type == 2)
			{
				int id = (int)value;
				int room = CurrencyMax(id) - u.Cur(id);
				int put = toPresents ? 0 : Math.Min(num, Math.Max(0, room));
				u.AddCur(id, put);
				if (num > put)
				{
					PresentTo(u, 2, id, num - put, desc);
				}
			}
		}

		public int CurrencyMax(int id)
		{
			Row r = Master.Find("currency", c => c.I("currency_id") == id);
			return r == null || r.I("currency_max_num") <= 0 ? int.MaxValue : r.I("currency_max_num");
		}

		public void PresentTo(User u, int type, long target, int value, string desc)
		{
			int id = u.presents.Count == 0 ? 1 : u.presents.Max(p => p.user_present_id) + 1;
			u.presents.Add(new Present { user_present_id = id, present_type = type, present_desc = desc, show_begin = DateTime.Now.AddMinutes(-1), target_id = target, target_value = value });
		}

		public Card NewCard(User u, long card_id, int level = 1, int rank = 1)
		{
			Card card = u.AddCard(card_id, level, rank);
			Row row = CardRow(card_id);
			card.user_card_type = row == null ? 1 : row.I("card_type");
			card.user_card_level_max = LevelMax(card);
			card.user_card_exp = CardLevelRow(card, level).I("require_exp");
			return card;
		}

		public int Rarity(Card c)
		{
			Row row = CardRow(c.card_id);
			return row == null ? 1 : row.I("rarity_id");
		}

		public int Mode(Card c)
		{
			Row row = CardRow(c.card_id);
			return row == null ? 1 : row.I("card_mode");
		}

		public int LevelMax(Card c)
		{
			Row rarity = Master.Find("card_rarity", r => r.I("rarity_id") == Rarity(c) && r.I("card_mode") == Mode(c));
			return (rarity == null ? 10 : rarity.I("card_level_max")) + (c.rank - 1) * 5;
		}

		public Row CardLevelRow(Card c, int level)
		{
			return Master.Find("card_level", r => r.I("rarity_id") == Rarity(c) && r.I("card_mode") == Mode(c) && r.I("card_level") == level) ?? new Row();
		}

		// The card's level from its experience, as MasterDB.GetCardLevel counts it.
		public void Relevel(Card c)
		{
			c.user_card_level_max = LevelMax(c);
			int level = 1;
			while (level < c.user_card_level_max && CardLevelRow(c, level + 1).TryGetValue("require_exp", out string need) && int.Parse(need, CultureInfo.InvariantCulture) <= c.user_card_exp)
			{
				level++;
			}
			c.user_card_level = level;
		}

		// The leader: the first support card of the deck's first row.
		public Card Leader(User u, int deck_id = 0)
		{
			if (!u.decks.TryGetValue(deck_id == 0 ? u.deck_id : deck_id, out int[][] deck))
			{
				deck = u.decks.Values.FirstOrDefault();
			}
			int id = deck == null ? 0 : deck.SelectMany(row => row.Skip(1)).FirstOrDefault(x => x != 0);
			return u.cards.Find(c => c.user_card_id == id) ?? u.cards.FirstOrDefault();
		}

		public List<object> Titles(User u)
		{
			var titles = new List<object>();
			for (int i = 0; i < 3; i++)
			{
				titles.Add(new { rankingTitleId = i < u.ranking_title_ids.Count ? u.ranking_title_ids[i] : 0 });
			}
			return titles;
		}

		public int FriendCount(User u)
		{
			return u.friends.Count(f => f.Value == 1);
		}

		public object FriendInfo(User me, User other)
		{
			Card leader = Leader(other);
			me.friends.TryGetValue(other.user_id, out int status);
			return new
			{
				userId = other.user_id,
				userName = other.user_name,
				friendStatus = status,
				checkTime = me.greeted.TryGetValue(other.user_id, out DateTime t) ? t : DateTime.MinValue,
				isGreeted = me.greeted.TryGetValue(other.user_id, out DateTime g) && g.Date == DateTime.Today,
				userLevel = other.user_level,
				zipId = other.zip_id,
				lastPlayTime = other.last_play,
				leaderCard = leader == null ? 0 : leader.card_id,
				cardLevel = leader == null ? 0 : leader.user_card_level,
				fighterRank = RoadRank(other, leader == null ? 0 : CharaType(leader.card_id)),
				rank = leader == null ? 0 : leader.rank,
				rankingTitles = Titles(other),
				personalTitle = other.personal_title_id,
			};
		}

		// Ranking points are kept per period: term 2 the day, 1 the week (from Monday), 3 the versus event.
		public static string PointKey(int rankingId, int term, int vsSeq)
		{
			DateTime today = DateTime.Today;
			string period = term == 2 ? today.ToString("yyyyMMdd") : term == 1 ? today.AddDays(-(((int)today.DayOfWeek + 6) % 7)).ToString("yyyyMMdd") : vsSeq.ToString();
			return rankingId + ":" + term + ":" + period;
		}

		public void AddPoints(User u, int rankingId, int n)
		{
			foreach (int term in new[] { 1, 2, 3 })
			{
				string key = PointKey(rankingId, term, VsSeq);
				u.points[key] = (u.points.TryGetValue(key, out int p) ? p : 0) + n;
			}
		}

		public int Points(User u, int rankingId, int term)
		{
			return u.points.TryGetValue(PointKey(rankingId, term, VsSeq), out int p) ? p : 0;
		}

		// How far a player is in a challenge (by ChallengeType).
		public int Progress(User u, ChallengeDef c)
		{
			switch (c.challengeType)
			{
			case 1: return u.areas.Count(a => a.Value == 2 && QuestType(a.Key) == 1);
			case 2: return u.areas.Count(a => a.Value == 2 && QuestType(a.Key) > 1);
			case 4: return u.user_level;
			case 5: return u.login_num;
			case 6: return u.vs_wins;
			case 7: return u.vs_streak;
			case 8: return u.vs_totalscore;
			default: return u.challenges_achieved.Contains(c.challengeCourseId) ? c.target : 0;
			}
		}

		public object Challenge(User u, ChallengeDef c)
		{
			int progress = Math.Min(c.target, Progress(u, c));
			return new
			{
				c.challengeCourseId, c.challengeCourseOrder, c.challengeCourseType, c.challengeCourseBegin, c.challengeCourseEnd,
				c.challengeId, c.challengeType, c.challengeName, c.challengeDetail, c.challengeLink, challengeProgress = progress,
				c.challengeMisc, isClear = progress >= c.target, isConfirmed = u.challenges_confirmed.Contains(c.challengeCourseId),
				c.rewards,
			};
		}

		public List<ChallengeDef> OpenChallenges(User u)
		{
			DateTime now = DateTime.Now;
			return Challenges.Where(c => !u.challenges_done.Contains(c.challengeCourseId)
				&& (c.challengeCourseBegin == DateTime.MinValue || c.challengeCourseBegin <= now)
				&& (c.challengeCourseEnd == DateTime.MinValue || now < c.challengeCourseEnd)).OrderBy(c => c.challengeCourseOrder).ToList();
		}

		// The lab: map_id = character * 100 + road * 10 + map_no (road 1 base, 2 HP, 3 ATK, 4 DEF), each character's maps those of
		// table battle_road_map and their grids those of battle_road_grid; an open grid is kept as map_id * 100 + grid_no.
		public List<int> Maps(int chara)
		{
			return Master["battle_road_map"].Select(r => chara * 100 + r.I("road_type") * 10 + r.I("map_no")).ToList();
		}

		public Row MapRow(int map)
		{
			return Master.Find("battle_road_map", r => r.I("road_type") == map / 10 % 10 && r.I("map_no") == map % 10);
		}

		public List<Row> GridRows(int map)
		{
			return Master["battle_road_grid"].Where(r => r.I("road_type") == map / 10 % 10 && r.I("map_no") == map % 10).OrderBy(r => r.I("grid_no")).ToList();
		}

		public bool Complete(User u, int map)
		{
			return GridRows(map).All(g => u.road_grids.Contains(map * 100L + g.I("grid_no")));
		}

		public int RoadRank(User u, int chara)
		{
			return Maps(chara).Count(m => Complete(u, m));
		}

		// the quest_type of an area key "quest-area"
		public int QuestType(string area)
		{
			Row q = Master.Find("quest", r => r.S("quest_id") == area.Split('-')[0]);
			return q == null ? 0 : q.I("quest_type");
		}

		public static bool Now(DateTime begin, DateTime end)
		{
			DateTime now = DateTime.Now;
			return begin <= now && (end == DateTime.MinValue || now < end);
		}
	}
}
