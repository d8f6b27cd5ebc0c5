/*
 * Each test drives the running game through Runner against a GameServer.Server from Play, held in
 * a using block. Assertions read the text dump from Runner.Screen, the server's State,
 * PlayerPrefs, and World's records of opened pages and quit requests. Until polls frames in real
 * time for screens that wait on downloads, and Restart starts the program again on a saved State
 * so that one account can be followed across devices. Tests that change static settings set them
 * back afterwards.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

// The title scene's jobs as the host runs them: the opening, the terms, updates, asset bundles, migration and quitting.
public class TitleTest
{
	const string Title = "TitleRoot/UI Root (2D)/Camera/Anchor_Title02/PanelTitleEnd/MainTitle/";
	const string Migration = "TitleRoot/UI Root (2D)/Camera/Anchor_Migration/";
	const string Menu = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/";

	// Frames with real time between them (downloads take it), until the screen shows what is waited for.
	static string Until(string shown, List<string> seen = null)
	{
		string screen = "";
		// At most 6000 rounds with a 5 ms sleep each, which is at least 30 s of sleeping. If the
		// text never appears, the last screen is returned, so the caller's Assert.Contains fails
		// and shows it. An empty string matches at once and returns "" without running a frame.
		for (int i = 0; i < 6000 && !screen.Contains(shown); i++)
		{
			Thread.Sleep(5);
			Runner.Frames(1);
			screen = Runner.Screen();
			// Keeps every intermediate screen, so a caller can check states that flashed past,
			// such as a progress label.
			seen?.Add(screen);
		}
		return screen;
	}

	// Another start of the program against the same server state, as a device with its own prefs (none, or a login).
	static GameServer.Server Restart(GameServer.State state, string login)
	{
		World.Reset();
		// The main state is set back to MAIN before the new program start.
		main.state = (int)main.MAINSTATE.MAIN;
		PlayerPrefs.DeleteAll();
		if (login != null)
		{
			PlayerPrefs.SetString("login_id", login);
			// Storing the current client version matches what accepting the terms stores (see the
			// new-player test), so a login restart skips the terms. A null login leaves both keys
			// empty, and the player has to accept the terms again.
			PlayerPrefs.SetString("AgreementDispVersion", GameSetting.ClientVersion);
		}
		return Program.Start(state);
	}

	[Fact]
	public void TheOpeningPlaysAfterPreLoadAndATapSkipsItToTheTitle()
	{
		using (GameServer.Server server = Play.Start())
		{
			Runner.Frames(2);
			SceneTest opening = GameObject.Find("TitleRoot/MainObject").GetComponent<SfsTitle.Title2>().MovieScene;
			Assert.Null(GameObject.Find(Play.TouchScreen));
			// Bounded by Runner.IdleBound, and short 1 ms sleeps let real time pass until the
			// movie scene reaches OPENING. The touch screen must still be absent when it does.
			for (int i = 0; i < Runner.IdleBound && opening.now_scene < (int)SceneTest.SCENE.OPENING; i++)
			{
				Thread.Sleep(1);
				Runner.Frames(1);
			}
			Assert.Null(GameObject.Find(Play.TouchScreen));
			Runner.Tap("TitleRoot/UI Root (2D)/Camera/Anchor_Title02/MovieScene/OPENING");
			Runner.Frames(3);
			Assert.NotNull(GameObject.Find(Play.TouchScreen));
		}
	}

	[Fact]
	public void ANewPlayerAcceptsTheTermsAndGetsAnAccount()
	{
		using (GameServer.Server server = Play.Start())
		{
			// Removing both keys makes this device a new player, and the user count taken next is
			// the index at which the new account must appear.
			PlayerPrefs.DeleteKey("login_id");
			PlayerPrefs.DeleteKey("AgreementDispVersion");
			int users = server.State.Users.Count;
			Runner.Idle();
			Runner.Tap(Play.TouchScreen);
			Runner.Idle();
			Assert.Contains("text  UILabel \"利用規約\"", Runner.Screen());
			Runner.Tap("TitleRoot/UI Root (2D)/Camera/Anchor/Panel(Agreement)/Button_Yes");
			Runner.Idle();
			Assert.Equal(GameSetting.ClientVersion, PlayerPrefs.GetString("AgreementDispVersion"));
			Assert.Equal(users + 1, server.State.Users.Count);
			Assert.Equal(PlayerPrefs.GetString("login_id"), server.State.Users[users].login_id);
		}
	}

	[Fact]
	public void ANewResourceVersionSendsThePlayerToTheTitleAndANewClientVersionToTheStore()
	{
		using (GameServer.Server server = Play.Home())
		{
			// The server's resource version changes while the player is on the home screen, so the
			// next request (opening the present box) brings up the update dialog. The client
			// version is raised before the dialog is confirmed, so the return to the title meets
			// the store prompt instead.
			server.State.ResourceVersion = "1.00.01";
			Runner.Send("MainRoot/MainObject", "OnButtonPresentBox", null);
			Runner.Idle();
			Assert.Contains("message  UILabel \"データを更新します。\"", Runner.Screen());
			server.State.ClientVersion = "1.1.0";
			Runner.Tap("MainRoot/UI Root (2D)/DialogCamera/Panel(Dialogue1)(Clone)/Button_A/Background");
			Runner.Idle();
			Runner.Tap(Play.TouchScreen);
			Runner.Idle();
			string title = Runner.Screen();
			Assert.DoesNotContain("MainRoot", title);
			Assert.Contains("message  UILabel \"新しいバージョンがあります。\"", title);
			Runner.Tap("TitleRoot/UI Root (2D)/DialogCamera/Panel(Dialogue1)(Clone)/Button_A/Background");
			Assert.Equal("https://play.google.com/store/apps/details?id=com.example.android.cardbattle", World.OpenedURL);
		}
		// The static flag outlives the server, so it is cleared for later tests.
		MaintenanceManager.isVersionup = false;
	}

	[Fact]
	public void AfterMaintenanceTheReloadButtonBringsTheTitleBack()
	{
		using (GameServer.Server server = Play.Start())
		{
			server.Maintenance = 150;
			Runner.Idle();
			Runner.Tap(Play.TouchScreen);
			Runner.Idle();
			string title = Runner.Screen();
			Assert.Contains("Explain  UILabel \"ただいまメンテナンス中です。", title);
			Assert.DoesNotContain("MainRoot", title);
			server.Maintenance = 0;
			// 30 × 61 = 1830 frames run after maintenance is cleared and before the reload button
			// is tapped.
			Runner.Frames(30 * 61);
			Runner.Tap("TitleRoot/UI Root (2D)/DialogCamera/Anchor_maintenance/BackgroundDeco/Sprite (ReloadBtn)");
			Runner.Idle();
			Runner.Tap(Play.TouchScreen);
			Runner.Idle();
			Assert.Contains("Num_Gem  UILabel \"120\"", Runner.Screen());
		}
	}

	[Fact]
	public void TheServersBundlesAreDownloadedWithTheDialogAndAFailedOneIsRetried()
	{
		// Bundles are fetched through this mapping for this test only, and finally restores
		// "/Resources/" even when an assertion fails.
		GameSetting.archiveMappingPath = "/AssetBundle/";
		try
		{
			using (GameServer.Server server = Play.Start())
			{
				Runner.Idle();
				Runner.Tap(Play.TouchScreen);
				// while the download runs the server serves another version: the bundles listed are not there; then they are back
				Until("LabelProgress  UILabel \"0%\"");
				// The version is changed once the progress shows 0%, so the listed bundles are
				// missing mid-download, and it is set back before the retry is confirmed.
				server.State.ResourceVersion = "1.00.01";
				Assert.Contains("message  UILabel \"通信エラーが発生しました。\"", Until("通信エラー"));
				server.State.ResourceVersion = "1.00.00";
				Runner.Tap("TitleRoot/UI Root (2D)/DialogCamera/Panel(Dialogue1)(Clone)/Button_A/Background");
				List<string> seen = new List<string>();
				Assert.Contains("Num_Gem  UILabel \"120\"", Until("Num_Gem  UILabel \"120\"", seen));
				// Shows that the retried download ran to completion with the dialog before the
				// home screen appeared.
				Assert.Contains(seen, s => s.Contains("LabelProgress  UILabel \"100%\""));
			}
		}
		finally
		{
			GameSetting.archiveMappingPath = "/Resources/";
		}
	}

	[Fact]
	public void ASecondDeviceTakesOverWithTheIssuedCodeAndTheFirstIsToldItMoved()
	{
		GameServer.State state;
		string code;
		using (GameServer.Server first = Play.Home("\"areas\":{\"1-1\":2}"))
		{
			// The State is kept after the first server is disposed, so the later starts see the
			// issued code and the account it belongs to.
			state = first.State;
			Runner.Send("MainRoot/MainObject", "OnButtonOther", null);
			Runner.Idle();
			Runner.Tap(Menu + "Panel(Menu60Other)/UITable/Button08");
			Runner.Tap(Menu + "Panel(Migration_Issue_Top)/Button_Code");
			Runner.Tap(Menu + "Panel(Migration_Issue01)/Button_Issue");
			Runner.Idle();
			code = GameObject.Find(Menu + "Panel(Migration_Issue02)/number").GetComponent<UILabel>().text;
			Assert.Equal(state.Users.Find(u => u.user_id == 100000010).migration_code, code);
		}

		using (GameServer.Server second = Restart(state, null))
		{
			Runner.Idle();
			Runner.Tap(Title + "ButtonMigration");
			Runner.Idle();
			Runner.Tap(Migration + "Panel(Migration_Input_Top)/Button_Code");
			Runner.Tap(Migration + "Panel(Migration_Input01)/Button_Input");
			// A wrong code first must leave the player on the input panel with a not-found
			// message.
			Runner.TypeText(Migration + "Panel(Migration_Input02)/Input", "ABCDEFGHJK");
			Runner.Tap(Migration + "Panel(Migration_Input02)/Button_A/Background");
			Runner.Idle();
			Assert.Contains("message  UILabel \"ユーザーが見つかりません。\"", Runner.Screen());
			Runner.Tap("TitleRoot/UI Root (2D)/DialogCamera/Panel(Menu99Dialog1)/Button_Back");
			// Ten backspaces erase the ten characters typed before, then the real code is typed.
			Runner.TypeText(Migration + "Panel(Migration_Input02)/Input", new string('\b', 10) + code);
			Runner.Tap(Migration + "Panel(Migration_Input02)/Button_A/Background");
			Runner.Idle();
			Assert.Contains("message  UILabel \"引き継ぎが完了しました。\"", Runner.Screen());
			Runner.Tap(Migration + "Panel(Dialogue1)(Clone)/Button_A/Background");
			Runner.Idle();
			Runner.Tap(Play.TouchScreen);
			Runner.Idle();
			// This device started with no prefs, so it has to accept the terms.
			Runner.Tap("TitleRoot/UI Root (2D)/Camera/Anchor/Panel(Agreement)/Button_Yes");
			Runner.Idle();
			Assert.Contains("Num_Gem  UILabel \"120\"", Runner.Screen());
		}

		// The old device starts with the account's original login and is told that the account has
		// moved.
		using (GameServer.Server old = Restart(state, "ret0001"))
		{
			Runner.Idle();
			Runner.Tap(Play.TouchScreen);
			Runner.Idle();
			Assert.Contains("message  UILabel \"このアカウントは別の端末に引き継がれました。\"", Runner.Screen());
		}
	}

	[Fact]
	public void EscapeOnTheTitleAsksAndYesQuits()
	{
		using (GameServer.Server server = Play.Start())
		{
			Runner.Idle();
			Runner.Escape();
			Assert.Contains("message  UILabel \"ゲームを終了しますか？\"", Runner.Screen());
			Runner.Tap("TitleRoot/UI Root (2D)/DialogCamera/Panel(Menu99Dialog2)/Button_Back/Background");
			// Back closes the dialog without quitting, and a second Escape is needed to reopen it
			// for Yes.
			Assert.False(World.QuitRequested);
			Runner.Escape();
			Runner.Tap("TitleRoot/UI Root (2D)/DialogCamera/Panel(Menu99Dialog2)/Button_Yes/Background");
			Assert.True(World.QuitRequested);
		}
	}

	// A restricted account is told so at login; the inquiry link names it, and a lift lets it in.
	[Fact]
	public void ARestrictedAccountIsLiftedAtLogin()
	{
		using (GameServer.Server server = Play.Start("\"account_level\":3"))
		{
			const string Panel = "TitleRoot/UI Root (2D)/Camera/Anchor/Panel(AccountRestrictions)/";
			Runner.Idle();
			Runner.Tap(Play.TouchScreen);
			Runner.Idle();
			Assert.Contains("利用を制限されています", Runner.Screen());
			Runner.Tap(Panel + "Button_Url");
			Assert.Equal("https://support.example/mail/inquiry/?title=sfb&id=100000010", World.OpenedURL);
			Runner.Tap(Panel + "Button_Lift");
			Runner.Idle();
			Assert.Contains("Num_Lv  UILabel \"  3\"", Runner.Screen());
			// The lift leaves the stored account level at 1 and lets the login reach the home
			// screen.
			Assert.Equal(1, server.State.ByLogin("ret0001").account_level);
		}
	}

	// The update schedule's link, and the service-end notice with its redirect.
	[Fact]
	public void TheUpdateScheduleAndTheServiceEndNoticeOpenTheirPages()
	{
		// The second argument seeds the server's settings: the update-schedule button, the
		// service-end notice, and its redirect.
		using (GameServer.Server server = Play.Start(null, "\"ShowUpdateSchedule\":true,\"GameRetire\":true,\"GameRetireMessage\":\"サービスを終了しました。\","
			+ "\"GameRetireRedirectMessage\":\"次のゲームへ\",\"GameRetireRedirectUrl\":\"http://www.game-site.example/next\""))
		{
			const string Notice = "TitleRoot/UI Root (2D)/DialogCamera/Panel(ServiceEnd)/offsetPanel_typeA/";
			Runner.Idle();
			Runner.Tap(Title + "ButtonUpdatesInfo");
			Assert.Equal("http://www.game-updates.example/update.html", World.OpenedURL);
			Runner.Tap(Play.TouchScreen);
			Runner.Idle();
			Assert.Contains("IDNum  UILabel \"100000010\"", Runner.Screen());
			Runner.Tap(Notice + "Button_more/Background");
			Assert.Equal("http://www.game-site.example/next", World.OpenedURL);
			// After the redirect the game stays on the title, and the main scene never loads.
			Assert.DoesNotContain("MainRoot", Runner.Screen());
		}
	}
}
