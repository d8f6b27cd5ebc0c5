using System.Linq;
using UnityEngine;
using Xunit;

// The Other menu's jobs, from the home screen's Other button.
public class OtherTest
{
	const string Menu = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/";
	const string Dialog = "MainRoot/UI Root (2D)/DialogCamera/Panel(Menu99Dialog1)/";

	static void OpenOther()
	{
		Runner.Tap(Menu + "Panel(Menu00Menu)/Button5_other");
		Runner.Idle();
	}

	static string Text(string path)
	{
		return Runner.Find(path).GetComponent<UILabel>().text;
	}

	// The BGM slider moved and the option decided: the volume is kept in the prefs, the others as they were.
	[Fact]
	public void TheBgmVolumeIsKept()
	{
		using GameServer.Server server = Play.Home();
		OpenOther();
		Runner.Tap(Menu + "Panel(Menu60Other)/UITable/Button03");
		Runner.Find(Menu + "Panel(Other40Option)/Item1/SliderBGM").GetComponent<UISlider>().sliderValue = 0.4f;
		Runner.Tap(Menu + "Panel(Other40Option)/Button_Yes");
		Assert.Equal(40, OptionParameter.GetPrefsParameter().VolumeBgm);
		Assert.Equal(100, OptionParameter.GetPrefsParameter().VolumeSe);
	}

	// A friend's invitation code and a serial code are each taken at the first try; a wrong serial is refused with the game's message.
	[Fact]
	public void InvitationAndSerialCodesAreTakenAtTheFirstTry()
	{
		using GameServer.Server server = Play.Home(null, "\"Codes\":{\"ABCD1234EFGH5678\":[{\"rewardType\":2,\"rewardValue\":2,\"rewardNum\":300}]}");
		GameServer.User inviter;
		lock (server.State)
		{
			inviter = server.State.Create("ret0002", "ケン", 1);
		}
		OpenOther();
		Runner.Tap(Menu + "Panel(Menu60Other)/UITable/Button04");
		Runner.TypeText(Menu + "Panel(Other90InvitationCode)/Input", inviter.user_id.ToString());
		Runner.Tap(Menu + "Panel(Other90InvitationCode)/Button_A");
		Runner.Idle();
		Assert.Equal("招待コードを入力しました。", Text(Dialog + "message"));
		Assert.Contains("invite", server.State.ById(100000010).codes_used);
		Runner.Tap(Dialog + "Button_Back");
		Runner.Idle();

		Runner.Tap(Menu + "Panel(Menu60Other)/UITable/Button05");
		Runner.TypeText(Menu + "Panel(Other91SerialCode)/Input", "ABCD1234EFGH0000");
		Runner.Tap(Menu + "Panel(Other91SerialCode)/Button_A");
		Runner.Idle();
		Assert.Equal("シリアルコードが正しくありません。", Text(Dialog + "message"));
		Runner.Tap(Dialog + "Button_Back");
		Runner.Find(Menu + "Panel(Other91SerialCode)/Input").GetComponent<UIInput>().text = "";
		Runner.TypeText(Menu + "Panel(Other91SerialCode)/Input", "ABCD1234EFGH5678");
		Runner.Tap(Menu + "Panel(Other91SerialCode)/Button_A");
		Runner.Idle();
		Assert.Equal("シリアルコードを入力しました。", Text(Dialog + "message"));
		Assert.Contains("ABCD1234EFGH5678", server.State.ById(100000010).codes_used);
	}

	// The Other menu's friends button opens the friends menu.
	[Fact]
	public void TheOtherMenuLeadsToFriends()
	{
		using GameServer.Server server = Play.Home();
		OpenOther();
		Runner.Tap(Menu + "Panel(Menu60Other)/UITable/Button02");
		Runner.Idle();
		Assert.Equal("フレンド一覧", Text(Menu + "Panel(Menu00FriendTop)/aLabel_menuTitle2"));
	}

	// The title button asks first, then goes back to the title, where a tap logs in again.
	[Fact]
	public void BackToTheTitleFromTheOtherMenu()
	{
		using GameServer.Server server = Play.Home();
		OpenOther();
		Runner.Tap(Menu + "Panel(Menu60Other)/UITable/Button_Title");
		Assert.Equal("タイトルに戻ります。", Text(Menu + "Panel(Modal)/Panel(MessageBox)(Clone)/MessageWindowType1/message"));
		Runner.Tap(Menu + "Panel(Modal)/Panel(MessageBox)(Clone)/Button_Yes");
		Runner.Idle();
		Assert.Null(GameObject.Find("MainRoot"));
		Runner.Tap(Play.TouchScreen);
		Runner.Idle();
		Assert.Equal("  3", Text(Menu + "Panel(Menu00Common)/offset_UsertStatusNew2/Num_Lv"));
	}

	// A release build shows no debug rows.
	[Fact]
	public void NoCheatsOutsideADebugBuild()
	{
		using GameServer.Server server = Play.Home();
		OpenOther();
		Assert.Null(GameObject.Find(Menu + "Panel(Menu60Other)/UITable/GridItemA004"));
	}

	// In a debug build the cheat rows are there, and the all-cards cheat adds every card of the master.
	[Fact]
	public void TheAllCardsCheatInADebugBuild()
	{
		GameSetting.isDebug = true;
		try
		{
			using GameServer.Server server = Play.Home();
			OpenOther();
			int cards = server.State.ById(100000010).cards.Count;
			Runner.Tap(Menu + "Panel(Menu60Other)/UITable/GridItemA004/ButtonA004");
			Runner.Idle();
			Assert.Equal("カードの付与に成功しました", Text(Dialog + "message"));
			Assert.Equal(cards + MasterDBCardInfo.masterTable.Count(), server.State.ById(100000010).cards.Count);
		}
		finally
		{
			GameSetting.isDebug = false;
		}
	}

	// The web site, the terms and the support form (with the player's id) open their pages.
	[Fact]
	public void TheWebPagesOpenFromTheirButtons()
	{
		using GameServer.Server server = Play.Home();
		OpenOther();
		Runner.Tap(Menu + "Panel(Menu60Other)/UITable/Button06");
		Assert.Equal("http://www.game-site.example/", World.OpenedURL);
		Runner.Tap(Menu + "Panel(Menu60Other)/UITable/Button11");
		Assert.Equal("http://www.game-site.example/rule.html", World.OpenedURL);
		Runner.Tap(Menu + "Panel(Menu60Other)/UITable/Button09");
		Assert.StartsWith("https://support.example/mail/inquiry/?title=sfb&id=100000010&os=android", World.OpenedURL);
	}
}
