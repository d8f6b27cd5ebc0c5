// Stand-in for the Weldaren platform's front API (the frontapi host, which WeldarenFunc's setting points at this
// machine): the platform's state in memory, and the answer to each API path the game calls, built from that state
// and the request. The state: the account the game signs in with (Me: cog id and password, nickname, icon), other
// users, Me's friends and the friend requests Me received and sent, a one-to-one chat group with each friend, the
// platform's contents, the invitations Me received and sent, Me's notification settings, and the trophies (the
// achievements of each content; those that another content rewards carry their rewards), with, for each content,
// the achievements whose reward it has handed out. Reset() puts back the first state. An answer has code 20000,
// or the platform's error code that the game's menus handle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Weldaren
{
	public static class WeldarenFront
	{
		public const int OK = 20000, BadRequest = 40001, SessionError = 41003, AlreadyRequested = 42002, Pending = 43002,
			RequestGone = 43003, NotFriend = 43004, InviteLimit = 43016, AlreadyReleased = 43024, LoginFailed = 53001;
		const int FriendLimit = 100, RequestLimit = 100, InviteMax = 10, IconCount = 8;

		public class User
		{
			public string unique_id, nickname, cog_id, password;
			public int icon_id;
			public Dictionary<string, string> game_keys = new Dictionary<string, string>();
		}

		public class Friend
		{
			public string unique_id, since;
			public int attribute = 1;
		}

		public class Chat
		{
			public int chat_id;
			public string unique_id, message, created_at;
		}

		public class Group
		{
			public string id, created_at;
			public int visible = 1, read_chat_id;
			public List<Chat> chats = new List<Chat>();
		}

		public class Content
		{
			public string content_id, content_name, content_fullname, tag_name, tag_fullname, comment = "", appdata = "";
			public int tag_id, alive = 1;
		}

		public class Invite
		{
			public string unique_id, content_id, message, created_at;
		}

		public class Reward
		{
			public string type, id;
			public int amount;
		}

		public class Trophy
		{
			public string content_id, achievement_detail, achievement_text, start_at = "", end_at = "", reward_name, reward_detail;
			public int achievement_id, category = 1, alive = 1, difficulty = 1, indefinite_flag;
			public bool achieved;
			public List<Reward> reward_data;
		}

		public static string Host = "127.0.0.1", BaseUrl = "http://127.0.0.1:80";
		public static int Port = 80;
		public static User Me;
		public static readonly Dictionary<string, User> Users = new Dictionary<string, User>();
		public static readonly List<Friend> Friends = new List<Friend>(), Received = new List<Friend>(), Sent = new List<Friend>();
		public static readonly List<Group> Groups = new List<Group>();
		public static readonly List<Content> Contents = new List<Content>();
		public static readonly List<Invite> Invites = new List<Invite>(), Invited = new List<Invite>();
		public static readonly Dictionary<string, int> Notify = new Dictionary<string, int>();
		public static readonly List<Trophy> Trophies = new List<Trophy>();
		public static readonly Dictionary<string, HashSet<int>> Handed = new Dictionary<string, HashSet<int>>();
		internal static readonly List<WeldarenApi> Sockets = new List<WeldarenApi>();

		static WeldarenFront()
		{
			Reset();
		}

		public static void Reset()
		{
			Users.Clear();
			Friends.Clear();
			Received.Clear();
			Sent.Clear();
			Groups.Clear();
			Contents.Clear();
			Invites.Clear();
			Invited.Clear();
			Notify.Clear();
			Trophies.Clear();
			Handed.Clear();
			Sockets.Clear();
			Me = AddUser("WLD0000001", "プレイヤー", 1);
			Me.cog_id = "player";
			Me.password = "password";
			AddUser("WLD0000002", "ソラ", 2);
			AddUser("WLD0000003", "リク", 3);
			AddUser("WLD0000004", "カイ", 4);
			AddUser("WLD0000005", "ミナ", 5);
			AddFriend("WLD0000002", Time(-72));
			AddFriend("WLD0000003", Time(-30));
			Received.Add(new Friend { unique_id = "WLD0000004", since = Time(-3) });
			Post(Groups[0], "WLD0000002", "よろしく！", Time(-48));
			Post(Groups[0], Me.unique_id, "こちらこそ、よろしく。", Time(-47));
			Post(Groups[0], "WLD0000002", "今日もバトルしよう", Time(-2));
			Groups[0].read_chat_id = 2;
			Contents.Add(new Content { content_id = "APP_SFBATTLE", content_name = "SFBATTLE", content_fullname = "SF BATTLE", tag_id = 8, tag_name = "SFB", tag_fullname = "SF BATTLE" });
			Contents.Add(new Content { content_id = "APP_PUZZLE", content_name = "PUZZLE", content_fullname = "Weldaren Puzzle", tag_id = 9, tag_name = "PZL", tag_fullname = "Weldaren Puzzle" });
			Invites.Add(new Invite { unique_id = "WLD0000003", content_id = "APP_PUZZLE", message = "一緒に遊ぼう！", created_at = Time(-5) });
			foreach (string key in new[] { "all", "profile", "friend", "timeline", "chat", "game" })
			{
				Notify[key] = 1;
			}
			Trophies.Add(new Trophy { content_id = "APP_SFBATTLE", achievement_id = 1, achievement_text = "はじめての勝利", achievement_detail = "バトルに1回勝利する", achieved = true });
			Trophies.Add(new Trophy { content_id = "APP_SFBATTLE", achievement_id = 2, achievement_text = "10連勝", achievement_detail = "バトルに10回続けて勝利する", difficulty = 3 });
			Trophies.Add(new Trophy { content_id = "APP_PUZZLE", achievement_id = 11, achievement_text = "ステージ1クリア", achievement_detail = "ステージ1をクリアする", achieved = true,
				reward_name = "ジェム", reward_detail = "ジェム×5", reward_data = new List<Reward> { new Reward { type = "2", id = "1", amount = 5 } } });
			Trophies.Add(new Trophy { content_id = "APP_PUZZLE", achievement_id = 12, achievement_text = "ステージ10クリア", achievement_detail = "ステージ10をクリアする", difficulty = 2, achieved = true,
				indefinite_flag = 1, start_at = Time(-24 * 7), end_at = Time(24 * 30),
				reward_name = "ジェム", reward_detail = "ジェム×10", reward_data = new List<Reward> { new Reward { type = "2", id = "1", amount = 10 } } });
		}

		static User AddUser(string id, string nickname, int icon)
		{
			return Users[id] = new User { unique_id = id, nickname = nickname, icon_id = icon };
		}

		static void AddFriend(string id, string since)
		{
			Friends.Add(new Friend { unique_id = id, since = since });
			Groups.Add(new Group { id = id, created_at = since });
		}

		static Chat Post(Group group, string from, string message, string at)
		{
			Chat chat = new Chat { chat_id = LastChat(group) + 1, unique_id = from, message = message, created_at = at };
			group.chats.Add(chat);
			return chat;
		}

		// A key of Me's session, derived from the account so that it outlives the process.
		public static string Key(string kind)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(kind + ":" + Me.cog_id + ":" + Me.password));
			return Convert.ToHexString(hash, 0, 16).ToLowerInvariant();
		}

		public static Dictionary<string, object> Ok(string api)
		{
			return new Dictionary<string, object> { { "api", api }, { "result", "ok" }, { "code", OK }, { "detail_message", "" }, { "datetime", Time(0) } };
		}

		public static Dictionary<string, object> Error(string api, int code)
		{
			return new Dictionary<string, object> { { "api", api }, { "result", "ng" }, { "code", code }, { "detail_message", "error " + code }, { "datetime", Time(0) } };
		}

		// The answer to one API path, or null for a path the front does not have.
		internal static Dictionary<string, object> Call(string api, IDictionary<string, object> p, WeldarenApi client)
		{
			Dictionary<string, object> a = Ok(api);
			string uid = Str(p, "unique_id");
			Friend friend = Friends.Find(f => f.unique_id == uid);
			Group group = Groups.Find(g => g.id == Str(p, "id"));
			switch (api)
			{
			case "/profile":
				if (uid != null && !Users.ContainsKey(uid))
				{
					return Error(api, BadRequest);
				}
				Profile(a, uid == null ? Me : Users[uid]);
				break;
			case "/profile/modify":
				int icon = Int(p, "icon_id", Me.icon_id);
				if (icon < 1 || icon > IconCount)
				{
					return Error(api, BadRequest);
				}
				Me.icon_id = icon;
				Me.nickname = Str(p, "nickname") ?? Me.nickname;
				Profile(a, Me);
				break;
			case "/resource/preset/total":
				a["total"] = IconCount;
				break;
			case "/resource/preset/list":
				List<int> icons = new List<int>();
				for (int i = 1; i <= IconCount; i++)
				{
					icons.Add(i);
				}
				a["resources"] = Page(icons, p, a).ConvertAll(i => new { resource_id = i.ToString(), resource_url = IconUrl(i) });
				break;
			case "/friend/request":
				if (uid == null || uid == Me.unique_id || !Users.ContainsKey(uid))
				{
					return Error(api, BadRequest);
				}
				if (friend != null || Sent.Exists(f => f.unique_id == uid))
				{
					return Error(api, AlreadyRequested);
				}
				if (Received.Exists(f => f.unique_id == uid))
				{
					return Error(api, Pending);
				}
				Sent.Add(new Friend { unique_id = uid, since = Time(0) });
				a["friend_total"] = Friends.Count;
				a["friend_limit"] = FriendLimit;
				a["request_total"] = Sent.Count;
				a["request_limit"] = RequestLimit;
				break;
			case "/friend/request/receive/list":
				a["friend_request_receives"] = Page(Received, p, a).ConvertAll(f => Person(f.unique_id, "request_at", f.since));
				break;
			case "/friend/request/reply":
				Friend request = Received.Find(f => f.unique_id == uid);
				if (request == null)
				{
					return Error(api, RequestGone);
				}
				if (Str(p, "reply") != "0")
				{
					Received.Remove(request);
				}
				if (Str(p, "reply") == "1" && friend == null)
				{
					AddFriend(uid, Time(0));
				}
				break;
			case "/friend/total":
				a["total"] = Friends.Count;
				break;
			case "/friend/list":
				a["friends"] = Page(Friends, p, a).ConvertAll(f => Person(f.unique_id, "accord_at", f.since, "attribute", f.attribute));
				break;
			case "/friend/attribute":
				if (friend == null)
				{
					return Error(api, NotFriend);
				}
				friend.attribute = Int(p, "attribute", friend.attribute);
				break;
			case "/friend/release":
				if (friend == null)
				{
					return Error(api, AlreadyReleased);
				}
				Friends.Remove(friend);
				Groups.RemoveAll(g => g.id == uid);
				break;
			case "/content/total":
				a["total"] = Contents.Count;
				break;
			case "/content/list":
				a["contents"] = Page(Contents, p, a);
				break;
			case "/content/invite/available/list":
				List<Friend> open = Friends.FindAll(f => !Invited.Exists(i => i.unique_id == f.unique_id));
				a["content_invites"] = Page(open, p, a).ConvertAll(f => Person(f.unique_id));
				break;
			case "/content/invite":
				if (friend == null)
				{
					return Error(api, NotFriend);
				}
				if (Invited.Count >= InviteMax)
				{
					return Error(api, InviteLimit);
				}
				Invited.Add(new Invite { unique_id = uid, content_id = Str(p, "content_id"), message = Str(p, "message"), created_at = Time(0) });
				break;
			case "/content/invite/total":
				a["total"] = Invites.Count;
				break;
			case "/content/invite/list":
				a["content_invites"] = Page(Invites, p, a).ConvertAll(i => Person(i.unique_id, "content_id", i.content_id, "message", i.message, "created_at", i.created_at));
				break;
			case "/content/invite/remove":
				if (Invites.RemoveAll(i => i.unique_id == uid && i.content_id == Str(p, "content_id")) == 0)
				{
					return Error(api, BadRequest);
				}
				break;
			case "/notify/device/setting":
				foreach (KeyValuePair<string, int> n in Notify)
				{
					a[n.Key] = n.Value;
				}
				break;
			case "/notify/device/setting/modify":
				foreach (string key in new List<string>(Notify.Keys))
				{
					Notify[key] = Int(p, key, Notify[key]);
				}
				break;
			case "/chat/group/total":
				a["total"] = Groups.Count;
				break;
			case "/chat/group/list":
				a["groups"] = Page(Groups, p, a).ConvertAll(g => new
				{
					id_type = 1, g.id, g.visible, group_name = Users[g.id].nickname, owner_icon = IconUrl(Users[g.id].icon_id),
					last_chat_id = LastChat(g), g.read_chat_id, updated_at = g.chats.Count > 0 ? g.chats[g.chats.Count - 1].created_at : g.created_at
				});
				break;
			case "/chat/last_id":
			case "/chat/list":
			case "/chat/read":
			case "/chat/send":
				if (group == null)
				{
					return Error(api, BadRequest);
				}
				if (api == "/chat/last_id")
				{
					a["last_chat_id"] = LastChat(group);
				}
				else if (api == "/chat/list")
				{
					List<Chat> chats = group.chats.FindAll(c => c.chat_id >= Int(p, "offset_id", 1));
					chats = chats.GetRange(0, Math.Min(chats.Count, Int(p, "count", chats.Count)));
					a["group_name"] = Users[group.id].nickname;
					a["count"] = chats.Count;
					a["chats"] = chats.ConvertAll(Record);
				}
				else if (api == "/chat/read")
				{
					group.read_chat_id = Math.Max(group.read_chat_id, Math.Min(LastChat(group), Int(p, "chat_id", 0)));
				}
				else
				{
					Chat chat = Post(group, Me.unique_id, Str(p, "message") ?? "", Time(0));
					a["chat_id"] = chat.chat_id;
					Dictionary<string, object> push = Ok("/chat/push");
					push["count"] = 1;
					push["chats"] = new[] { Record(chat) };
					Sockets.ForEach(s => s.Push(push));
				}
				break;
			case "/resource/wsserver/list":
				a["total"] = 1;
				a["wsservers"] = new[] { new { host = Host, port = Port, path = "/ws" } };
				break;
			case "/user/content/setgamekey":
				Me.game_keys[client.contentId ?? ""] = Str(p, "game_key") ?? "";
				break;
			case "/content/download/urllist":
				a["total"] = Contents.Count;
				a["url_list"] = Contents.ConvertAll(c => new { c.content_id, platform_id = client.platformId, c.alive, dl_url = BaseUrl + "/content/" + c.content_id, crossing_flag = 0 });
				break;
			case "/content/achievement":
				a["achievement"] = Bits(Str(p, "content_id"));
				break;
			case "/content/achievement/relation":
			case "/content/achievement/list":
				bool relation = api.EndsWith("relation");
				List<Trophy> trophies = Trophies.FindAll(t => (relation ? t.reward_data != null : t.content_id == Str(p, "content_id"))
					&& (Int(p, "alive", 0) == 0 || t.alive == 1) && (Int(p, "category", 0) == 0 || t.category == Int(p, "category", 0)));
				a["echo"] = new { offset = Int(p, "offset", 0).ToString(), count = Int(p, "count", trophies.Count).ToString() };
				a["achievement"] = Page(trophies, p, a).ConvertAll(t => relation ? (object)Relation(t) : new
				{
					t.achievement_id, t.achievement_detail, t.achievement_text, t.category, t.alive, t.difficulty, icon_url = TrophyUrl(t),
					t.indefinite_flag, t.start_at, t.end_at, bit = t.achieved ? 1 : 0
				});
				break;
			default:
				return null;
			}
			return a;
		}

		static object Relation(Trophy t)
		{
			Content c = Contents.Find(x => x.content_id == t.content_id);
			return new
			{
				t.content_id, c.content_name, c.content_fullname, t.achievement_id, t.achievement_detail, t.achievement_text, t.category, t.alive,
				t.difficulty, icon_url = TrophyUrl(t), t.indefinite_flag, t.start_at, t.end_at, t.reward_name, t.reward_detail,
				reward_count = t.reward_data.Count, t.reward_data, bit = t.achieved ? 1 : 0
			};
		}

		static void Profile(Dictionary<string, object> a, User u)
		{
			a["unique_id"] = u.unique_id;
			a["nickname"] = u.nickname;
			a["icon"] = IconUrl(u.icon_id);
		}

		// A user's public record, with more fields given as name, value pairs.
		static Dictionary<string, object> Person(string id, params object[] more)
		{
			Dictionary<string, object> d = new Dictionary<string, object> { { "unique_id", id }, { "nickname", Users[id].nickname }, { "icon", IconUrl(Users[id].icon_id) } };
			for (int i = 0; i < more.Length; i += 2)
			{
				d[(string)more[i]] = more[i + 1];
			}
			return d;
		}

		static Dictionary<string, object> Record(Chat c)
		{
			return Person(c.unique_id, "chat_id", c.chat_id, "message", c.message, "created_at", c.created_at);
		}

		static List<T> Page<T>(List<T> all, IDictionary<string, object> p, Dictionary<string, object> a)
		{
			int offset = Math.Min(Int(p, "offset", 0), all.Count);
			List<T> page = all.GetRange(offset, Math.Max(0, Math.Min(Int(p, "count", all.Count), all.Count - offset)));
			a["total"] = all.Count;
			a["count"] = page.Count;
			return page;
		}

		// The achievements whose reward the content has handed out, as the platform's bit string (bit n = achievement
		// n, lowest bit first, in URL-safe base64 without padding).
		static string Bits(string contentId)
		{
			byte[] bits = new byte[1];
			if (contentId != null && Handed.TryGetValue(contentId, out HashSet<int> ids))
			{
				foreach (int id in ids)
				{
					Array.Resize(ref bits, Math.Max(bits.Length, id / 8 + 1));
					bits[id / 8] |= (byte)(1 << (id % 8));
				}
			}
			return Convert.ToBase64String(bits).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		static int LastChat(Group g)
		{
			return g.chats.Count == 0 ? 0 : g.chats[g.chats.Count - 1].chat_id;
		}

		static string IconUrl(int icon)
		{
			return BaseUrl + "/resource/preset/" + icon + ".png";
		}

		static string TrophyUrl(Trophy t)
		{
			return BaseUrl + "/resource/achievement/" + t.content_id + "/" + t.achievement_id + ".png";
		}

		static string Time(int hours)
		{
			return DateTime.Now.AddHours(hours).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		static string Str(IDictionary<string, object> p, string key)
		{
			return p.TryGetValue(key, out object v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : null;
		}

		static int Int(IDictionary<string, object> p, string key, int otherwise)
		{
			string s = Str(p, key);
			return s == null ? otherwise : int.Parse(s, CultureInfo.InvariantCulture);
		}
	}
}
