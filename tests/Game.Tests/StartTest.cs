using System.IO;
using UnityEngine;
using Xunit;

// The start as the host runs it: the title, a tap, the login and the home screen with the server's values.
public class StartTest
{
	const string TouchScreen = "TitleRoot/UI Root (2D)/Camera/Anchor_Title02/PanelTitleEnd/MainTitle/TouchScreen";

	static GameServer.Server StartReturningPlayer()
	{
		World.Reset();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetString("login_id", "ret0001");
		PlayerPrefs.SetString("AgreementDispVersion", GameSetting.ClientVersion);
		string seed = Path.GetTempFileName();
		File.WriteAllText(seed, "{\"Users\":[{\"user_id\":100000010,\"login_id\":\"ret0001\",\"user_name\":\"リュウ\",\"user_level\":3,"
			+ "\"user_exp\":700,\"game_step\":99,\"currency\":{\"1\":120,\"2\":5000},\"cards\":[{\"user_card_id\":1,\"card_id\":101001013}],"
			+ "\"decks\":{\"1\":[[1,1,0,0],[0,0,0,0],[0,0,0,0]]}}]}");
		return Program.Start(GameServer.State.Load(seed));
	}

	[Fact]
	public void AReturningPlayerReachesTheHomeScreenWithTheServersValues()
	{
		using (GameServer.Server server = StartReturningPlayer())
		{
			Runner.Idle();
			Runner.Tap(TouchScreen);
			Runner.Idle();
			string home = Runner.Screen();
			Assert.Contains("Num_Lv  UILabel \"  3\"", home);
			Assert.Contains("Num_Gem  UILabel \"120\"", home);
			Assert.Contains("Num_SP  UILabel \" 23\"", home);
			Assert.Contains("Num_Zn  UILabel \"5000\"", home);

			Runner.Tap("MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu01Menu)/Button_Profile");
			Runner.Idle();
			Assert.Contains("Profile2UserName  UILabel \"リュウ\"", Runner.Screen());
		}
	}

	[Fact]
	public void UnderMaintenanceTheTitleShowsTheServersMessage()
	{
		using (GameServer.Server server = StartReturningPlayer())
		{
			server.Maintenance = 150;
			Runner.Idle();
			Runner.Tap(TouchScreen);
			Runner.Idle();
			string title = Runner.Screen();
			Assert.Contains("Explain  UILabel \"ただいまメンテナンス中です。", title);
			Assert.DoesNotContain("MainRoot", title);
		}
		MaintenanceManager.isMaintenance = false;
	}
}
