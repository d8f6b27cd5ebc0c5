using UnityEngine;
using Xunit;

// A street quest from the home screen as a user plays it: the encounter talk, the battle, the result screens and the area list.
public class QuestTest
{
	const string Menu = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/";
	const string Dialog = "MainRoot/UI Root (2D)/DialogCamera/";
	const string Talk = "CharacterEventSceneTop/CharacterEventManagerMain(Clone)/CharacterEventHud(Clone)/Message";
	const string Card = "BattleSceneTop2/BattleManagerMain(Clone)/BattleHud(Clone)/CARD_ATK_1";
	const string Cards = "\"cards\":[{\"user_card_id\":1,\"card_id\":101001013},{\"user_card_id\":2,\"card_id\":101002011}],"
		+ "\"decks\":{\"1\":[[1,1,0,0],[2,2,0,0],[0,0,0,0]]}";

	// Quest → street 1 → area 1 → deck OK → Yes: the quest has begun.
	static void StartArea1()
	{
		Runner.Tap(Menu + "Panel(Menu00Menu)/Button1_street");
		Runner.Idle();
		Runner.Tap(Menu + "Panel(Menu10Quest)/offset_Panel/Button_3parts/GridItem01/Button01Street");
		Runner.Idle();
		Runner.Tap(Menu + "Panel(Menu11Street)/offset_Panel/ScrollList/UITable/Street_GridItem:99999998:1:0/Button");
		Runner.Idle();
		Runner.Tap(Menu + "Panel(Menu12Area_new)/offset_Panel/ScrollList/UITable/Area_GridItem:99999999/Button");
		Runner.Idle();
		Runner.Tap(Dialog + "Panel(DeckSelect)/Window/Button_Ok");
		Runner.Idle();
		Assert.Contains("\"クエストを開始しますか？\"", Runner.Screen());
		Runner.Tap(Dialog + "Panel(Dialogue2)(Clone)/Button_A/Background");
		Runner.Idle();
	}

	// Taps what is shown of the talks and the battle (a card each turn) until the screen shows what is awaited.
	static string PlayUntil(string awaited, params string[] taps)
	{
		for (int i = 0; i < 300 && !Runner.Screen().Contains(awaited); i++)
		{
			foreach (string path in taps)
			{
				if (GameObject.Find(path) != null)
				{
					Runner.Tap(path);
				}
			}
			Runner.Frames(20);
		}
		return Runner.Screen();
	}

	[Fact]
	public void AStreetAreaIsPlayedToItsClearAndTheNextAreaOpens()
	{
		using (GameServer.Server server = Play.Home(Cards))
		{
			StartArea1();
			Assert.Contains("LabelName  UILabel \"リュウ\"", PlayUntil("LabelName"));
			Assert.Contains("NameR  UILabel \"リュウの門下生\"", PlayUntil("BattleHud(Clone)", Talk, Card));

			Assert.Contains("\"バトル結果\"", PlayUntil("Button_Back  UIButton  UIButtonMessage OnButtonConfirm", Talk, Card));
			Runner.Tap(Dialog + "Panel(Menu91BattleResult)(Clone)/Button_Back");
			Runner.Idle();
			Assert.Contains("\"味方が2人以上生存してクリア\"", Runner.Screen());
			Runner.Tap(Dialog + "Panel(Menu91ConditionResult)(Clone)/Button_Back/Background");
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
			Runner.Tap(Dialog + "Panel(Menu91BattleResultAreaClear)(Clone)/Button_Back/Background");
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
			StartArea1();
			Assert.Contains("LabelName  UILabel \"リュウ\"", PlayUntil("LabelName"));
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
			Runner.Tap(Dialog + "Panel(Dialogue2)(Clone)/Button_A/Background");
			Runner.Idle();
			Assert.Contains("\"バトル結果\"", PlayUntil("Button_Back  UIButton  UIButtonMessage OnButtonConfirm", Talk, Card));
			lock (server.State)
			{
				GameServer.User u = server.State.ByLogin("ret0001");
				Assert.Equal(23 - 6, u.stamina_point);
				Assert.Equal(2, u.areas["1-1"]);
			}
		}
	}
}
