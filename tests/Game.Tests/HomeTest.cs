/*
 * Seeds the server with JSON fragments through Play.Home, or through Play.Start for the login
 * flow. It drives the home menu with taps or MainObject messages, then checks labels through Text
 * or Runner.Screen and the stored user 100000010. Do pairs each tap with an idle so the screen has
 * settled before it is read. Some tests change server.State under its lock to mimic what another
 * player does between screens.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The home screen's jobs from a seeded returning player's home screen, as the host runs them.
public class HomeTest
{
	const string Menu = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu01Menu)/";
	const string Dialog = "MainRoot/UI Root (2D)/DialogCamera/";
	/// <summary>
	/// There are two presents: id 1 is target 1 with value 5, and id 2 is target 2 with value 500.
	/// </summary>
	const string Presents = "\"presents\":[{\"user_present_id\":1,\"present_type\":2,\"present_desc\":\"お詫び\",\"show_begin\":\"2020-01-01 00:00:00\",\"target_id\":1,\"target_value\":5},"
		+ "{\"user_present_id\":2,\"present_type\":2,\"present_desc\":\"ゼニー\",\"show_begin\":\"2020-01-01 00:00:00\",\"target_id\":2,\"target_value\":500}]";

	static string Text(string path)
	{
		return Runner.Find(path).GetComponent<UILabel>().text;
	}

	static void Do(string path)
	{
		Runner.Tap(path);
		Runner.Idle();
	}

	[Fact]
	public void TheHeaderShowsTheMedalsHeldAndThePresentAndFriendRequestCounts()
	{
		using (GameServer.Server server = Play.Home("\"currency\":{\"1\":120,\"2\":5000,\"5001\":30}," + Presents))
		{
			Assert.Contains("Num_Medal  UILabel \"30\"", Runner.Screen());
			Assert.Equal("2", Text(Menu + "NewNumPresent/Label"));
			// The friend badge is reached through its parent's transform and must be inactive,
			// since no request exists yet.
			Assert.False(Runner.Find(Menu.TrimEnd('/')).transform.Find("NewNumFriend").gameObject.activeSelf);

			// a friend request arrives while the player is in the gacha menu; back at home its badge shows it
			Runner.Send("MainRoot/MainObject", "OnButtonGacha", null);
			Runner.Idle();
			lock (server.State)
			{
				// The new user and user 100000010 record each other with states 2 and 3. Going
				// back to the top then shows a badge count of 1.
				GameServer.User rival = server.State.Create("", "ケン好き", 27);
				rival.friends[100000010] = 2;
				server.State.ById(100000010).friends[rival.user_id] = 3;
			}
			Runner.Send("MainRoot/MainObject", "OnButtonTop", null);
			Runner.Idle();
			Assert.Equal("1", Text(Menu + "NewNumFriend/Label"));
			// The medal count of 30 is unchanged by the visit to the gacha menu.
			Assert.Equal(30, server.State.ById(100000010).Cur(5001));
		}
	}

	[Fact]
	public void TheDaysLoginBonusIsGivenOnceAndShownOnce()
	{
		using (GameServer.Server server = Play.Start())
		{
			Runner.Idle();
			Runner.Tap(Play.TouchScreen);
			Runner.Idle();
			string bonus = Runner.Screen();
			Assert.Contains("Panel(LoginBonus)(Clone)", bonus);
			Assert.Contains("Image_1  UISprite SF4_RYU_1_1", bonus);
			GameServer.User me = server.State.ById(100000010);
			// The first login sets login_days to 1 and adds card 101001011.
			Assert.Equal(1, me.login_days);
			Assert.Contains(me.cards, c => c.card_id == 101001011);

			Do(Dialog + "Panel(LoginBonus)(Clone)");
			Runner.Send("MainRoot/MainObject", "OnButtonGacha", null);
			Runner.Idle();
			Runner.Send("MainRoot/MainObject", "OnButtonTop", null);
			Runner.Idle();
			Assert.DoesNotContain("Panel(LoginBonus)", Runner.Screen());
			// Returning home does not repeat the bonus: login_days stays 1 and the box stays at 2
			// cards.
			Assert.Equal(1, me.login_days);
			Assert.Equal(2, me.cards.Count);
		}
	}

	[Fact]
	public void TheAnnouncementsAreListedOnceHoweverOftenReopened()
	{
		// The third announcement has no end, and the test expects it not to be listed at all.
		string announces = "\"Announces\":[{\"announce_id\":1,\"announce_title\":\"メンテナンスのお知らせ\",\"announce_message\":\"本文\",\"announce_begin\":\"2020-01-01 00:00:00\",\"announce_end\":\"2099-01-01 00:00:00\"},"
			+ "{\"announce_id\":2,\"announce_title\":\"新ファイター登場\",\"announce_message\":\"本文\",\"announce_begin\":\"2020-02-01 00:00:00\",\"announce_end\":\"2099-01-01 00:00:00\"},"
			+ "{\"announce_id\":3,\"announce_title\":\"終了日なし\",\"announce_message\":\"本文\",\"announce_begin\":\"2020-03-01 00:00:00\"}]";
		using (GameServer.Server server = Play.Home(null, announces))
		{
			// Each pass closes the information dialog, then reopens it from the mail button, two
			// times in all.
			for (int open = 0; open < 2; open++)
			{
				Do(Dialog + "Panel(Information)/offsetPanel_typeA/Button_Back");
				Do(Menu + "Button_Mail");
			}
			string list = Runner.Screen();
			// Splitting counts occurrences: text holding a title twice splits into 3 parts, which
			// gives 2.
			Assert.Equal(1, list.Split("新ファイター登場").Length - 1);
			Assert.Equal(1, list.Split("メンテナンスのお知らせ").Length - 1);
			Assert.DoesNotContain("終了日なし", list);
			// Exactly two rows in the table are active.
			Assert.Equal(2, Runner.Find(Dialog + "Panel(Information)/offsetPanel_typeA/Window1textPanel/UITable").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		}
	}

	[Fact]
	public void AWebLinkBannerOpensItsUrl()
	{
		// The second banner has no end and a link that is not a URL, and it is expected not to
		// appear.
		string banners = "\"Banners\":[{\"banner_id\":1,\"banner_img\":\"b1\",\"banner_link\":\"https://example.com/news\",\"banner_begin\":\"2020-01-01 00:00:00\",\"banner_end\":\"2099-01-01 00:00:00\",\"banner_type\":1},"
			+ "{\"banner_id\":2,\"banner_img\":\"b2\",\"banner_link\":\"gacha\",\"banner_begin\":\"2020-01-01 00:00:00\",\"banner_type\":1}]";
		using (GameServer.Server server = Play.Home(null, banners))
		{
			StringWriter output = new StringWriter();
			// Runner.Run reads a tap/idle script and writes to output, which gets a url: line for
			// the opened link.
			Runner.Run(new StringReader("tap " + Menu + "Banner/offset_banner/Banner01\nidle\n"), output);
			Assert.Contains("url: https://example.com/news", output.ToString());
			Assert.DoesNotContain("Banner02", Runner.Screen());
		}
	}

	[Fact]
	public void AReceivedPresentIsGoneFromTheListAndAddedToThePlayer()
	{
		using (GameServer.Server server = Play.Home(Presents))
		{
			string box = Dialog + "Panel(PresentBox)/";
			Do(Menu + "Button_Present");
			// The first entry in the list is the one with value 500 of target 2, since that is
			// what disappears: 5000 + 500 gives 5500.
			Do(box + "Window1textPanel/UITable/presentList:001/Button");
			Do(Dialog + "Panel(Dialogue1)(Clone)/Button_A/Background");
			Do(box + "Button_close");
			Do(Menu + "Button_Present");
			string list = Runner.Screen();
			Assert.DoesNotContain("ゼニーx500", list);
			Assert.Equal(1, list.Split("ジェムx5").Length - 1);
			Assert.Contains("Num_Zn  UILabel \"5500\"", list);
			Assert.Equal("1", Text(Menu + "NewNumPresent/Label"));
			GameServer.User me = server.State.ById(100000010);
			Assert.Equal(5500, me.Cur(2));
			Assert.Equal(1, Assert.Single(me.presents).user_present_id);
		}
	}

	[Fact]
	public void ARenameShowsAtOnceAndTheGemsArePaidAndFreeApart()
	{
		// The free gems are seeded at 30. With 120 shown as paid, the header's 150 is the sum of
		// the two.
		using (GameServer.Server server = Play.Home("\"bonus_gem\":30"))
		{
			string profile = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Profile)/";
			Do(Menu + "Button_Profile");
			Do(profile + "Button_Rename");
			Runner.TypeText(profile + "Rename/Input", "ケンマスターズ");
			Do(profile + "Rename/Button_ok");
			Assert.Equal("ケンマスターズ", Text(profile + "UserProfile/Profile2UserName"));
			Assert.Equal("ケンマスターズ", server.State.ById(100000010).user_name);

			Do(profile + "button_GemDetail");
			Assert.Equal("120", Text(Dialog + "Panel(ProfileGemDialogue)/Num2Charge"));
			Assert.Equal("30", Text(Dialog + "Panel(ProfileGemDialogue)/Num1Free"));
			Assert.Contains("Num_Gem  UILabel \"150\"", Runner.Screen());
		}
	}

	// A met course is claimed and its reward sent to the present box; an unmet one shows how far the player is and gives nothing.
	[Fact]
	public void AMetChallengeIsClaimedAndAnUnmetOneShowsItsProgress()
	{
		using (GameServer.Server server = Play.Home("\"user_level\":5"))
		{
			string challenge = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu90Challenge)/";
			Do(Menu + "Button_challenge");
			// Course 1001 is met by the seeded user_level of 5. Claiming it adds one present with
			// value 5 and records 1 in challenges_done.
			Assert.Equal("レベルアップ", Text(challenge + "Main/UIList/UIGrid/Item:1001/Frame/02/LabelTitle"));
			Do(challenge + "Main/UIList/UIGrid/Item:1001");
			Assert.Equal("報酬をプレゼントボックスに送りました。", Text(challenge + "Dialog/Clear/Reward/LabelFixed"));
			GameServer.User me = server.State.ById(100000010);
			Assert.Equal(5, Assert.Single(me.presents).target_value);
			Assert.Contains(1, me.challenges_done);
			Do(challenge + "Dialog/Button_Ok");

			// エリアを3つクリア, with none cleared: the list after the claim starts at the next course
			Do(challenge + "Main/UIList/UIGrid/Item:2003");
			Assert.Equal("進行状況：クエストをクリアしよう", Text(challenge + "Dialog/LabelProgress"));
			Assert.Single(me.presents);
			Assert.DoesNotContain(4, me.challenges_done);
		}
	}

	[Fact]
	public void TheMascotAnswersEveryTapWithALineOfItsCharacter()
	{
		using (GameServer.Server server = Play.Home())
		{
			// These are the server's master lines for character type 1. Each of the six taps must
			// show one of them.
			string[] lines = server.State.Master["charactor_message"].Where(r => r.I("charactor_type") == 1).Select(r => r.S("message")).ToArray();
			for (int tap = 0; tap < 6; tap++)
			{
				Runner.Tap(Menu + "CharaStand");
				Assert.Contains(Text(Menu + "CharaMessage/Label"), lines);
			}
		}
	}
}
