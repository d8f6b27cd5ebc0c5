/*
 * Seeds the server with a two-card deck and opens an event's top screen by messaging MainObject.
 * PlayArea1 then plays area 1 of the event's quest through the list, deck check and confirmation,
 * and Play.Until advances talk and card screens until the battle result shows. Each test then
 * reads the stored user while holding server.State's lock. Campaign builds campaign entries, which
 * Play.Start hands to the server together with the seed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The events from their top screens (a marathon episode's skit and quest, a tower floor and its rewards) and the campaigns the server applies.
public class EventTest
{
	const string Deck = "\"cards\":[{\"user_card_id\":1,\"card_id\":101001013},{\"user_card_id\":2,\"card_id\":101002011}],\"decks\":{\"1\":[[1,1,0,0],[2,2,0,0],[0,0,0,0]]}";

	// The quest list the event's start button shows → its only quest → area 1 → deck OK → Yes, played to the battle's result.
	static string PlayArea1(string quest)
	{
		// The list item's name carries the quest id twice.
		Play.Tap(Play.Menu + "Panel(Menu11Street)/offset_Panel/ScrollList/UITable/Street_GridItem:001:" + quest + ":" + quest + "/Button");
		Play.Tap(Play.Menu + "Panel(Menu12Area_new)/offset_Panel/ScrollList/UITable/Area_GridItem:99999999/Button");
		Play.Tap(Play.Dialog + "Panel(DeckSelect)/Window/Button_Ok");
		Play.Tap(Play.Dialog + "Panel(Dialogue2)(Clone)/Button_A/Background");
		// Returns the screen text, in which callers look for the battle-result label.
		return Play.Until("\"バトル結果\"", Play.Talk, Play.Card);
	}

	[Fact]
	public void AMarathonQuestFromTheEventTopEarnsTheEventsCoins()
	{
		using GameServer.Server server = Play.Home(Deck);
		Runner.Send("MainRoot/MainObject", "OnButtonMarathon", null);
		Runner.Idle();
		Assert.Contains("LabelMessage  UILabel \"あっ、もしかしてリュウさん？\"", Runner.Screen());
		Runner.Tap(Play.Talk);
		Runner.Idle();
		Assert.Contains("LabelMessage  UILabel \"よう、さくら。こいつが噂の新人か？\"", Runner.Screen());
		// At most 30 taps are made, and the loop stops as soon as the talk button is gone.
		for (int i = 0; i < 30 && GameObject.Find(Play.Talk) != null; i++)
		{
			Runner.Tap(Play.Talk); // the first episode's skit, which the top plays on a first visit
			Runner.Idle();
		}
		Assert.Contains("01_Label_AreaTitle  UILabel \"春麗の挑戦\"", Play.Tap(Play.Menu + "PanelMarathonTop/StartBtn"));
		Assert.Contains("\"バトル結果\"", PlayArea1("2001"));
		lock (server.State)
		{
			GameServer.User u = server.State.ByLogin("ret0001");
			// Both the held amount of currency 8001 (70) and the earned total (50) are checked.
			Assert.Equal(1, u.marathon[2]);
			Assert.Equal(2, u.areas["2001-1"]);
			Assert.Equal(70, u.currency[8001]);
			Assert.Equal(50, u.earned[8001]);
		}
	}

	[Fact]
	public void TheTowerListsItsFloorsRewardsAndAFloorIsClimbed()
	{
		using GameServer.Server server = Play.Home(Deck);
		Runner.Send("MainRoot/MainObject", "OnButtonTower", null);
		Runner.Idle();
		string rewards = Play.Tap(Play.Menu + "PanelTowerTop/Btn/05 RewardBtn");
		// [\s\S]* lets the match span lines, so floors 1, 2 and 3 must appear in that order, each
		// with its own reward.
		Assert.Matches("\"1階\"\\s+Reward\\s+Label  UILabel \"ゼニーx1000\"[\\s\\S]*\"2階\"\\s+Reward\\s+Label  UILabel \"ジェムx10\"[\\s\\S]*\"3階\"\\s+Reward\\s+Label  UILabel \"\\[SR\\]闘志の春麗\"", rewards);
		Play.Tap(Play.Menu + "PanelTowerReward/ButtonPanel/Button_Back/Background");
		Assert.Contains("01_Label_AreaTitle  UILabel \"闘いの塔\"", Play.Tap(Play.Menu + "PanelTowerTop/StartBtn"));
		Assert.Contains("\"バトル結果\"", PlayArea1("3001"));
		lock (server.State)
		{
			GameServer.User u = server.State.ByLogin("ret0001");
			Assert.Equal(2, u.areas["3001-1"]);
			// Climbing the floor takes 5 stamina from the 23 the player starts with.
			Assert.Equal(23 - 5, u.stamina_point);
			// The check uses at least rather than equals, so any further rewards still pass.
			Assert.True(u.currency[2] >= 5000 + 200 + 1000);
		}
	}

	static string Campaign(int kind, string value, string quest)
	{
		// The campaign window is wide enough to be open whenever the test runs.
		return "{\"campaign_begin\":\"2015-01-01 00:00:00\",\"campaign_end\":\"2099-12-31 23:59:59\",\"campaign_kind\":" + kind + ",\"campaign_value\":\"" + value + "\",\"campaign_option\":\"" + quest + "\"}";
	}

	// The campaigns on a marathon quest: its SP halved, its drops four times as likely (the 30% lot drop is sure), its event coins
	// doubled; and a login campaign's bonus.
	[Fact]
	public void CampaignsChangeWhatAQuestTakesAndGivesAndALoginCampaignAddsItsBonus()
	{
		// The login campaign's single reward is type 2 with a count of 5, which later shows up as
		// bonus_gem.
		string campaigns = "\"Campaigns\":[" + Campaign(5, "0.5", "2001") + "," + Campaign(2, "4", "2001") + "," + Campaign(6, "2", "2001") + "],"
			+ "\"LoginCampaigns\":[{\"campaign_id\":1,\"detail\":\"冬のログインキャンペーン\",\"start_at\":\"2015-01-01 00:00:00\",\"end_at\":\"2099-12-31 23:59:59\","
			+ "\"reward_list\":[{\"reward_type\":2,\"reward_value\":1,\"reward_num\":5}]}]";
		using GameServer.Server server = Play.Start(Deck + ",\"marathon\":{\"2\":1}", campaigns);
		Runner.Idle();
		Runner.Tap(Play.TouchScreen);
		Runner.Idle();
		Assert.Contains("LabelTitle  UILabel \"冬のログインキャンペーン\"", Play.Tap(Play.Dialog + "Panel(LoginBonus)(Clone)"));
		Play.Tap(Play.Dialog + "Panel(LoginBonus)(Clone)");
		Runner.Send("MainRoot/MainObject", "OnButtonMarathon", null);
		Runner.Idle();
		Play.Tap(Play.Menu + "PanelMarathonTop/StartBtn");
		// The displayed SP is 3, matching the 23 - 3 stamina checked below.
		Assert.Contains("Label_NeedSPNum  UILabel \" 3\"", Play.Tap(Play.Menu + "Panel(Menu11Street)/offset_Panel/ScrollList/UITable/Street_GridItem:001:2001:2001/Button"));
		Play.Tap(Play.Menu + "Panel(Menu12Area_new)/offset_Panel/ScrollList/UITable/Area_GridItem:99999999/Button");
		Play.Tap(Play.Dialog + "Panel(DeckSelect)/Window/Button_Ok");
		Play.Tap(Play.Dialog + "Panel(Dialogue2)(Clone)/Button_A/Background");
		lock (server.State)
		{
			GameServer.User u = server.State.ByLogin("ret0001");
			Assert.Equal(23 - 3, u.stamina_point);
			Assert.Equal(5, u.bonus_gem);
			GameServer.QuestPhase battle = u.quest.phases.Single(p => p.type == 1);
			Assert.Equal(2, battle.rewards.Count);
			// The 100 event coins are twice the 50 that the plain quest earns in the first test.
			Assert.Equal(100, battle.rewards.Single(r => r.reward_id == 8001).reward_amount);
		}
	}
}
