using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LitJson;
using UnityEngine;
using Xunit;

// The jobs with other players: the tag battle's room, friends, the Weldaren platform, push.
public class SocialTest
{
	const string Tag = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/TagBattleMenuTop";

	// J1: another player leads an open room on the tag quest (his socket stands for his run); the player finds it with the
	// leader's card, joins with his team, and what the player's side sends reaches the leader through the room.
	[Fact]
	public void JoinsATagRoomAndReachesTheLeader()
	{
		using GameServer.Server server = Play.Home();
		GameServer.User leader;
		lock (server.State)
		{
			leader = server.State.Create("ret0002", "ケン", 1);
			server.State.TagRooms.Add(new GameServer.TagRoom { RoomKey = "room1", UserId = leader.user_id, SpecialId = 4001, QuestId = 4001, AreaNumber = 1, CardId = 101001013, ConnectionType = 2, Open = true });
		}
		var got = new ConcurrentQueue<JsonData>();
		var socket = new SocketIOClient.Client("ws" + server.Url.Substring(4) + "/Tag/room1");
		socket.Message += (s, e) => got.Enqueue(JsonMapper.ToObject((string)JsonMapper.ToObject(e.Message.MessageText)["args"][0]));
		socket.Connect();
		socket.Send("{\"api\":\"Entry\",\"login_id\":\"ret0002\",\"owner_user_id\":" + leader.user_id + ",\"modify\":\"room1\"}");

		Runner.Send("MainRoot/MainObject", "OnButtonTagMode", null);
		Runner.Idle();
		Runner.Tap(Tag + "/Panel(Top)/ButtonJoin");
		Runner.Idle();
		Runner.Frames(100);
		string item = Tag + "/Panel(WaitingList)/PanelList/UIGrid/Item_000";
		Assert.Equal("ケン", Runner.Find(item + "/LabelUserName").GetComponent<UILabel>().text);
		Assert.Equal(101001013L, Runner.Find(item + "/CardFace").GetComponent<CardFace>().cardInfo.cardID);
		Assert.Null(GameObject.Find(Tag + "/Panel(WaitingList)/PanelList/UIGrid/Item_001"));

		Runner.Tap(item);
		Runner.Idle();
		Runner.Tap("MainRoot/UI Root (2D)/DialogCamera/Panel(DeckSelect)/Window/Button_Ok");
		for (int i = 0; i < 300 && !got.Any(m => (string)m["api"] == "Send"); i++)
		{
			Runner.Frames(1);
			Thread.Sleep(10);
		}
		socket.Dispose();
		Assert.Contains(got, m => (string)m["api"] == "ResEntry" && (int)m["status"] == 0);
		Assert.Contains(got, m => (string)m["api"] == "Entry" && (int)m["user_id"] == 100000010);
		JsonData sent = got.First(m => (string)m["api"] == "Send");
		Assert.Equal(100000010, (int)JsonMapper.ToObject((string)sent["msg"])["UserInfo"]["UserId"]);
	}

	// J1: the partner's run has no /Quest/Begin of its own: the leader's begin with him lets his clear after the battle count.
	[Fact]
	public void ThePartnerClearsTheTagQuestTheLeaderBegan()
	{
		using GameServer.Server server = Play.Home();
		lock (server.State)
		{
			server.State.Create("ret0002", "ケン", 1);
		}
		using var leader = new System.Net.Http.HttpClient();
		leader.PostAsync(server.Url + "/User/UserLogin", new System.Net.Http.FormUrlEncodedContent(new[] { KeyValuePair.Create("login_id", "ret0002") })).Result.Dispose();
		leader.PostAsync(server.Url + "/Quest/Begin", new System.Net.Http.FormUrlEncodedContent(new[] { KeyValuePair.Create("quest_id", "4001"),
			KeyValuePair.Create("area_number", "1"), KeyValuePair.Create("tag_user_id", "100000010") })).Result.Dispose();
		int code = -1;
		Sollavo.Lib.Web.Response.Quest.ClearResponse cleared = null;
		main.mainObj.StartCoroutine(Sollavo.Lib.Web.Api.Quest.Clear.Call((c, r) => { code = c; cleared = r; }, 4001, 1, 1, "{}"));
		Runner.Idle();
		Assert.Equal(0, code);
		Assert.Equal(1, cleared.isFirstClear);
		Assert.Equal(2, server.State.ById(100000010).areas["4001-1"]);
	}

	const string Friend = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)";

	// Friends of the player, on the server: each with the player as a friend too.
	static GameServer.User[] Friends(GameServer.Server server, params string[] names)
	{
		lock (server.State)
		{
			GameServer.User me = server.State.ById(100000010);
			return names.Select((name, i) =>
			{
				GameServer.User f = server.State.Create("friend" + i, name, 1);
				f.friends[me.user_id] = me.friends[f.user_id] = 1;
				return f;
			}).ToArray();
		}
	}

	// K1: a cheer to a friend shows and gives the client's points to both.
	[Fact]
	public void CheersAFriendWithTheClientsPoints()
	{
		using GameServer.Server server = Play.Home();
		GameServer.User[] friends = Friends(server, "ケン", "春麗");
		int before = server.State.ById(100000010).Cur(3);
		Runner.Send("MainRoot/MainObject", "OnButtonFriend", null);
		Runner.Idle();
		Runner.Tap(Friend + "/Panel(Menu00FriendTop)/Button01FriendList");
		Runner.Idle();
		Assert.Equal("春麗", Runner.Find(Friend + "/Panel(Menu10FriendList)/UITable/FriendItem01/PlayerBoxInfo/PlayerInfo/PlayerName").GetComponent<UILabel>().text);
		Runner.Tap(Friend + "/Panel(Menu10FriendList)/UITable/FriendItem01");
		Runner.Idle();
		Assert.Equal("2フレンドポイント獲得", Runner.Find(Friend + "/Panel(Menu12Cheer)/GetPtNum").GetComponent<UILabel>().text);
		Assert.Equal(before + 2, server.State.ById(100000010).Cur(3));
		Assert.Equal(2, friends[1].Cur(3) - friends[0].Cur(3));
	}

	// K1: a player's id typed into the search finds him, and a request is sent to him; an unknown id finds no one.
	[Fact]
	public void FindsAPlayerByIdAndAsksHim()
	{
		using GameServer.Server server = Play.Home();
		GameServer.User other;
		lock (server.State)
		{
			other = server.State.Create("ret0005", "ダルシム", 1);
		}
		Runner.Send("MainRoot/MainObject", "OnButtonFriend", null);
		Runner.Idle();
		Runner.Tap(Friend + "/Panel(Menu00FriendTop)/Button04SeachFriendID");
		Runner.TypeText(Friend + "/Panel(Menu40SeachFriendID)/Input", "100000099");
		Runner.Tap(Friend + "/Panel(Menu40SeachFriendID)/offset_button");
		Runner.Idle();
		Assert.Equal("ユーザーが見つかりません。", Runner.Find("MainRoot/UI Root (2D)/DialogCamera/Panel(Menu99Dialog1)/message").GetComponent<UILabel>().text);
		Runner.Tap("MainRoot/UI Root (2D)/DialogCamera/Panel(Menu99Dialog1)/Button_Back");
		Runner.Find(Friend + "/Panel(Menu40SeachFriendID)/Input").GetComponent<UIInput>().text = "";
		Runner.TypeText(Friend + "/Panel(Menu40SeachFriendID)/Input", other.user_id.ToString());
		Runner.Tap(Friend + "/Panel(Menu40SeachFriendID)/offset_button");
		Runner.Idle();
		Assert.Equal("ダルシム", Runner.Find(Friend + "/Panel(Menu31ApplyFriendRequest)/PlayerBoxInfoAll/PlayerBoxInfo/PlayerInfo/PlayerName").GetComponent<UILabel>().text);
		Runner.Tap(Friend + "/Panel(Menu31ApplyFriendRequest)/Button_Yes");
		Runner.Idle();
		Assert.Equal("ダルシムさんにフレンド申請しました。", Runner.Find(Friend + "/Panel(Menu41FriendDialog)/message_continue").GetComponent<UILabel>().text);
		Assert.Equal(2, server.State.ById(100000010).friends[other.user_id]);
	}

	// K2: signed in on the platform, the Captomo friend list opened twice shows each platform friend once; a trophy's
	// reward claimed shows, and the server holds the trophy and gives its gems as free ones.
	[Fact]
	public void WeldarenFriendsListedOnceEachTimeAndATrophyClaimed()
	{
		Weldaren.WeldarenFront.Reset();
		ForgetWeldaren();
		using GameServer.Server server = Play.Home();
		const string Menu = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/";
		Runner.Send("MainRoot/MainObject", "OnButtonCOGCA", null);
		Runner.Idle();
		Runner.Tap(Menu + "Panel(WeldarenCP)/Button_Yes");
		Play.Until("Panel(Menu99WeldarenLogin)");
		Runner.TypeText(Menu + "Panel(Menu99WeldarenLogin)/Button_IDPW/InputID", "player");
		Runner.TypeText(Menu + "Panel(Menu99WeldarenLogin)/Button_IDPW/InputPass", "password");
		Runner.Tap(Menu + "Panel(Menu99WeldarenLogin)/ButtonLogin");
		Play.Until("Panel(Menu99WeldarenHome)");
		Runner.Tap(Menu + "Panel(Menu99WeldarenHome)/ButtonCaptomo");
		Play.Until("Panel(Menu99WeldarenCaptomoTop)");
		for (int i = 0; i < 2; i++)
		{
			Runner.Tap(Menu + "Panel(Menu99WeldarenCaptomoTop)/ButtonCaptomoList");
			Runner.Idle();
			Transform list = Runner.Find(Menu + "Panel(Menu99WeldarenCaptomoList01)/UIList").transform;
			Assert.Equal(new[] { "ソラ", "リク" }, list.Cast<Transform>().Where(c => c.gameObject.activeSelf)
				.Select(c => c.Find("LabelName_" + c.name.Substring("Button_".Length)).GetComponent<UILabel>().text));
			Runner.Tap(Menu + "Panel(Menu99WeldarenCaptomoList01)/Button_Back");
			Runner.Idle();
		}
		Runner.Tap(Menu + "Panel(Menu99WeldarenCaptomoTop)/Button_Back");
		Play.Until("Panel(Menu99WeldarenHome)");
		Runner.Tap(Menu + "Panel(Menu99WeldarenHome)/ButtonCaptrophy");
		Play.Until("003_Item");
		Runner.Tap(Menu + "Panel(Captrophy)/PanelCaptrophy/UIList/003_Item/Btn");
		string trophy = Menu + "Panel(AchieveConditions)/PanelCaptrophy/UIList/103_Item/";
		Assert.Equal("x5", Runner.Find(trophy + "LabelRewardAmount").GetComponent<UILabel>().text);
		Runner.Tap(trophy + "Btn");
		Assert.Contains("ジェム×5", Play.Until("Panel(CaptrophyClear)"));
		Assert.Contains(11, server.State.ById(100000010).achievements);
		Assert.Equal(5, server.State.ById(100000010).bonus_gem);
		ForgetWeldaren();
	}

	// The platform sign-in the game saved and the one it holds (a start reads the saved one in and never empties what it
	// holds, so one an earlier run or the host saved would stay): a later start is signed out.
	static void ForgetWeldaren()
	{
		WeldarenFunc.DisposeFunc();
		string saved = System.IO.Path.Combine(Application.persistentDataPath, "Weldaren");
		if (System.IO.Directory.Exists(saved))
		{
			System.IO.Directory.Delete(saved, true);
		}
	}

	// K3: at start the device registers for push, and the server keeps the device.
	[Fact]
	public void TheDeviceRegistersForPushAtStart()
	{
		using GameServer.Server server = Play.Home();
		Assert.Contains(SystemInfo.deviceUniqueIdentifier, server.State.ById(100000010).devices);
	}
}
