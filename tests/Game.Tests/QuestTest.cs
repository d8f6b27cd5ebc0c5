using UnityEngine;
using Xunit;

// A street quest from the home screen as a user plays it: the encounter talk, the battle, the result screens and the area list.
public class QuestTest
{
	const string Cards = "\"cards\":[{\"user_card_id\":1,\"card_id\":101001013},{\"user_card_id\":2,\"card_id\":101002011}],"
		+ "\"decks\":{\"1\":[[1,1,0,0],[2,2,0,0],[0,0,0,0]]}";

	[Fact]
	public void AStreetAreaIsPlayedToItsClearAndTheNextAreaOpens()
	{
		using (GameServer.Server server = Play.Home(Cards))
		{
			Play.StartStreetArea("99999999");
			Assert.Contains("LabelName  UILabel \"リュウ\"", Play.Until("LabelName"));
			Assert.Contains("NameR  UILabel \"リュウの門下生\"", Play.Until("BattleHud(Clone)", Play.Talk, Play.Card));

			Assert.Contains("\"バトル結果\"", Play.Until("Button_Back  UIButton  UIButtonMessage OnButtonConfirm", Play.Talk, Play.Card));
			Runner.Tap(Play.Dialog + "Panel(Menu91BattleResult)(Clone)/Button_Back");
			Runner.Idle();
			Assert.Contains("\"味方が2人以上生存してクリア\"", Runner.Screen());
			Runner.Tap(Play.Dialog + "Panel(Menu91ConditionResult)(Clone)/Button_Back/Background");
			Runner.Idle();
			Assert.Contains("Label_Notice  UILabel \"エリアをクリアしました！\"", Runner.Screen());
			lock (server.State)
			{
				GameServer.User u = server.State.ByLogin("ret0001");
				Assert.Equal(23 - 6, u.stamina_point);
				Assert.Equal(730, u.user_exp);
				Assert.Equal(5300, u.currency[2]);
				Assert.Equal(2, u.areas["1-1"]);
			}
			Runner.Tap(Play.Dialog + "Panel(Menu91BattleResultAreaClear)(Clone)/Button_Back/Background");
			Runner.Idle();
			Assert.Contains("Label_StageTitle  UILabel \"エリア2\"", Runner.Screen());
		}
	}

	// Quit during the encounter talk and started again: the quest is offered back and goes on to its clear without taking SP again.
	[Fact]
	public void AQuestInterruptedByQuittingIsResumedOnTheNextStart()
	{
		GameServer.State state;
		using (GameServer.Server server = Play.Home(Cards))
		{
			Play.StartStreetArea("99999999");
			Assert.Contains("LabelName  UILabel \"リュウ\"", Play.Until("LabelName"));
			state = server.State;
		}
		World.Reset();
		main.state = main.street_state = 0;
		using (GameServer.Server server = Program.Start(state))
		{
			Runner.Idle();
			Runner.Tap(Play.TouchScreen);
			Runner.Idle();
			Assert.Contains("\"中断したクエストを再開しますか？\"", Runner.Screen());
			Runner.Tap(Play.Dialog + "Panel(Dialogue2)(Clone)/Button_A/Background");
			Runner.Idle();
			Assert.Contains("\"バトル結果\"", Play.Until("Button_Back  UIButton  UIButtonMessage OnButtonConfirm", Play.Talk, Play.Card));
			lock (server.State)
			{
				GameServer.User u = server.State.ByLogin("ret0001");
				Assert.Equal(23 - 6, u.stamina_point);
				Assert.Equal(2, u.areas["1-1"]);
			}
		}
	}

	// The back key on the quest's start confirm answers No: the deck picker shows again, and its OK asks again.
	[Fact]
	public void TheBackKeyOnTheStartConfirmReturnsToTheDeckPicker()
	{
		using GameServer.Server server = Play.Home(Cards);
		Play.Tap(Play.Menu + "Panel(Menu00Menu)/Button1_street");
		Play.Tap(Play.Menu + "Panel(Menu10Quest)/offset_Panel/Button_3parts/GridItem01/Button01Street");
		Play.Tap(Play.Menu + "Panel(Menu11Street)/offset_Panel/ScrollList/UITable/Street_GridItem:99999998:1:0/Button");
		Play.Tap(Play.Menu + "Panel(Menu12Area_new)/offset_Panel/ScrollList/UITable/Area_GridItem:99999999/Button");
		Assert.Contains("\"クエストを開始しますか？\"", Play.Tap(Play.Dialog + "Panel(DeckSelect)/Window/Button_Ok"));
		Runner.Escape();
		Assert.Contains("LabelTitle  UILabel \"デッキ選択\"", Play.Until("デッキ選択"));
		Assert.Contains("\"クエストを開始しますか？\"", Play.Tap(Play.Dialog + "Panel(DeckSelect)/Window/Button_Ok"));
	}

	// A special quest's area takes a street key: with none, the game refuses; with one, it asks and spends it.
	[Fact]
	public void ASpecialQuestTakesAKeyAndIsRefusedWithoutOne()
	{
		foreach (int keys in new[] { 0, 1 })
		{
			using (GameServer.Server server = Play.Home(Cards + ",\"currency\":{\"1\":120,\"2\":5000,\"10001\":" + keys + "}"))
			{
				Play.Tap(Play.Menu + "Panel(Menu00Menu)/Button1_street");
				Play.Tap(Play.Menu + "Panel(Menu10Quest)/offset_Panel/Button_3parts/GridItem02/Button02Tower");
				Play.Tap(Play.Menu + "Panel(Menu11Street)/offset_Panel/ScrollList/UITable/Street_GridItem:001:1001:1001/Button");
				Play.Tap(Play.Menu + "Panel(Menu12Area_new)/offset_Panel/ScrollList/UITable/Area_GridItem:99999999/Button");
				string key = Play.Tap(Play.Dialog + "Panel(DeckSelect)/Window/Button_Ok");
				if (keys == 0)
				{
					Assert.Contains("\"キーが足りません。\"", key);
					continue;
				}
				Assert.Contains("NumAfter  UILabel \"0\"", key);
				Assert.Contains("LabelName  UILabel \"リュウ\"", Play.Tap(Play.Dialog + "Panel(DeckSelect)/MessagePlay/Button_Yes"));
				Assert.Equal(0, server.State.ByLogin("ret0001").currency[10001]);
			}
		}
	}
}
