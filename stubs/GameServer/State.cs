// The stand-in server's in-memory state: users with their cards, decks, currencies and presents. A run or a test
// may seed it from a JSON file it names (State.Load), to start as a returning player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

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
	}

	public sealed class User
	{
		public int user_id { get; set; }
		public string login_id { get; set; }
		public string user_name { get; set; }
		public int zip_id { get; set; }
		public int user_level { get; set; } = 1;
		public int user_exp { get; set; }
		public int stamina_point { get; set; } = 20;
		public int max_stamina_point { get; set; } = 20;
		public int battle_point { get; set; } = 3;
		public int max_battle_point { get; set; } = 3;
		public int deck_id { get; set; }
		public int normal_gem { get; set; }
		public int bonus_gem { get; set; } = 50;
		public int zenny { get; set; } = 1000;
		public int friend_point { get; set; }
		public int login_num { get; set; }
		public int account_level { get; set; } = 1;
		public int tutorial_step { get; set; }
		public bool tutorial_end { get; set; }
		public List<Card> cards { get; set; } = new List<Card>();
		// deck_id -> [set][row][col] user_card_id (0: empty)
		public Dictionary<int, int[][][]> decks { get; set; } = new Dictionary<int, int[][][]>();
		public Dictionary<int, int> currency { get; set; } = new Dictionary<int, int>();
		public List<int> friends { get; set; } = new List<int>();
		public string session;

		public Card AddCard(long card_id)
		{
			int id = cards.Count == 0 ? 1 : cards[cards.Count - 1].user_card_id + 1;
			var card = new Card { user_card_id = id, card_id = card_id };
			cards.Add(card);
			return card;
		}
	}

	public sealed class State
	{
		public List<User> Users { get; set; } = new List<User>();
		// The cards a new account starts with (the tutorial's fighters).
		public List<long> StarterCards { get; set; } = new List<long> { 101001011, 101002011, 101003011, 101015011, 101001012 };

		public static State Load(string path)
		{
			return JsonSerializer.Deserialize<State>(File.ReadAllText(path));
		}

		public User ByLogin(string login_id)
		{
			return Users.Find(u => u.login_id == login_id);
		}

		public User BySession(string session)
		{
			return Users.Find(u => u.session == session);
		}

		public User Create(string name, int zip_id)
		{
			var user = new User { user_id = 1000 + Users.Count + 1, login_id = Guid.NewGuid().ToString("N"), user_name = name, zip_id = zip_id };
			foreach (long card in StarterCards)
			{
				user.AddCard(card);
			}
			user.decks[0] = new[] { new[] { new[] { 1, 2, 3, 4 }, new int[4], new int[4] } };
			Users.Add(user);
			return user;
		}
	}
}
