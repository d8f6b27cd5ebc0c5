using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The jobs with other players: the tag battle's room, friends, the Weldaren platform, push.
public class SocialTest
{
	const string Tag = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/TagBattleMenuTop";

	// Two runs of the host on one server, each player with two fighters: the leader here recruits on the tag quest, the partner's
	// run joins his room from the list; both play the battle to its result and clear the area, and the leader then asks the partner
	// to be his friend from the dialog after it.
	[Fact]
	public void TwoRunsPlayTheTagBattleToItsResult()
	{
		using GameServer.Server server = Play.Home("\"cards\":[{\"user_card_id\":1,\"card_id\":101001013},{\"user_card_id\":2,\"card_id\":101002011}],"
			+ "\"decks\":{\"1\":[[1,1,0,0],[2,2,0,0],[0,0,0,0]]}");
		GameServer.User partner;
		lock (server.State)
		{
			partner = server.State.Create("ret0002", "ケン", 1);
			partner.game_step = 99;
			partner.decks[1][2] = new int[4]; // two of the new player's three fighters
		}
		using var run = new SecondRun(server.Url, "ret0002");
		run.Ask("idle", "tap " + Play.TouchScreen, "idle", "tap " + Play.Dialog + "Panel(LoginBonus)(Clone)", "idle", "send MainRoot/MainObject OnButtonTagMode", "idle");
		Runner.Send("MainRoot/MainObject", "OnButtonTagMode", null);
		Runner.Idle();
		Play.Tap(Tag + "/Panel(Top)/ButtonRecruite");
		Play.Tap(Play.Menu + "Panel(Menu11Street)/offset_Panel/ScrollList/UITable/Street_GridItem:001:4001:4001/Button");
		Play.Tap(Play.Menu + "Panel(Menu12Area_new)/offset_Panel/ScrollList/UITable/Area_GridItem:99999999/Button");
		Play.Tap(Play.Dialog + "Panel(DeckSelect)/Window/Button_Ok");

		string his = run.Ask("tap " + Tag + "/Panel(Top)/ButtonJoin", "idle");
		for (int i = 0; i < 50 && !his.Contains("Item_000"); i++)
		{
			his = run.Ask("frames 20");
		}
		run.Ask("tap " + Tag + "/Panel(WaitingList)/PanelList/UIGrid/Item_000", "idle", "tap " + Play.Dialog + "Panel(DeckSelect)/Window/Button_Ok", "idle");
		string start = Tag + "/Panel(Waiting)/ButtonBattleStart/SpriteBackground";
		for (int i = 0; i < 50 && GameObject.Find(start) == null; i++)
		{
			Runner.Frames(20);
			run.Ask();
		}
		Runner.Tap(start);
		Runner.Idle();
		Runner.Tap(Play.Dialog + "Panel(Dialogue2)(Clone)/Button_A/Background");
		Runner.Idle();

		// the two runs take turns: each taps its attacker when the battle asks for one, until both show the result
		string mine = "";
		for (int i = 0; i < 200 && !(mine.Contains("バトル結果") && his.Contains("バトル結果")); i++)
		{
			if (GameObject.Find(Play.Card) != null)
			{
				Runner.Tap(Play.Card);
			}
			Runner.Frames(20);
			mine = Runner.Screen();
			his = run.Ask(his.Contains("CARD_ATK_1") ? "tap " + Play.Card : "frames 1");
		}
		Assert.Contains("\"バトル結果\"", mine);
		Assert.Contains("\"バトル結果\"", his);
		Assert.Equal(2, server.State.ById(100000010).areas["4001-1"]);
		Assert.Equal(2, partner.areas["4001-1"]);

		Play.Until("OnButtonRequest", Play.Dialog + "Panel(Menu91BattleResult)(Clone)/Button_Back");
		Runner.Tap(Tag + "/Panel(FriendRequestDialog)/ButtonRequest");
		Runner.Idle();
		Assert.Equal(3, partner.friends[100000010]);
	}

	// A second run of the host (the built Host.dll beside the tests) on the test's server, as the player whose login it is given, in a
	// folder of its own: Ask writes it typed commands and answers what it printed, its screen then, up to the idle that ends them.
	sealed class SecondRun : System.IDisposable
	{
		readonly string folder = Directory.CreateTempSubdirectory("partner").FullName;
		readonly Process process;

		public SecondRun(string url, string login_id)
		{
			File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), "s login_id " + login_id + "\ns AgreementDispVersion " + GameSetting.ClientVersion + "\n");
			var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(System.AppContext.BaseDirectory, "Host.dll") + "\"")
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, StandardOutputEncoding = Encoding.UTF8,
			};
			start.Environment["GAME_SERVER_URL"] = url;
			start.Environment["UNITY_PREFS_DIR"] = start.Environment["UNITY_DATA_DIR"] = folder;
			process = Process.Start(start);
			process.ErrorDataReceived += (s, e) => { }; // the game's log
			process.BeginErrorReadLine();
		}

		public string Ask(params string[] commands)
		{
			var said = new StringBuilder();
			foreach (string command in commands.Append("screen").Append("idle"))
			{
				process.StandardInput.WriteLine(command);
			}
			for (int idles = commands.Count(c => c == "idle") + 1; idles > 0;)
			{
				var line = process.StandardOutput.ReadLineAsync();
				Assert.True(line.Wait(120000) && line.Result != null, "the second run answers");
				said.AppendLine(line.Result);
				idles -= Regex.IsMatch(line.Result, @"^idle \d+ frames$") ? 1 : 0;
			}
			return said.ToString();
		}

		public void Dispose()
		{
			process.Kill(true);
			process.WaitForExit();
			process.Dispose();
			Directory.Delete(folder, true);
		}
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

	// A cheer to a friend shows and gives the client's points to both.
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

	// A player's id typed into the search finds him, and a request is sent to him; an unknown id finds no one.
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

	// A request the player sent is withdrawn from the list of those pending, and the server forgets it.
	[Fact]
	public void ASentRequestIsWithdrawn()
	{
		using GameServer.Server server = Play.Home();
		GameServer.User me, other;
		lock (server.State)
		{
			me = server.State.ById(100000010);
			other = server.State.Create("ret0005", "ダルシム", 1);
			me.friends[other.user_id] = 2;
			other.friends[me.user_id] = 3;
		}
		Runner.Send("MainRoot/MainObject", "OnButtonFriend", null);
		Runner.Idle();
		Runner.Tap(Friend + "/Panel(Menu00FriendTop)/Button03FriendRequest");
		Runner.Idle();
		Runner.Tap(Friend + "/Panel(Menu30FriendRequest)/Button_FriendRelease");
		Runner.Idle();
		Runner.Tap(Friend + "/Panel(Menu30FriendPendingList)/UITable/FriendItem00");
		Runner.Tap(Friend + "/Panel(Menu31ApplyFriendRequestCancel)/Button_Yes");
		Assert.Contains("message_continue  UILabel \"申請取消\"", Play.Until("Panel(Menu41FriendDialog)"));
		lock (server.State)
		{
			Assert.False(me.friends.ContainsKey(other.user_id));
			Assert.False(other.friends.ContainsKey(me.user_id));
		}
	}

	// Signed in on the platform, the Captomo friend list opened twice shows each platform friend once; a trophy's
	// reward claimed shows, and the server holds the trophy and gives its gems as free ones.
	[Fact]
	public void WeldarenFriendsListedOnceEachTimeAndATrophyClaimed()
	{
		using GameServer.Server server = SignedInToWeldaren();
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

	// The Captalk list shows the visible groups only: a hidden one (リク's) is left out, and the list is built.
	[Fact]
	public void TheCaptalkListLeavesOutAHiddenGroup()
	{
		using GameServer.Server server = SignedInToWeldaren();
		Weldaren.WeldarenFront.Groups[1].visible = 0;
		Runner.Tap(Menu + "Panel(Menu99WeldarenHome)/ButtonCaptalk");
		string list = Play.Until("Button_WLD0000002");
		Assert.Contains("\"ソラ\"", list);
		Assert.DoesNotContain("\"リク\"", list);
		ForgetWeldaren();
	}

	const string Menu = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/";

	// Started signed out of the platform, its menu opened and signed in: the platform's home.
	static GameServer.Server SignedInToWeldaren()
	{
		Weldaren.WeldarenFront.Reset();
		ForgetWeldaren();
		GameServer.Server server = Play.Home();
		Runner.Send("MainRoot/MainObject", "OnButtonCOGCA", null);
		Runner.Idle();
		Runner.Tap(Menu + "Panel(WeldarenCP)/Button_Yes");
		Play.Until("Panel(Menu99WeldarenLogin)");
		Runner.TypeText(Menu + "Panel(Menu99WeldarenLogin)/Button_IDPW/InputID", "player");
		Runner.TypeText(Menu + "Panel(Menu99WeldarenLogin)/Button_IDPW/InputPass", "password");
		Runner.Tap(Menu + "Panel(Menu99WeldarenLogin)/ButtonLogin");
		Play.Until("Panel(Menu99WeldarenHome)");
		return server;
	}

	// The platform sign-in the game saved and the one it holds (a start reads the saved one in and never empties what it
	// holds, so one an earlier run or the host saved would stay): a later start is signed out.
	static void ForgetWeldaren()
	{
		WeldarenFunc.DisposeFunc();
		string saved = Path.Combine(Application.persistentDataPath, "Weldaren");
		if (Directory.Exists(saved))
		{
			Directory.Delete(saved, true);
		}
	}

	// At start the device registers for push, and the server keeps the device.
	[Fact]
	public void TheDeviceRegistersForPushAtStart()
	{
		using GameServer.Server server = Play.Home();
		Assert.Contains(SystemInfo.deviceUniqueIdentifier, server.State.ById(100000010).devices);
	}
}
