/*
 * Seeds the loopback game server through Play.Home, in most tests with the four-card box and deck
 * in Cards, and drives the client by messaging MainObject or tapping scene paths. Runner.Idle lets
 * each step settle before the next tap. Each test ends by checking either the stored user, found
 * by login through Player, or labels on the screen. Path rebuilds a scene object's full path, so a
 * dialog found by its type can still be tapped by path.
 */
using System.Linq;
using Object = UnityEngine.Object;
using UnityEngine;
using Xunit;

// The card jobs from the home screen: deck edit, training, selling, a card's detail and lock, the Labo and the card library.
public class CardTest
{
	const string Menu = "MainRoot/UI Root (2D)/Camera/Anchor(Menu)/";
	/// <summary>
	/// There are four user cards with ids 1 to 4. Deck 1 holds three rows of four numbers, and its
	/// third row starts as all zeros, which the deck-edit test fills.
	/// </summary>
	const string Cards = "\"cards\":[{\"user_card_id\":1,\"card_id\":101001013},{\"user_card_id\":2,\"card_id\":101002012},{\"user_card_id\":3,\"card_id\":101001011},{\"user_card_id\":4,\"card_id\":101003012}],"
		+ "\"decks\":{\"1\":[[1,1,0,0],[2,2,0,0],[0,0,0,0]]}";

	static GameServer.User Player(GameServer.Server server)
	{
		return server.State.ByLogin("ret0001");
	}

	[Fact]
	public void AFighterPutInTheEmptyThirdRowIsSavedWithTheDeck()
	{
		using (GameServer.Server server = Play.Home(Cards))
		{
			string edit = Menu + "Panel(DeckEdit)/";
			// Calls the menu handler on MainObject directly instead of tapping a menu button.
			Runner.Send("MainRoot/MainObject", "OnButtonDeckEdit", null);
			Runner.Idle();
			// Opens the empty third row's touch area, picks the third character in the table, and
			// backs out of both panels. The deck is read only after leaving the formation panel
			// and idling.
			Runner.Tap(edit + "Panel(DeckFormation)/PanelDeck01/CardUnit03/CharacterOff/TouchSelect3");
			Runner.Tap(edit + "Panel(FighterSelect)/PanelChara/CharaTable/Chara003");
			Runner.Tap(edit + "Panel(FighterSelect)/Button_Back");
			Runner.Tap(edit + "Panel(DeckFormation)/Button_Back");
			Runner.Idle();
			// decks[1][2] is the third row of deck 1, the one that was empty in Cards.
			Assert.Equal(new[] { 3, 4, 0, 0 }, Player(server).decks[1][2]);
		}
	}

	[Fact]
	public void TrainingWithAMaterialAsksByTheCardsNameAndPaysItsZenny()
	{
		using (GameServer.Server server = Play.Home(Cards))
		{
			string anchor = Menu + "Anchor/";
			Runner.Send("MainRoot/MainObject", "OnButtonTraining", null);
			Runner.Idle();
			Runner.Tap(anchor + "Panel(BaseCardSelect)/CardList/CardObject001");
			Runner.Idle();
			// In order, the taps open the material slot, choose card 3 as the material, confirm it
			// and start.
			foreach (string button in new[] { "Panel(CardCompound)/Info/Material/BG", "Panel(MaterialCardSelect)/CardList/CardObject003",
				"Panel(MaterialCardSelect)/ButtonOK", "Panel(CardCompound)/Button_Start" })
			{
				Runner.Tap(anchor + button);
				Runner.Idle();
			}
			Runner.Idle();
			Assert.Contains("message  UILabel \"闘志のリュウを強化しますか？\"", Runner.Screen());
			// The price is read off the compound panel before the confirm dialog is accepted, so
			// it is the figure the player was shown.
			int cost = int.Parse(Runner.Find(anchor + "Panel(CardCompound)/Info/Money/01_TotalZenny").GetComponent<UILabel>().text);
			Runner.Tap("MainRoot/UI Root (2D)/DialogCamera/Panel(Dialogue2)(Clone)/Button_A/Background");
			Runner.Idle();
			Assert.Equal(4, Player(server).cards.Count);
			Assert.True(cost > 0);
			// Balance 2 is assumed to start at 5000, so a shown cost of 300 would leave 4700.
			Assert.Equal(5000 - cost, Player(server).Cur(2));
		}
	}

	[Fact]
	public void ASoldCardLeavesTheBoxForZenny()
	{
		using (GameServer.Server server = Play.Home(Cards))
		{
			string select = Menu + "Anchor/Panel(MaterialCardSelect)/";
			Runner.Send("MainRoot/MainObject", "OnButtonCardDispose", null);
			Runner.Idle();
			// The first OK passes the panel's opening step; card 3 is then chosen and confirmed.
			foreach (string button in new[] { "ButtonOK", "CardList/CardObject003", "ButtonOK" })
			{
				Runner.Tap(select + button);
				Runner.Idle();
			}
			Runner.Tap("MainRoot/UI Root (2D)/DialogCamera/Panel(Dialogue2)(Clone)/Button_A/Background");
			Runner.Idle();
			Assert.Equal(4, Player(server).cards.Count);
			// The sale adds 100 to balance 2.
			Assert.Equal(5000 + 100, Player(server).Cur(2));
		}
	}

	[Fact]
	public void ALongTouchedCardShowsItsDetailAndIsLockedFromThere()
	{
		using (GameServer.Server server = Play.Home(Cards))
		{
			Runner.Send("MainRoot/MainObject", "OnButtonCardDispose", null);
			Runner.Idle();
			GameObject card = Runner.Find(Menu + "Anchor/Panel(MaterialCardSelect)/CardList/CardObject003");
			// Holding the press across 60 frames makes it a long touch, which opens the card's
			// detail.
			card.SendMessage("OnPress", true);
			Runner.Frames(60);
			card.SendMessage("OnPress", false);
			Runner.Idle();
			Assert.Contains("Panel(CardDetail)", Runner.Screen());
			// The detail dialog is found by its type, and Path turns it into the path that
			// Runner.Tap needs.
			GameObject detail = ((CardDetailDialog)Object.FindObjectOfType(typeof(CardDetailDialog))).gameObject;
			Runner.Tap(Path(detail.transform) + "/ButtonProtectOff");
			Runner.Tap(Path(detail.transform) + "/ButtonPanel/Button_Back");
			Runner.Idle();
			Assert.Single(Player(server).cards, c => c.protect);
		}
	}

	[Fact]
	public void ALaboGridOpensForItsMedalsAndOpenAllCompletesTheMapForTheGemsShown()
	{
		// Currency 5001 is seeded at 300, which the grid opening draws on.
		using (GameServer.Server server = Play.Home(Cards + ",\"currency\":{\"1\":120,\"2\":5000,\"5001\":300}"))
		{
			string labo = Menu + "Labo/", map = labo + "Panel(LaboMap)/02CharaMap/PanelMap/", open = labo + "Panel(RewardDetail)/";
			Runner.Send("MainRoot/MainObject", "OnButtonBattleRoad", null);
			Runner.Idle();
			Runner.Tap(labo + "Panel(LaboSelect)/AfterOpen/BoostBtn");
			Runner.Idle();
			Runner.Tap(labo + "Panel(LaboList)/Panel/UIGrid/Map1000111");
			Runner.Idle();
			Runner.Tap(map + "Grid02");
			// Grid02 is refused until its neighbour Grid01 has been opened.
			Assert.Contains("LabelRelease  UILabel \"先に隣のマスを解放してください。\"", Runner.Screen());
			Runner.Tap(open + "Button_Back");
			Runner.Tap(map + "Grid01");
			Runner.Tap(open + "Button_Ok");
			Runner.Idle();
			// The 600 frames let the opening finish. Currency 5001 falls from 300 to 290, so
			// Grid01 cost 10.
			Runner.Frames(600);
			Assert.Equal(290, Player(server).Cur(5001));
			Assert.Equal("4", Runner.Find(labo + "Panel(LaboMap)/02CharaMap/Status/Item4/Num").GetComponent<UILabel>().text);

			// Opening all is priced at x1, and currency 1 falls from 120 to 119. Afterwards the
			// map holds six grids, and a present of target 1 with value 5 is queued.
			Runner.Tap(labo + "Panel(LaboMap)/OpenBtnGem");
			Assert.Contains("LabelCostCoinNum  UILabel \"x1\"", Runner.Screen());
			Runner.Tap(open + "Button_Ok");
			Runner.Idle();
			Runner.Frames(600);
			Assert.Contains("LabelCondition1  UILabel \"ジェムx5を手に入れた！\"", Runner.Screen());
			Assert.Equal(119, Player(server).Cur(1));
			Assert.Equal(6, Player(server).road_grids.Count);
			Assert.Contains(Player(server).presents, p => p.target_id == 1 && p.target_value == 5);
		}
	}

	[Fact]
	public void TheCardLibraryListsTheCharactersAndShowsTheOneChosen()
	{
		using (GameServer.Server server = Play.Home())
		{
			Runner.Send("MainRoot/MainObject", "OnButtonOther", null);
			Runner.Idle();
			Runner.Tap(Menu + "Panel(Menu60Other)/UITable/ButtonCardLibrary");
			Runner.Idle();
			// the name shown is the chosen character's, from his bust's atlas (KEN is 02)
			Runner.Tap(Menu + "Panel(Menu00)/gridCharaFace/chara02");
			Assert.Equal("Chara_KEN", Runner.Find(Menu + "Back(cardViewer)/charaName").GetComponent<UISprite>().atlas.name);
			Runner.Tap(Menu + "Panel(Menu00)/gridCharaFace/chara01");
			Assert.Equal("Chara_RYU", Runner.Find(Menu + "Back(cardViewer)/charaName").GetComponent<UISprite>().atlas.name);
		}
	}

	/// <summary>
	/// Recurses up to the root: an object B under a root A gives "A/B".
	/// </summary>
	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
