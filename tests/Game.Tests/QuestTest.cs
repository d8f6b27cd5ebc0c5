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
}
