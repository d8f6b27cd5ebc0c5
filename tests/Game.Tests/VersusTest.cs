/*
 * Drives the VS arena screens of the running game against a test server. Each test builds its
 * server through Home, changes that server's state under lock (server.State), then taps or sends
 * messages down the menus. It then asserts on the screen text that Play.Tap, Play.Until and
 * Runner.Screen return, and on the server's user records. Home gives every test the same player
 * and the same two rivals, so lists and rankings are built from known players.
 */
using UnityEngine;
using Xunit;

// The VS arena from its top screen: a round fought to its result, the medal shop, the battle log, the rankings and their history.
public class VersusTest
{
	const string Top = Play.Menu + "Panel(Menu_VS_Top)/";
	const string Select = Play.Menu + "Panel(Menu_VS_Select)/";
	/// <summary>
	/// Currency 5001 starts at 120; the medal test and the round test count from this number.
	/// </summary>
	const string Deck = "\"currency\":{\"1\":120,\"2\":5000,\"5001\":120},\"cards\":[{\"user_card_id\":1,\"card_id\":101001013},{\"user_card_id\":2,\"card_id\":101002011},"
		+ "{\"user_card_id\":3,\"card_id\":101003013}],\"decks\":{\"1\":[[1,1,0,0],[2,2,0,0],[3,3,0,0]]}";

	// The player and its two rivals (ケン, same prefecture; ガイル), with the VS points of today's and past rankings given.
	static GameServer.Server Home(out GameServer.User u, string points = "{}")
	{
		// zip_id 13 puts the player in ケン's prefecture and not in ガイル's (27).
		GameServer.Server server = Play.Home(Deck + ",\"zip_id\":13,\"points\":" + points);
		GameServer.State s = server.State;
		lock (s)
		{
			foreach (var (id, name, zip, level) in new[] { (100000020, "ケン", 13, 4), (100000030, "ガイル", 27, 2) })
			{
				// The rivals are added straight to Users with fixed ids, which the battle log and
				// ranking tests refer to as 100000020 and 100000030.
				var rival = new GameServer.User { user_id = id, user_name = name, zip_id = zip, user_level = level, game_step = 99 };
				rival.AddCard(101001013);
				// One fighter and two empty slots, matching the four-int rows of the player's
				// deck.
				rival.decks[1] = new[] { new[] { 1, 1, 0, 0 }, new int[4], new int[4] };
				s.Users.Add(rival);
			}
			// The player is found by its login so the out parameter refers to the same object the
			// server updates.
			u = s.ByLogin("ret0001");
		}
		return server;
	}

	[Fact]
	public void AVsOfOneRoundIsWonFromTheTopAndEndsWithItsRewards()
	{
		using GameServer.Server server = Home(out GameServer.User u);
		lock (server.State)
		{
			// A one-round VS, so a single won battle reaches the result screen.
			server.State.VsDatas[0].round = 1;
		}
		Runner.Send("MainRoot/MainObject", "OnButtonTaikai", null);
		Runner.Idle();
		Play.Tap(Top + "Button_Start/1btn");
		Assert.Contains("\"このデッキで対戦しますか？\"", Play.Tap(Play.Dialog + "Panel(DeckSelect)/Window/Button_Ok"));
		Play.Tap(Play.Dialog + "Panel(Dialogue2)(Clone)/Button_A/Background");
		// Play.Talk and Play.Card are passed so talk and attack prompts on the way are tapped
		// through until the opponent list appears.
		string list = Play.Until("PlayerBoxInfo_01", Play.Talk, Play.Card);
		Assert.Contains("PlayerName  UILabel \"ケン\"", list);
		Assert.Contains("PlayerName  UILabel \"ガイル\"", list);

		string box = Select + "ListAnim/ScrollList/UITable(PvP)/PlayerBoxInfo_0";
		// The two rivals may be listed in either order, so ケン's box is found by reading the name
		// in box 0; if it is not ケン, ケン is in box 1.
		int ken = GameObject.Find(box + "0/PlayerBoxInfo/PlayerInfo/PlayerName").GetComponent<UILabel>().text == "ケン" ? 0 : 1;
		Play.Tap(box + ken);
		Play.Tap(Select + "ButtonConf/ButtonSelect");
		Assert.Contains("NameR  UILabel \"ケン\"", Play.Until("BattleHud(Clone)", Play.Talk, Play.Card));
		Play.Until("\"バトル結果\"", Play.Talk, Play.Card);
		Runner.Idle();
		Assert.Contains("LabelNum  UILabel \"730\"", Runner.Screen());
		lock (server.State)
		{
			// The won round adds one medal, taking 5001 from 120 to 121.
			Assert.Equal(2, u.battle_point);
			Assert.Equal(121, u.currency[5001]);
			Assert.Equal(40, u.vs_highscore);
			Assert.Equal(40, server.State.Points(u, 1, 3));
			// Assert.Single also checks that exactly one log entry was written, with the player as
			// winner.
			GameServer.VsLog log = Assert.Single(u.vs_log);
			Assert.Equal(u.user_id, log.win_user_id);
			Assert.True(log.max_damage > 0);
			Assert.Equal(0, u.vs.status);
		}
	}

	// A VS whose server gives no round bonuses: the bonus padded from the rounds, the retire confirm opens.
	[Fact]
	public void AVsWithoutRoundBonusesOffersItsRetire()
	{
		using GameServer.Server server = Home(out GameServer.User u);
		lock (server.State)
		{
			// With no rounds the client still builds the round bonus itself, and the select screen
			// still opens.
			server.State.VsDatas[0].rounds.Clear();
		}
		Runner.Send("MainRoot/MainObject", "OnButtonTaikai", null);
		Runner.Idle();
		Play.Tap(Top + "Button_Start/1btn");
		Play.Tap(Play.Dialog + "Panel(DeckSelect)/Window/Button_Ok");
		Play.Tap(Play.Dialog + "Panel(Dialogue2)(Clone)/Button_A/Background");
		Play.Until("PlayerBoxInfo_01", Play.Talk, Play.Card);
		// Leaving the select screen mid-VS asks for a retire instead of going straight back.
		Runner.Tap(Select + "ButtonAnim/Button_Back/Background");
		Assert.Contains("\"リタイアするとポイントは獲得できません。\"", Play.Until("リタイアするとポイントは獲得できません。"));
	}

	[Fact]
	public void MedalsAreExchangedForACardAndAnItemUntilTooFewAreLeft()
	{
		using GameServer.Server server = Home(out GameServer.User u);
		Runner.Send("MainRoot/MainObject", "OnButtonTaikai", null);
		Runner.Idle();
		// The top's medal count reads the 120 given in Deck.
		Assert.Contains("LabelMedalNum_1  UILabel \"120\"", Play.Tap(Top + "Button_Link/ButtonToMedalExchange"));
		Play.Tap(Play.Menu + "PanelMedalShop/ListRoot/Panel/UITable/Item:101:0001/Button_Ok/Background");
		Assert.Contains("\"交換しました。\"", Play.Tap(Play.Menu + "PanelMedalShopExchange/Button_Ok/Background"));
		// After the first exchange 20 medals are left and this item lacks 30, so it costs 50 and
		// no exchange is made.
		Assert.Contains("\"あと30枚足りません。\"", Play.Tap(Play.Menu + "PanelMedalShop/ListRoot/Panel/UITable/Item:102:0002/Button_Ok/Background"));
		lock (server.State)
		{
			// 120 medals less 100 for the card leaves 20.
			Assert.Equal(20, u.currency[5001]);
			// A user_card_id above the three starting cards shows the card was newly granted.
			Assert.Contains(u.cards, c => c.card_id == 101003013 && c.user_card_id > 3);
			Assert.False(u.currency.ContainsKey(2001));
		}
	}

	[Fact]
	public void TheBattleLogListsAttacksAndDefencesAndAnOpponentsTeam()
	{
		using GameServer.Server server = Home(out GameServer.User u);
		lock (server.State)
		{
			// An attack by the player on ガイル: it belongs in the attacks tab.
			u.vs_log.Add(new GameServer.VsLog { user_id = u.user_id, adversary_user_id = 100000030, win_user_id = u.user_id });
			// Logged on ケン's side with the player as adversary, so the player sees it as a
			// defence.
			server.State.ById(100000020).vs_log.Add(new GameServer.VsLog { user_id = 100000020, adversary_user_id = u.user_id, win_user_id = 100000020 });
		}
		Runner.Send("MainRoot/MainObject", "OnButtonTaikai", null);
		Runner.Idle();
		string attacks = Play.Tap(Top + "Btn/03 BattleLogBtn");
		Assert.Contains("PlayerName  UILabel \"ガイル\"", attacks);
		Assert.DoesNotContain("PlayerName  UILabel \"ケン\"", attacks);
		string defences = Play.Tap(Top + "BattleLog/Root/LogList/ButtonDefence");
		Assert.Contains("PlayerName  UILabel \"ケン\"", defences);
		string detail = Play.Tap(Top + "BattleLog/Root/LogList/Defence/Panel/UITable/Item_01_0000/Button");
		Assert.Contains("LabelOther  UILabel \"相手\"", detail);
		Assert.Contains("NumHP  UILabel \"350\"", detail);
	}

	[Fact]
	public void TheEventRankingShowsItsPlayersAndTheRewardsOfTheRankingTables()
	{
		using GameServer.Server server = Home(out _, "{\"1:3:1\":300}");
		lock (server.State)
		{
			server.State.ById(100000020).points["1:3:1"] = 500;
		}
		const string Ranking = Play.Menu + "Panel(Menu50RankingTOP)/";
		Runner.Send("MainRoot/MainObject", "OnButtonRanking", null);
		Runner.Idle();
		Play.Tap(Ranking + "PanelTab/TabBar/Tab:0003");
		Play.Tap(Ranking + "btnSideR");
		// The second tap of btnSideR reaches the page that holds ranking 341; the regex requires
		// its items in this order.
		string all = Play.Tap(Ranking + "btnSideR");
		Assert.Matches("Item:0001:341\\s+Button  UIButton  UIButtonMessage OnSelectRankingItem\\s+Label01  UILabel \"VSランキング\"\\s+Label02  UILabel \"集計期間 1/1 0:00～12/31 23:59\"\\s+Label03  UILabel \"2\"", all);
		string detail = Play.Tap(Ranking + "ScrollList/Grid/Item:0001:341/Button");
		// ケン's 500 is listed above the player's (リュウ) 300, so the list runs from most points down.
		Assert.Matches("PlayerName  UILabel \"ケン\"[\\s\\S]*RankingPoint  UILabel \"500\"[\\s\\S]*PlayerName  UILabel \"リュウ\"[\\s\\S]*RankingPoint  UILabel \"300\"", detail);
		string rewards = Play.Tap(Play.Dialog + "Panel(RankingDetail)/button_1reward");
		Assert.Contains("Title  UISprite title_rank_1", rewards);
		Assert.Contains("Text  UILabel \"[SSR]真・さくら\"", rewards);
		Assert.Contains("Num  UILabel \"メダルx50\"", rewards);
	}

	// The top's ranking box gives the player's event points in each of its rankings: the country, the prefecture, the rivals.
	[Fact]
	public void TheTopShowsTheEventPointsOfEachRanking()
	{
		using GameServer.Server server = Home(out _, "{\"1:3:1\":300}");
		Runner.Send("MainRoot/MainObject", "OnButtonTaikai", null);
		string top = Play.Until("TextPlace3");
		// Only the player has points under this key, so each of the three rankings shows his 300.
		Assert.Matches("01_pt  UILabel \"300\"[\\s\\S]*02_pt  UILabel \"300\"[\\s\\S]*03_pt  UILabel \"300\"", top);
	}

	[Fact]
	public void TheRankingHistoryShowsPastRanksWithTheirDates()
	{
		using GameServer.Server server = Home(out _, "{\"1:2:20250101\":120,\"1:1:20241230\":300}");
		lock (server.State)
		{
			// ケン beats the player's 120 under this key, which is why that history entry shows rank
			// 2.
			server.State.ById(100000020).points["1:2:20250101"] = 500;
		}
		Runner.Send("MainRoot/MainObject", "OnButtonTaikai", null);
		Runner.Idle();
		string page = Play.Tap(Top + "Btn/04 RankingHistoryBtn");
		Assert.Contains("LabelRankingTopic  UILabel \"ライバル\"", page);
		// The page first shows the rivals ranking; OnButtonLeft moves to the page whose first item
		// is tapped next.
		Runner.Send(Play.Menu + "RankingLogPageTopPrefab(Clone)", "OnButtonLeft", null);
		string popup = Play.Tap(Play.Menu + "RankingLogPageTopPrefab(Clone)/GridRankingList/RankingKindItem_000");
		// The two entries match the two point keys given to Home: the one ケン beats shows 2位, the
		// other 1位.
		Assert.Matches("\"勝ち抜いてメダルを集めよう　2025/01/01 00:00～2025/01/01 23:59\"\\s+LabelRank  UILabel \"2位\"", popup);
		Assert.Matches("\"勝ち抜いてメダルを集めよう　2024/12/30 00:00～2025/01/05 23:59\"\\s+LabelRank  UILabel \"1位\"", popup);
	}
}
