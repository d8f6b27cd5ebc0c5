using UnityEngine;
using Xunit;

// The shops from the home screen: gems through the store (unpaid), items for gems, and the gacha.
public class ShopTest
{
	const string Dialogs = "MainRoot/UI Root (2D)/DialogCamera/";

	static GameServer.User Player(GameServer.Server server)
	{
		return server.State.ByLogin("ret0001");
	}

	[Fact]
	public void TheGemShopListsTheServersProductsAndAPurchaseEndsCancelledWithNoGems()
	{
		using (GameServer.Server server = Play.Home())
		{
			string shop = Dialogs + "Panel(Menu30ShopJem)/";
			Runner.Tap("MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu00Common)/Button_GemShop");
			Runner.Idle();
			Assert.Contains("JemSetPrice  UILabel \"600\"", Runner.Screen());
			foreach (string button in new[] { "Message_SelectJemSet/Button_OneJem2", "Panel(ChargingDialogue1)/Button_A", "Panel(ChargingDialogue2)/Button_A", "Message_Confirm/Button_Yes" })
			{
				Runner.Tap(shop + button);
				Runner.Idle();
			}
			Assert.Contains("message  UILabel \"" + MasterDB.GetMessageShopByCode("CANCELED") + "\"", Runner.Screen());
			Assert.Equal(120, Player(server).Cur(1));
			Assert.Empty(Player(server).payments);
		}
	}

	[Fact]
	public void ABoostItemAndAKeyAreBoughtWithGems()
	{
		using (GameServer.Server server = Play.Home())
		{
			string items = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu30Shop2)/ScrollList/UITable/", shop = Dialogs + "Panel(ItemShop)(Clone)/";
			Runner.Send("MainRoot/MainObject", "OnButtonSaikyo", null);
			Runner.Idle();
			foreach (string[] buy in new[] { new[] { "GridItem5/Button05", "Item900101" }, new[] { "GridItem6/Button06", "Item900201" } })
			{
				Runner.Tap(items + buy[0]);
				Runner.Tap(shop + "Message_SelectItemSet/Panel/JemPrice/" + buy[1]);
				Runner.Tap(shop + "Message_Confirm/Button_Yes");
				Runner.Idle();
				Runner.Tap(shop + "Message_done/Button_Back");
			}
			Assert.Equal(120 - 3 - 5, Player(server).Cur(1));
			Assert.Equal(1, Player(server).Cur(9001));
			Assert.Equal(1, Player(server).Cur(10001));
		}
	}

	[Fact]
	public void AnElevenCardDrawIsConfirmedAndPaidAsElevenAfterSwitchingStands()
	{
		using (GameServer.Server server = Play.Home())
		{
			string gacha = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/Panel(Menu40Gacha)/";
			Runner.Send("MainRoot/MainObject", "OnButtonGacha", null);
			Runner.Idle();
			Runner.Tap(gacha + "PanelTab/Items/0002");
			Runner.Idle();
			Runner.Tap(gacha + "PanelTab/Items/0001");
			Runner.Idle();
			Assert.Equal(2, Runner.Find(gacha + "PanelTab/Items").transform.childCount - 3);
			Assert.Contains("LabelRound  UILabel \"11連\"", Runner.Screen());
			int cards = Player(server).cards.Count;
			Runner.Tap(gacha + "PanelGachaMenu/0002");
			Runner.Idle();
			Assert.Contains("message  UILabel \"50ジェムで11回引きますか？\"", Runner.Screen());
			Runner.Tap(Dialogs + "Panel(GachaDialogue)/Message_PremiumGacha/Button_Yes");
			Runner.Idle();
			Assert.Equal(cards + 11, Player(server).cards.Count);
			Assert.Equal(120 - 50, Player(server).Cur(1));
		}
	}

	// SP refilled for gems from the shop.
	[Fact]
	public void SpIsRefilledForGems()
	{
		using (GameServer.Server server = Play.Home("\"stamina_point\":5,\"stamina_time\":\"" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\""))
		{
			string recover = Play.Menu + "Panel(Menu31RecoverSPBP)/";
			Runner.Send("MainRoot/MainObject", "OnButtonSaikyo", null);
			Runner.Idle();
			Assert.Contains("\"ジェムを5個使ってSPを全回復しますか？\"", Play.Tap(Play.Menu + "Panel(Menu30Shop2)/ScrollList/UITable/GridItem2/Button02"));
			Assert.Contains("\"SPが全回復しました。\"", Play.Tap(recover + "Message_recoverSP/Button_Yes"));
			Assert.Equal(23, Player(server).stamina_point);
			Assert.Equal(120 - 5, Player(server).Cur(1));
		}
	}
}
