/*
 * Runs a deck-editing screen as a four-state machine. DECK_SELECT pages through decks,
 * FIGHTER_CHANGE picks a fighter per row, ARTS_SELECT shows one row's card slots, and ARTS_CHANGE
 * lists cards for one slot. Start calls InitMenu, which finds the panels, copies the user's decks
 * into deckList, wires buttons and retargets the side menu; coInitialize then fetches character
 * progress and may show newly released fighters. Edits change only the copies in deckList and set
 * isDeckChange. coSave sends a deck and copies it back into UserData on success, and Quit checks
 * the decks with MainCardCheck, may switch the active deck on the server, then runs an end action
 * and destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeckEdit : MonoBehaviour
{
	/// <summary>
	/// Root of every panel here; InitMenu moves it under the menu anchor, so OnDestroy destroys it
	/// explicitly.
	/// </summary>
	private GameObject parent;

	private GameObject panelTop;

	private GameObject panelCharacterSelect;

	private GameObject panelArtsSelect;

	private GameObject panelCardList;

	private GameObject panelBlack;

	private GameObject panelTeamRank;

	private GameObject panelNewCharacter;

	/// <summary>
	/// The card confirmation popup while it is open; non-null makes ShowCardSettingConfirmPopup
	/// return at once, so only one exists at a time.
	/// </summary>
	private GameObject confirmPopup;

	/// <summary>
	/// Paging component on offsetDeck; most button handlers return early while its IsMove is true,
	/// so input during a page slide is dropped.
	/// </summary>
	private ScrollPage scroll;

	/// <summary>
	/// Working copies of the user's decks keyed by deck_id; edits land here and reach UserData only
	/// after a successful coSave.
	/// </summary>
	private Dictionary<int, Deck> deckList;

	/// <summary>
	/// 1-based deck id, starting from the user's active deck; it indexes deckList and the
	/// PanelDeckNN pages, and ButtonLinkInit turns it into a 0-based scroll page.
	/// </summary>
	private int selectDeckId;

	/// <summary>
	/// Set index for edits; InitMenu and OnButtonCharacterSelect both set it to 1.
	/// </summary>
	private int selectSetId;

	/// <summary>
	/// Row being edited, 1..DECK_ROW_MAX once a row is picked; it stays 0 after InitMenu until a
	/// row button sets it.
	/// </summary>
	private int selectRowPos;

	/// <summary>
	/// Column being edited: column 1 is the main card and switches the card list and popup to their
	/// main-card layouts, higher columns are support slots, and column 0 of a row holds the
	/// fighter's character type.
	/// </summary>
	private int selectColPos;

	/// <summary>
	/// User card id chosen in the confirm popup, written into the deck by OnButtonPopupOK.
	/// </summary>
	private int newCardId;

	/// <summary>
	/// Fighter list filter: 0 shows every fighter, while 1 to 3 are compared with each fighter's
	/// card_type; OnButtonColorChange cycles it.
	/// </summary>
	private int fighterTypeFilter;

	/// <summary>
	/// Assign it through ChangeState, which also calls MenuReset; assigning it directly leaves the
	/// visible panels as they were.
	/// </summary>
	public DeckEdit.DECK_EDIT_STATE state;

	/// <summary>
	/// True while deckList holds edits not yet saved; coSave clears it only after the server
	/// accepts the deck.
	/// </summary>
	private bool isDeckChange;

	/// <summary>
	/// HP+ATK+DEF of the selected deck as computed by the last ChangeRank; OnButtonTeamRank hands
	/// it to the rank popup.
	/// </summary>
	private int totalStatus;

	/// <summary>
	/// CardList used in ARTS_CHANGE; it is added to the CardList object if missing, and OnDestroy
	/// calls its DestroyObject.
	/// </summary>
	private CardList cardListObject;

	/// <summary>
	/// The six side-menu buttons are pointed at this object by ChangeSideMenu and back at
	/// MainObject by ResetSideMenu.
	/// </summary>
	private UIButtonMessage buttonTop;

	private UIButtonMessage buttonQuest;

	private UIButtonMessage buttonFighter;

	private UIButtonMessage buttonDeck;

	private UIButtonMessage buttonGacha;

	private UIButtonMessage buttonMenu;

	/// <summary>
	/// InitMenu runs only while panelTop is unset, so a second Start on an already built screen
	/// skips the setup and only restarts the coroutine.
	/// </summary>
	private void Start()
	{
		if (this.panelTop == null)
		{
			this.InitMenu();
		}
		base.StartCoroutine(this.coInitialize());
	}

	/// <summary>
	/// Polls one frame at a time until the deck UIGrid has started, then leaves only the selected
	/// deck page active and adds SwipeContents where missing. Next it shows the wait panel,
	/// requests the character progress that the fighter list and rank labels read, and calls
	/// ShowNewCharacter. A positive response code opens the error dialog, but the method still goes
	/// on to ShowNewCharacter.
	/// </summary>
	private IEnumerator coInitialize()
	{
		UIGrid grid = Util.Find(this.panelTop, "offsetDeck", true).GetComponent<UIGrid>();
		while (!grid.started)
		{
			yield return 0;
		}
		for (int did = 1; did <= Deck.DECK_MAX; did++)
		{
			GameObject panelDeck = Util.Find(this.panelTop, string.Format("PanelDeck{0:00}", did), true);
			SwipeContents sc = panelDeck.GetComponent<SwipeContents>();
			if (sc == null)
			{
				panelDeck.AddComponent<SwipeContents>();
			}
			// Only the selected page stays active; the deck arrow handlers turn pages on and off
			// as the scroll moves.
			panelDeck.SetActive(did == this.selectDeckId);
		}
		main.SetWaitPanel(true);

		Sollavo.Lib.Web.Api.BattleRoad.Request.BattleRoadCharacter();
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}
		int code = WebUtil.ResponseData(new Func<string, int>(Sollavo.Lib.Web.Api.BattleRoad.Response.GetBattleRoadCharacter));
		if (code > 0)
		{
			main.SetErrorDialog(code);
		}
		this.ShowNewCharacter();

		main.SetWaitPanel(false);
		yield break;
	}

	/// <summary>
	/// Outside DECK_SELECT any detected swipe has its direction reset, so paging between decks only
	/// happens on the deck list.
	/// </summary>
	private void Update()
	{
		if (this.scroll == null)
		{
			return;
		}
		Swipe swipe = this.scroll.swipe;
		if (swipe == null)
		{
			return;
		}
		if (swipe.isSwipe())
		{
			if (this.state != DeckEdit.DECK_EDIT_STATE.DECK_SELECT)
			{
				swipe.ResetDirection();
			}
		}
	}

	/// <summary>
	/// Destroys the card list, then the reparented panel root, and finally hands the side-menu
	/// buttons back to MainObject.
	/// </summary>
	private void OnDestroy()
	{
		if (this.cardListObject != null)
		{
			this.cardListObject.DestroyObject();
		}
		UnityEngine.Object.Destroy(this.parent);
		this.ResetSideMenu();
	}

	/// <summary>
	/// Builds deckList from copies made with Deck.copy, so edits leave UserData alone until a save
	/// copies them back. If two decks share a deck_id, the later one replaces the earlier.
	/// </summary>
	private void InitDeckSet()
	{
		this.deckList = new Dictionary<int, Deck>(Deck.DECK_MAX);
		foreach (Deck current in UserData.userData.deck.Values)
		{
			Deck deck = new Deck();
			Deck.copy(deck, current);
			if (!this.deckList.ContainsKey(current.deck_id))
			{
				this.deckList.Add(current.deck_id, deck);
			}
			else
			{
				this.deckList[current.deck_id] = deck;
			}
		}
	}

	/// <summary>
	/// Points the side-menu buttons at this object, so their messages reach OnButtonTop,
	/// OnButtonGacha and the other handlers here instead of the main object.
	/// </summary>
	private void ChangeSideMenu()
	{
		this.buttonTop = Util.Find(main.objectPanelMenu00Menu, "Button0_top", true).GetComponent<UIButtonMessage>();
		this.buttonTop.target = base.gameObject;
		this.buttonQuest = Util.Find(main.objectPanelMenu00Menu, "Button1_street", true).GetComponent<UIButtonMessage>();
		this.buttonQuest.target = base.gameObject;
		this.buttonFighter = Util.Find(main.objectPanelMenu00Menu, "Button2_Fighter", true).GetComponent<UIButtonMessage>();
		this.buttonFighter.target = base.gameObject;
		this.buttonDeck = Util.Find(main.objectPanelMenu00Menu, "Button3_Team", true).GetComponent<UIButtonMessage>();
		this.buttonDeck.target = base.gameObject;
		this.buttonGacha = Util.Find(main.objectPanelMenu00Menu, "Button4_Shop", true).GetComponent<UIButtonMessage>();
		this.buttonGacha.target = base.gameObject;
		this.buttonMenu = Util.Find(main.objectPanelMenu00Menu, "Button5_other", true).GetComponent<UIButtonMessage>();
		this.buttonMenu.target = base.gameObject;
	}

	/// <summary>
	/// Restores the side-menu targets to MainObject under MainRoot; if that object is not found the
	/// buttons keep pointing here.
	/// </summary>
	private void ResetSideMenu()
	{
		GameObject gameObject = Util.Find(GameObject.Find("MainRoot"), "MainObject", false);
		if (gameObject != null)
		{
			this.buttonTop.target = gameObject;
			this.buttonQuest.target = gameObject;
			this.buttonFighter.target = gameObject;
			this.buttonDeck.target = gameObject;
			this.buttonGacha.target = gameObject;
			this.buttonMenu.target = gameObject;
		}
	}

	/// <summary>
	/// Order matters: selectDeckId must be set and deckList built before ButtonLinkInit and
	/// ChangeRank, because both read deckList (its Count and deckList[selectDeckId]). The parent
	/// panel is moved under the menu anchor before DeckEditRoot is destroyed, so the panels survive
	/// that Destroy.
	/// </summary>
	private void InitMenu()
	{
		GameObject gameObject = GameObject.Find("DeckEditRoot");
		GameObject gameObject2 = main.Find("Anchor(Menu)", "UI Root (2D)");
		this.parent = Util.Find(gameObject, "Panel(DeckEdit)", true);
		this.panelTop = Util.Find(this.parent, "Panel(DeckFormation)", true);
		this.panelCharacterSelect = Util.Find(this.parent, "Panel(FighterSelect)", true);
		this.panelArtsSelect = Util.Find(this.parent, "Panel(ArtsSetup)", true);
		this.panelCardList = Util.Find(this.parent, "Panel(CardSelect)", true);
		this.panelBlack = Util.Find(this.parent, "PanelBlack", true);
		this.panelNewCharacter = Util.Find(this.parent, "Panel(ReleaseChara)", true);
		this.panelNewCharacter.SetActive(false);
		this.panelTeamRank = Util.Find(this.parent, "Panel(TeanRankDetail)", true);
		this.panelTeamRank.SetActive(false);
		this.confirmPopup = null;
		this.parent.transform.parent = gameObject2.transform;
		UnityEngine.Object.Destroy(gameObject);
		GameObject gameObject3 = Util.Find(this.panelCardList, "CardList", true);
		this.cardListObject = gameObject3.GetComponent<CardList>();
		if (this.cardListObject == null)
		{
			this.cardListObject = gameObject3.AddComponent<CardList>();
		}
		this.selectDeckId = UserData.userData.info.deck_id;
		this.selectSetId = 1;
		this.selectRowPos = 0;
		this.selectColPos = 0;
		this.newCardId = 0;
		this.fighterTypeFilter = 0;
		this.isDeckChange = false;
		// PanelDeckBase is a hidden template; the loop clones it for each PanelDeckNN missing up
		// to DECK_MAX, so for deck 3 the clone is named PanelDeck03 and shows sprite NewDeckNum03.
		GameObject gameObject4 = Util.Find(this.panelTop, "DeckList/offsetDeck", true);
		GameObject gameObject5 = Util.Find(gameObject4, "PanelDeckBase", true);
		gameObject5.SetActive(false);
		for (int i = 1; i <= Deck.DECK_MAX; i++)
		{
			GameObject gameObject6 = Util.Find(this.panelTop, string.Format("PanelDeck{0:00}", i), false);
			if (!gameObject6)
			{
				gameObject6 = (UnityEngine.Object.Instantiate(gameObject5) as GameObject);
				gameObject6.name = string.Format("PanelDeck{0:00}", i);
				gameObject6.transform.parent = gameObject5.transform.parent;
				gameObject6.transform.localPosition = gameObject5.transform.localPosition;
				gameObject6.transform.localScale = gameObject5.transform.localScale;

				UISprite uISprite = Util.Find(gameObject6, "DeckNum/DeckId", true).GetComponent<UISprite>();
				uISprite.spriteName = string.Format("NewDeckNum{0:00}", i);
				uISprite.MakePixelPerfect();
				gameObject6.SetActive(true);
			}
		}
		// Repositions the grid after the clones are added so every page gets its own slot.
		gameObject4.GetComponent<UIGrid>().Reposition();
		this.InitDeckSet();
		// Fills every deck page once, so pages that slide into view already show their fighters.
		foreach (Deck current in this.deckList.Values)
		{
			this.DeckParamReset(current);
		}
		this.ChangeRank();
		this.ButtonLinkInit();
		this.ChangeSideMenu();
		this.SetCommonLabel();
		// Hides the main object's deck menu panels while editing; BackToCardTop turns them back
		// on.
		main.objectPanelMenu20Deck.SetActive(false);
		main.objectPanelBack20Deck.SetActive(false);
		this.ChangeState(DeckEdit.DECK_EDIT_STATE.DECK_SELECT);
		// Routes the device back button to OnButtonBack; the popups later swap this target and
		// remove it again.
		BackButtonController.SetTarget(base.gameObject, "OnButtonBack");

		// tutorial
		TutorialPanel.checkTutorial(TutorialPanel.TutorialSituation.DeckTop);
	}

	/// <summary>
	/// Fills the title and caution labels of the top, fighter and arts panels from the Deck message
	/// table.
	/// </summary>
	private void SetCommonLabel()
	{
		main.SetLabelText("Title/aLabel_menuTitle", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "TITLE_TOP_1", new object[0]), this.panelTop);
		main.SetLabelText("Title/aLabel_menuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "TITLE_TOP_2", new object[0]), this.panelTop);
		main.SetLabelText("LabelCaution", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "CAUTION_CLONE", new object[0]), this.panelTop);
		main.SetLabelText("Title/aLabel_menuTitle", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "TITLE_FIGHTER_1", new object[0]), this.panelCharacterSelect);
		main.SetLabelText("Title/aLabel_menuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "TITLE_FIGHTER_2", new object[0]), this.panelCharacterSelect);
		main.SetLabelText("Title/aLabel_menuTitle", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "TITLE_ARTS_1", new object[0]), this.panelArtsSelect);
		main.SetLabelText("Title/aLabel_menuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "TITLE_ARTS_2", new object[0]), this.panelArtsSelect);
		main.SetLabelText("LabelCaution", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "CAUTION_CLONE", new object[0]), this.panelArtsSelect);
	}

	/// <summary>
	/// Wires the panel buttons and sets up paging. The banner count is deckList.Count and the start
	/// page is selectDeckId - 1, so deck 1 is page 0. Swipes call the same handlers as the arrows,
	/// and each arrow is hidden at its end: with 3 decks and deck 3 selected, the left arrow shows
	/// and the right is hidden.
	/// </summary>
	private void ButtonLinkInit()
	{
		main.SetButtonMessage(Util.Find(this.panelTop, "Button_Back", true), "OnButtonBack", base.gameObject);
		main.SetButtonMessage(Util.Find(this.panelTop, "Button_Select", true), "OnButtonAutoEdit", base.gameObject);
		main.SetButtonMessage(Util.Find(this.panelTop, "TeamRank", true), "OnButtonTeamRank", base.gameObject);
		main.SetButtonMessage(Util.Find(this.panelCharacterSelect, "Button_Back", true), "OnButtonBack", base.gameObject);
		main.SetButtonMessage(Util.Find(this.panelCharacterSelect, "ColorChange", true), "OnButtonCardTypeChange", base.gameObject);
		main.SetButtonMessage(Util.Find(this.panelArtsSelect, "Button_Back", true), "OnButtonBack", base.gameObject);
		main.SetButtonMessage(Util.Find(this.panelArtsSelect, "Button_Select", true), "OnButtonAutoEdit", base.gameObject);
		main.SetButtonMessage(Util.Find(this.panelCardList, "Button_Back", true), "OnButtonBack", base.gameObject);
		this.scroll = Util.Find(this.panelTop, "offsetDeck", true).GetComponent<ScrollPage>();
		this.scroll.SetBannerNum(this.deckList.Count);
		this.scroll.SetPosSuddenly(this.selectDeckId - 1);
		this.scroll.SetSwipeAction(new Action(this.OnButtonDeckLeft), new Action(this.OnButtonDeckRight));
		GameObject gameObject = Util.Find(this.panelTop, "arrowLeft", true);
		gameObject.SetActive(this.selectDeckId > 1);
		main.SetButtonMessage(gameObject, "OnButtonDeckLeft", base.gameObject);
		GameObject gameObject2 = Util.Find(this.panelTop, "arrowRight", true);
		gameObject2.SetActive(this.selectDeckId < this.deckList.Count);
		main.SetButtonMessage(gameObject2, "OnButtonDeckRight", base.gameObject);
	}

	/// <summary>
	/// Shows a one-button dialog and waits a frame at a time until any button is chosen, then
	/// destroys it; the choice itself is not read.
	/// </summary>
	private IEnumerator coShowDialog(string text, string button)
	{
		DialogPanel1 dialog = DialogPanel1.ShowDialogBox(Util.FindActive("DialogCamera", true));
		dialog.messageText = text;
		dialog.SetButtonText(button);
		while (dialog.selectedButton == DialogPanel1.Button.NONE)
		{
			yield return 0;
		}
		UnityEngine.Object.Destroy(dialog.gameObject);
		yield break;
	}

	public void ChangeState(DeckEdit.DECK_EDIT_STATE nextState)
	{
		this.state = nextState;
		this.MenuReset();
	}

	/// <summary>
	/// Rebuilds the panel for the current state; AutoEdit and DeckReset callers also use it to
	/// redraw without changing state.
	/// </summary>
	private void MenuReset()
	{
		switch (this.state)
		{
		case DeckEdit.DECK_EDIT_STATE.DECK_SELECT:
			this.MenuDeckSelect();
			return;
		case DeckEdit.DECK_EDIT_STATE.FIGHTER_CHANGE:
			this.MenuFighterChange();
			return;
		case DeckEdit.DECK_EDIT_STATE.ARTS_SELECT:
			this.MenuArtsSelect();
			return;
		case DeckEdit.DECK_EDIT_STATE.ARTS_CHANGE:
			this.MenuArtsChange();
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Redraws only the selected deck's page before showing the top panel, then updates the team
	/// rank.
	/// </summary>
	private void MenuDeckSelect()
	{
		this.DeckParamReset(this.GetEditDeck());
		this.panelTop.SetActive(true);
		this.panelCharacterSelect.SetActive(false);
		this.panelArtsSelect.SetActive(false);
		this.panelCardList.SetActive(false);
		this.panelBlack.SetActive(false);
		this.ChangeRank();
	}

	/// <summary>
	/// Draws one deck page for set 1, one CardUnitNN per row up to DECK_ROW_MAX, showing only the
	/// column-1 card. An empty row shows CharacterOff with a TouchSelect{row} button. A filled row
	/// shows the fighter icon, type, row totals, up to three combo-skill icons, the main card and a
	/// support selector. The TouchSelect names end in the row digit that OnButtonCharacterSelect
	/// reads back.
	/// </summary>
	private void DeckParamReset(Deck deck)
	{
		GameObject gameObject = Util.Find(this.panelTop, string.Format("PanelDeck{0:00}", deck.deck_id), true);
		int setId = 1;
		int colPos = 1;
		for (int i = 1; i <= Deck.DECK_ROW_MAX; i++)
		{
			GameObject gameObject2 = Util.Find(gameObject, string.Format("CardUnit{0:00}", i), true);
			GameObject gameObject3 = Util.Find(gameObject2, "CharacterOn", true);
			GameObject gameObject4 = Util.Find(gameObject2, "CharacterOff", true);
			CharacterInfo characterInfo = deck.GetCharacterInfo(setId, i);
			if (characterInfo == null)
			{
				gameObject3.SetActive(false);
				gameObject4.SetActive(true);
				main.SetButtonMessage(Util.Find(gameObject4, "TouchSelect" + i, true), "OnButtonCharacterSelect", base.gameObject);
			}
			else
			{
				gameObject3.SetActive(true);
				gameObject4.SetActive(false);
				main.SetLabelText("CharaParam/LabelHP", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP", new object[0]), gameObject3);
				main.SetLabelText("CharaParam/LabelATK", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK", new object[0]), gameObject3);
				main.SetLabelText("CharaParam/LabelDEF", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF", new object[0]), gameObject3);
				CharacterType characterType = (CharacterType)characterInfo.characterType;
				UISprite uISprite = Util.Find(gameObject3, "CharaIcon/Sprite", true).GetComponent<UISprite>();
				// The sprite name is built from the CharacterType enum name, so the atlas needs
				// one labo_icon_ sprite per defined type.
				uISprite.spriteName = "labo_icon_" + characterType;
				main.SetButtonMessage(Util.Find(gameObject3, "CharaIcon/TouchSelect" + i, true), "OnButtonCharacterSelect", base.gameObject);
				string message = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "CHARA_TYPE_" + characterInfo.charaType, new object[0]);
				main.SetLabelText("CharaType/Label", message, gameObject3);
				// These are row totals from the Deck, not the base fighter stats shown on the
				// fighter screen.
				main.SetLabelText("CharaParam/NumTotalHP", deck.GetRowHp(setId, i).ToString(), gameObject3);
				main.SetLabelText("CharaParam/NumTotalATK", deck.GetRowAtk(setId, i).ToString(), gameObject3);
				main.SetLabelText("CharaParam/NumTotalDEF", deck.GetRowDef(setId, i).ToString(), gameObject3);
				Util.Find(gameObject3, "CharaParam/TagBC", true).SetActive(true);
				GameObject gameObject5 = Util.Find(gameObject3, "CharaParam/SkillGrid/Item1", true);
				// Each combo slot is shown only when the fighter has that skill, and its icon is
				// set only then.
				gameObject5.SetActive(characterInfo.ComboSkill_1 != null);
				if (characterInfo.ComboSkill_1 != null)
				{
					UISprite uISprite2 = Util.Find(gameObject5, "Image", true).GetComponent<UISprite>();
					uISprite2.spriteName = characterInfo.ComboSkill_1.iconName;
				}
				gameObject5 = Util.Find(gameObject3, "CharaParam/SkillGrid/Item2", true);
				gameObject5.SetActive(characterInfo.ComboSkill_2 != null);
				if (characterInfo.ComboSkill_2 != null)
				{
					UISprite uISprite3 = Util.Find(gameObject5, "Image", true).GetComponent<UISprite>();
					uISprite3.spriteName = characterInfo.ComboSkill_2.iconName;
				}
				gameObject5 = Util.Find(gameObject3, "CharaParam/SkillGrid/Item3", true);
				gameObject5.SetActive(characterInfo.ComboSkill_3 != null);
				if (characterInfo.ComboSkill_3 != null)
				{
					UISprite uISprite4 = Util.Find(gameObject5, "Image", true).GetComponent<UISprite>();
					uISprite4.spriteName = characterInfo.ComboSkill_3.iconName;
				}
				CardInfo cardInfo = deck.GetCardInfo(setId, i, colPos);
				GameObject gameObject6 = Util.Find(gameObject3, "CardUnit", true);
				DeckEditCardInfo deckEditCardInfo = gameObject6.GetComponent<DeckEditCardInfo>();
				if (deckEditCardInfo == null)
				{
					deckEditCardInfo = gameObject6.AddComponent<DeckEditCardInfo>();
				}
				// Stores which deck, set, row and column this card view stands for, along with the
				// card shown.
				deckEditCardInfo.SetDeckPos(deck.deck_id, setId, i, colPos);
				deckEditCardInfo.SetCardInfo(cardInfo, true, true);
				GameObject gameObject7 = Util.Find(gameObject3, "btn_SupportSelectAll/btn_SupportSelect", true);
				SupportSelectObject supportSelectObject = gameObject7.GetComponent<SupportSelectObject>();
				if (supportSelectObject == null)
				{
					supportSelectObject = gameObject7.AddComponent<SupportSelectObject>();
				}
				supportSelectObject.SetDeckPos(deck.deck_id, setId, i);
				supportSelectObject.SetInfo(deck, characterInfo);
			}
		}
	}

	/// <summary>
	/// Fills the fighter screen for the selected row and shows it with the black backdrop.
	/// </summary>
	private void MenuFighterChange()
	{
		this.InitFighterEdit(this.deckList[this.selectDeckId], this.selectRowPos);
		this.panelTop.SetActive(false);
		this.panelCharacterSelect.SetActive(true);
		this.panelArtsSelect.SetActive(false);
		this.panelCardList.SetActive(false);
		this.panelBlack.SetActive(true);

		// tutorial
		TutorialPanel.checkTutorial(TutorialPanel.TutorialSituation.DeckFighter);
	}

	/// <summary>
	/// Redraws the row order icons, scrolls the fighter list to the top and rebuilds it, then shows
	/// the stats of the row's current fighter. An empty row falls back to character type 1.
	/// </summary>
	private void InitFighterEdit(Deck deck, int defaultRowPos = 1)
	{
		this.UpdateFighterOrder();
		UIScrollBar component = Util.Find(this.panelCharacterSelect, "UIPanel (Scroll Bar)", true).GetComponent<UIScrollBar>();
		component.scrollValue = 0f;
		this.UpdateFighterList();
		int characterType = 1;
		CharacterInfo characterInfo = deck.GetCharacterInfo(1, defaultRowPos);
		if (characterInfo != null)
		{
			characterType = characterInfo.characterType;
		}
		this.UpdateFighterParam(characterType);
	}

	/// <summary>
	/// Shows a fighter's base stats by building a fresh CharacterInfo from the type. The
	/// order-number sprite is set before the type check, so an undefined or NULL type updates only
	/// that sprite and leaves the rest as it was. Support pips SupOn1..SupOn(DECK_COL_MAX-1) light
	/// up to artsAdd: with artsAdd 2 and DECK_COL_MAX 4, SupOn1 and SupOn2 are on and SupOn3 is
	/// off.
	/// </summary>
	private void UpdateFighterParam(int characterType)
	{
		GameObject gameObject = Util.Find(this.panelCharacterSelect, "FighterSelect/01", true);
		UISprite uISprite = Util.Find(gameObject, "OrderNum", true).GetComponent<UISprite>();
		uISprite.spriteName = "OrderNum" + this.selectRowPos;
		uISprite.MakePixelPerfect();
		CharacterInfo characterInfo = new CharacterInfo(characterType);
		CharacterType characterType2 = (CharacterType)characterType;
		if (!Enum.IsDefined(typeof(CharacterType), characterType2))
		{
			return;
		}
		if (characterType2 == CharacterType.NULL)
		{
			return;
		}
		uISprite = Util.Find(gameObject, "IconName", true).GetComponent<UISprite>();
		uISprite.spriteName = "labo_name_" + characterType2;
		uISprite.MakePixelPerfect();
		for (int i = 1; i <= Deck.DECK_COL_MAX - 1; i++)
		{
			GameObject gameObject2 = Util.Find(gameObject, "SupOn" + i, true);
			gameObject2.SetActive(i <= characterInfo.artsAdd);
		}
		string message = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "CHARA_TYPE_" + characterInfo.charaType, new object[0]);
		main.SetLabelText("CharaType/Label", message, gameObject);
		message = MasterMessage.GetMessage(MasterMessage.Situation.BattleRoad, "FIGHTER_RANK", new object[0]);
		main.SetLabelText("Rank/LabelRank", message, gameObject);
		Sollavo.Lib.Web.Api.BattleRoad.CharacterProgress characterProgress = null;
		// TryGetValue leaves characterProgress null when the type has no progress entry, so the
		// rank shows "0".
		Sollavo.Lib.Web.Api.BattleRoad.Response.characterProgressList.TryGetValue(characterInfo.characterType, out characterProgress);
		main.SetLabelText("Rank/NumRank", (characterProgress != null) ? characterProgress.fighter_rank.ToString() : "0", gameObject);
		GameObject gameObject3 = Util.Find(gameObject, "CharaStand", true);
		MascotCharaController mascotCharaController = gameObject3.GetComponent<MascotCharaController>();
		if (mascotCharaController == null)
		{
			mascotCharaController = gameObject3.AddComponent<MascotCharaController>();
		}
		mascotCharaController.SetAtlas(characterInfo.characterType);
		gameObject = Util.Find(this.panelCharacterSelect, "FighterSelect/02", true);
		main.SetLabelText("Status/LabelHP", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP", new object[0]), gameObject);
		main.SetLabelText("Status/LabelATK", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK", new object[0]), gameObject);
		main.SetLabelText("Status/LabelDEF", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF", new object[0]), gameObject);
		main.SetLabelText("Status/NumHP", characterInfo.hp.ToString(), gameObject);
		main.SetLabelText("Status/NumATK", characterInfo.atk.ToString(), gameObject);
		main.SetLabelText("Status/NumDEF", characterInfo.def.ToString(), gameObject);
		Util.Find(gameObject, "BCSkill/TagBC", true).SetActive(true);
		GameObject gameObject4 = Util.Find(gameObject, "BCSkill/SkillGrid/Item1", true);
		gameObject4.SetActive(characterInfo.ComboSkill_1 != null);
		if (characterInfo.ComboSkill_1 != null)
		{
			UISprite uISprite2 = Util.Find(gameObject4, "Image", true).GetComponent<UISprite>();
			uISprite2.spriteName = characterInfo.ComboSkill_1.iconName;
			main.SetLabelText("Label", characterInfo.ComboSkill_1.detail, gameObject4);
		}
		gameObject4 = Util.Find(gameObject, "BCSkill/SkillGrid/Item2", true);
		gameObject4.SetActive(characterInfo.ComboSkill_2 != null);
		if (characterInfo.ComboSkill_2 != null)
		{
			UISprite uISprite3 = Util.Find(gameObject4, "Image", true).GetComponent<UISprite>();
			uISprite3.spriteName = characterInfo.ComboSkill_2.iconName;
			main.SetLabelText("Label", characterInfo.ComboSkill_2.detail, gameObject4);
		}
		gameObject4 = Util.Find(gameObject, "BCSkill/SkillGrid/Item3", true);
		gameObject4.SetActive(characterInfo.ComboSkill_3 != null);
		if (characterInfo.ComboSkill_3 != null)
		{
			UISprite uISprite4 = Util.Find(gameObject4, "Image", true).GetComponent<UISprite>();
			uISprite4.spriteName = characterInfo.ComboSkill_3.iconName;
			main.SetLabelText("Label", characterInfo.ComboSkill_3.detail, gameObject4);
		}
	}

	/// <summary>
	/// Draws the row icons for set 1: a filled row shows its fighter icon, an empty row shows its
	/// Touch marker, and Select marks selectRowPos. Each icon sends OnButtonBaseCharacterSelect,
	/// which reads the row from the name, e.g. CharaIcon2 gives row 2.
	/// </summary>
	private void UpdateFighterOrder()
	{
		Deck editDeck = this.GetEditDeck();
		GameObject gameObject = Util.Find(this.panelCharacterSelect, "OrderPanel", true);
		for (int i = 1; i <= Deck.DECK_ROW_MAX; i++)
		{
			GameObject gameObject2 = Util.Find(gameObject, "CharaIcon" + i, true);
			CharacterInfo characterInfo = editDeck.GetCharacterInfo(1, i);
			GameObject gameObject3 = Util.Find(gameObject2, "Icon", true);
			GameObject gameObject4 = Util.Find(gameObject2, "Touch", true);
			GameObject gameObject5 = Util.Find(gameObject2, "Select", true);
			if (characterInfo != null)
			{
				UISprite uISprite = gameObject3.GetComponent<UISprite>();
				string spriteName = "labo_icon_" + (CharacterType)characterInfo.characterType;
				uISprite.spriteName = spriteName;
				gameObject3.SetActive(true);
				gameObject4.SetActive(false);
			}
			else
			{
				gameObject3.SetActive(false);
				gameObject4.SetActive(true);
			}
			gameObject5.SetActive(i == this.selectRowPos);
			main.SetButtonMessage(gameObject2, "OnButtonBaseCharacterSelect", base.gameObject);
		}
	}

	/// <summary>
	/// Rebuilds the fighter grid from the progress list, cloning CharaBase into Chara{type:000}
	/// entries the first time a type appears. Chara000 stays active and wired, and picking it
	/// writes type 0 into the row. A fighter is greyed out and loses its button when it is locked,
	/// not owned, owned only as copies outside the last row, or already in the deck.
	/// </summary>
	private void UpdateFighterList()
	{
		GameObject gameObject = Util.Find(this.panelCharacterSelect, "OrderPanel/ColorChange", true);
		main.SetButtonMessage(gameObject, "OnButtonColorChange", base.gameObject);
		UISprite uISprite = Util.Find(gameObject, "Icon", true).GetComponent<UISprite>();
		string spriteName = string.Empty;
		switch (this.fighterTypeFilter)
		{
		case 0:
			spriteName = "IconAllS";
			break;
		case 1:
			spriteName = "IconRedS";
			break;
		case 2:
			spriteName = "IconGreenS";
			break;
		case 3:
			spriteName = "IconBlueS";
			break;
		}
		uISprite.spriteName = spriteName;
		Dictionary<int, int> characterTypeList = this.GetEditDeck().GetCharacterTypeList();
		GameObject gameObject2 = Util.Find(this.panelCharacterSelect, "PanelChara/CharaTable", true);
		GameObject gameObject3 = Util.Find(gameObject2, "Chara000", true);
		main.SetButtonMessage(gameObject3, "OnButtonNewCharacterSelect", base.gameObject);
		gameObject3.SetActive(true);
		GameObject gameObject4 = Util.Find(gameObject2, "CharaBase", true);
		gameObject4.SetActive(false);
		// Maps character type to whether every owned card of that type is a copy. An entry starts
		// true and is updated only while still true, so one non-copy makes it false for good:
		// copy, original, copy gives true, false, false.
		Dictionary<int, bool> dictionary = new Dictionary<int, bool>();
		foreach (UserData.UserCard current in UserData.userData.card)
		{
			MasterDB.CardCharacter characterById = MasterDB.GetCharacterById((int)MasterDBCardInfo.ByCardID(current.card_id).character_id);
			if (!dictionary.ContainsKey(characterById.character_type))
			{
				dictionary.Add(characterById.character_type, true);
			}
			bool flag = dictionary[characterById.character_type];
			if (flag)
			{
				dictionary[characterById.character_type] = current.is_copy;
			}
		}
		foreach (KeyValuePair<int, Sollavo.Lib.Web.Api.BattleRoad.CharacterProgress> current2 in Sollavo.Lib.Web.Api.BattleRoad.Response.characterProgressList)
		{
			MasterDB.CardCharacterName characterTypeById = MasterDB.GetCharacterTypeById(current2.Key);
			GameObject gameObject5 = Util.Find(gameObject2, string.Format("Chara{0:000}", current2.Key), false);
			if (gameObject5 == null)
			{
				gameObject5 = (UnityEngine.Object.Instantiate(gameObject4) as GameObject);
				gameObject5.name = string.Format("Chara{0:000}", current2.Key);
				gameObject5.transform.parent = gameObject4.transform.parent;
				gameObject5.transform.localPosition = gameObject4.transform.localPosition;
				gameObject5.transform.localScale = gameObject4.transform.localScale;
				GameObject gameObject6 = Util.Find(gameObject5, "Rank", true);
				main.SetLabelText("LabelRank", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "CHARA_TYPE_" + characterTypeById.chara_type, new object[0]), gameObject6);
				CardType cardType = (CardType)characterTypeById.card_type;
				Util.Find(gameObject6, "Icon", true).GetComponent<UISprite>().spriteName = "Icon" + cardType + "S";
			}
			bool flag = current2.Value.is_lock;
			bool flag2 = !dictionary.ContainsKey(current2.Key);
			// Copy-only fighters are blocked on every row but the last, which matches
			// SupportAutoEdit allowing copies only in the last row.
			bool flag3 = this.selectRowPos != Deck.DECK_ROW_MAX && !flag2 && dictionary[current2.Key];
			bool flag4 = characterTypeList.ContainsValue(current2.Key);
			CharacterType characterType = (CharacterType)current2.Key;
			uISprite = Util.Find(gameObject5, "IconScale/CharaIcon", true).GetComponent<UISprite>();
			string text = "labo_icon_" + characterType;
			if (flag || flag2 || flag3 || flag4)
			{
				text += "_off";
			}
			uISprite.spriteName = text;
			// Overlay priority: the lock icon marks locked or unowned, Off01 unowned but not
			// locked, Off02 locked, Off03 already in the deck, and Off04 copy-only but not in the
			// deck.
			Util.Find(gameObject5, "icon_lock", true).SetActive(flag || flag2);
			Util.Find(gameObject5, "FighterSelectOff01", true).SetActive(!flag && flag2);
			Util.Find(gameObject5, "FighterSelectOff02", true).SetActive(flag);
			Util.Find(gameObject5, "FighterSelectOff03", true).SetActive(flag4);
			Util.Find(gameObject5, "FighterSelectOff04", true).SetActive(!flag4 && flag3);
			if (flag || flag2 || flag3 || flag4)
			{
				main.SetButtonMessage(gameObject5, string.Empty, base.gameObject);
			}
			else
			{
				main.SetButtonMessage(gameObject5, "OnButtonNewCharacterSelect", base.gameObject);
			}
			// Filter 0 shows every entry; otherwise only fighters whose card_type equals the
			// filter stay visible.
			if (this.fighterTypeFilter == 0)
			{
				gameObject5.SetActive(true);
			}
			else
			{
				gameObject5.SetActive(characterTypeById.card_type == this.fighterTypeFilter);
			}
		}
		// Asks the table to lay out again, since entries were cloned or toggled.
		gameObject2.GetComponent<UITable>().repositionNow = true;
	}

	/// <summary>
	/// Fills the arts panel for the selected row and shows it with the black backdrop.
	/// </summary>
	private void MenuArtsSelect()
	{
		this.DeckSupportParamReset(this.deckList[this.selectDeckId], this.selectSetId, this.selectRowPos);
		this.panelTop.SetActive(false);
		this.panelCharacterSelect.SetActive(false);
		this.panelArtsSelect.SetActive(true);
		this.panelCardList.SetActive(false);
		this.panelBlack.SetActive(true);

		// tutorial
		TutorialPanel.checkTutorial(TutorialPanel.TutorialSituation.DeckAssist);
	}

	/// <summary>
	/// Draws one row's detail: fighter, rank, row totals with bonuses, the super combo from the
	/// column-1 card, combo skills and one card view per column. If the row has no fighter, or the
	/// fighter has no progress entry, it switches to DECK_SELECT and returns before drawing the
	/// rest.
	/// </summary>
	private void DeckSupportParamReset(Deck deck, int set_id, int row_pos)
	{
		GameObject gameObject = Util.Find(this.panelArtsSelect, "FighterSelect/01", true);
		UISprite uISprite = Util.Find(gameObject, "OrderNum", true).GetComponent<UISprite>();
		uISprite.spriteName = "OrderNum" + row_pos;
		uISprite.MakePixelPerfect();
		CharacterInfo characterInfo = deck.GetCharacterInfo(set_id, row_pos);
		if (characterInfo == null)
		{
			this.ChangeState(DeckEdit.DECK_EDIT_STATE.DECK_SELECT);
			return;
		}
		CharacterType characterType = (CharacterType)characterInfo.characterType;
		uISprite = Util.Find(gameObject, "IconName", true).GetComponent<UISprite>();
		uISprite.spriteName = "labo_name_" + characterType;
		uISprite.MakePixelPerfect();
		string message = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "CHARA_TYPE_" + characterInfo.charaType, new object[0]);
		main.SetLabelText("CharaType/Label", message, gameObject);
		message = MasterMessage.GetMessage(MasterMessage.Situation.BattleRoad, "FIGHTER_RANK", new object[0]);
		main.SetLabelText("Rank/LabelRank", message, gameObject);
		Sollavo.Lib.Web.Api.BattleRoad.CharacterProgress characterProgress = null;
		if (Sollavo.Lib.Web.Api.BattleRoad.Response.characterProgressList.TryGetValue(characterInfo.characterType, out characterProgress))
		{
			main.SetLabelText("Rank/NumRank", characterProgress.fighter_rank.ToString(), gameObject);
		}
		else
		{
			this.ChangeState(DeckEdit.DECK_EDIT_STATE.DECK_SELECT);
			return;
		}
		GameObject gameObject2 = Util.Find(gameObject, "CharaStand", true);
		MascotCharaController mascotCharaController = gameObject2.GetComponent<MascotCharaController>();
		if (mascotCharaController == null)
		{
			mascotCharaController = gameObject2.AddComponent<MascotCharaController>();
		}
		mascotCharaController.SetAtlas(characterInfo.characterType);
		gameObject = Util.Find(this.panelArtsSelect, "FighterSelect/02", true);
		main.SetLabelText("Status/LabelHP", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP", new object[0]), gameObject);
		main.SetLabelText("Status/LabelATK", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK", new object[0]), gameObject);
		main.SetLabelText("Status/LabelDEF", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF", new object[0]), gameObject);
		int rowHp = deck.GetRowHp(set_id, row_pos);
		int rowAtk = deck.GetRowAtk(set_id, row_pos);
		int rowDef = deck.GetRowDef(set_id, row_pos);
		main.SetLabelText("Status/NumHP", rowHp.ToString(), gameObject);
		main.SetLabelText("Status/NumATK", rowAtk.ToString(), gameObject);
		main.SetLabelText("Status/NumDEF", rowDef.ToString(), gameObject);
		// The bonus is the row total minus the fighter's base stat: row HP 1500 over base HP 1200
		// shows "(+300)".
		main.SetLabelText("Status/NumHPAdd", "(+" + (rowHp - characterInfo.hp) + ")", gameObject);
		main.SetLabelText("Status/NumATKAdd", "(+" + (rowAtk - characterInfo.atk) + ")", gameObject);
		main.SetLabelText("Status/NumDEFAdd", "(+" + (rowDef - characterInfo.def) + ")", gameObject);
		GameObject gameObject3 = Util.Find(gameObject, "SCSkill/On", true);
		GameObject gameObject4 = Util.Find(gameObject, "SCSkill/Off", true);
		CardInfo cardInfo = deck.GetCardInfo(set_id, row_pos, 1);
		// Without a column-1 card, a super combo, or with combo id 0, the Off block shows "-";
		// otherwise CostOn1..3 light up to skillCost, so cost 2 lights CostOn1 and CostOn2.
		if (cardInfo == null || cardInfo.superCombo == null || cardInfo.superCombo.superComboId == 0)
		{
			gameObject3.SetActive(false);
			gameObject4.SetActive(true);
			main.SetLabelText("LabelLeaderSkillExplane", "-", gameObject4);
		}
		else
		{
			gameObject3.SetActive(true);
			gameObject4.SetActive(false);
			main.SetLabelText("LabelLeaderSkillExplane", cardInfo.superCombo.detail, gameObject3);
			for (int j = 1; j <= 3; j++)
			{
				GameObject gameObject5 = Util.Find(gameObject3, "Cost/CostOn" + j, true);
				gameObject5.SetActive(j <= cardInfo.superCombo.skillCost);
			}
		}
		Util.Find(gameObject, "BCSkill/TagBC", true).SetActive(true);
		GameObject gameObject6 = Util.Find(gameObject, "BCSkill/SkillGrid/Item1", true);
		gameObject6.SetActive(characterInfo.ComboSkill_1 != null);
		if (characterInfo.ComboSkill_1 != null)
		{
			UISprite uISprite2 = Util.Find(gameObject6, "Image", true).GetComponent<UISprite>();
			uISprite2.spriteName = characterInfo.ComboSkill_1.iconName;
		}
		gameObject6 = Util.Find(gameObject, "BCSkill/SkillGrid/Item2", true);
		gameObject6.SetActive(characterInfo.ComboSkill_2 != null);
		if (characterInfo.ComboSkill_2 != null)
		{
			UISprite uISprite3 = Util.Find(gameObject6, "Image", true).GetComponent<UISprite>();
			uISprite3.spriteName = characterInfo.ComboSkill_2.iconName;
		}
		gameObject6 = Util.Find(gameObject, "BCSkill/SkillGrid/Item3", true);
		gameObject6.SetActive(characterInfo.ComboSkill_3 != null);
		if (characterInfo.ComboSkill_3 != null)
		{
			UISprite uISprite4 = Util.Find(gameObject6, "Image", true).GetComponent<UISprite>();
			uISprite4.spriteName = characterInfo.ComboSkill_3.iconName;
		}
		GameObject gameObject7 = Util.Find(this.panelArtsSelect, "Panel/UITable", true);
		// Column 1 is drawn by the fixed 01_UnitMain view; the loop below covers the support
		// columns 2..DECK_COL_MAX.
		int i = 1;
		GameObject gameObject8 = Util.Find(gameObject7, "01_UnitMain", true);
		main.SetLabelText("BG/LabelLv", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "LV", new object[0]), gameObject8);
		main.SetLabelText("BG/LabelHP", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP", new object[0]), gameObject8);
		main.SetLabelText("BG/LabelATK", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK", new object[0]), gameObject8);
		main.SetLabelText("BG/LabelDEF", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF", new object[0]), gameObject8);
		DeckEditCardInfo deckEditCardInfo = gameObject8.GetComponent<DeckEditCardInfo>();
		if (deckEditCardInfo == null)
		{
			deckEditCardInfo = gameObject8.AddComponent<DeckEditCardInfo>();
		}
		deckEditCardInfo.SetDeckPos(deck.deck_id, set_id, row_pos, i);
		deckEditCardInfo.SetCardInfo(cardInfo, true, true);
		GameObject gameObject9 = Util.Find(gameObject7, "02_UnitSubBase", true);
		main.SetLabelText("BG/LabelLv", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "LV", new object[0]), gameObject9);
		main.SetLabelText("BG/LabelHP", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP", new object[0]), gameObject9);
		main.SetLabelText("BG/LabelATK", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK", new object[0]), gameObject9);
		main.SetLabelText("BG/LabelDEF", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF", new object[0]), gameObject9);
		main.SetLabelText("Lock/Label", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "FIGHTER_RELEASE", new object[0]), gameObject9);
		// 02_UnitSubBase is a hidden template; missing 02_UnitSub{col} views are cloned from it,
		// and its labels are filled first so every clone inherits them.
		gameObject9.SetActive(false);
		i = 2;
		while (i <= Deck.DECK_COL_MAX)
		{
			gameObject8 = Util.Find(gameObject7, "02_UnitSub" + i, false);
			if (gameObject8 == null)
			{
				gameObject8 = (UnityEngine.Object.Instantiate(gameObject9) as GameObject);
				gameObject8.name = "02_UnitSub" + i;
				gameObject8.transform.parent = gameObject9.transform.parent;
				gameObject8.transform.localPosition = gameObject9.transform.localPosition;
				gameObject8.transform.localScale = gameObject9.transform.localScale;
				gameObject8.SetActive(true);
			}
			CardInfo cardInfo2 = deck.GetCardInfo(set_id, row_pos, i);
			deckEditCardInfo = gameObject8.GetComponent<DeckEditCardInfo>();
			if (deckEditCardInfo == null)
			{
				deckEditCardInfo = gameObject8.AddComponent<DeckEditCardInfo>();
			}
			deckEditCardInfo.SetDeckPos(deck.deck_id, set_id, row_pos, i);
			deckEditCardInfo.SetCardInfo(cardInfo2, true, true);
			GameObject gameObject10 = Util.Find(gameObject8, "Lock", true);
			// A column is locked when column - 1 exceeds artsAdd: with artsAdd 1, column 2 is open
			// (1 > 1 is false) and column 3 is locked (2 > 1).
			gameObject10.SetActive(i - 1 > characterInfo.artsAdd);
			i++;
		}
		gameObject7.GetComponent<UITable>().repositionNow = true;
	}

	/// <summary>
	/// Hands the current selection and deck to the card list before Init. Column 0 of the row gives
	/// the fighter's character type. Column 1 opens the main-card list, and any other column opens
	/// the support list. Either way a chosen card goes to ShowCardSettingConfirmPopup.
	/// </summary>
	private void MenuArtsChange()
	{
		this.panelTop.SetActive(false);
		this.panelCharacterSelect.SetActive(false);
		this.panelArtsSelect.SetActive(false);
		this.panelCardList.SetActive(true);
		this.panelBlack.SetActive(true);
		this.cardListObject.selectDeckId = this.selectDeckId;
		this.cardListObject.selectSetId = this.selectSetId;
		this.cardListObject.selectRowPos = this.selectRowPos;
		this.cardListObject.selectColPos = this.selectColPos;
		Deck editDeck = this.GetEditDeck();
		this.cardListObject.editDeck = editDeck;
		this.cardListObject.selectCharacterType = editDeck.GetCardId(this.selectSetId, this.selectRowPos, 0);
		if (this.selectColPos == 1)
		{
			main.SetLabelText("Title/aLabel_menuTitle", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "TITLE_ARTS_LIST_MAIN_1", new object[0]), this.panelCardList);
			main.SetLabelText("Title/aLabel_menuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "TITLE_ARTS_LIST_MAIN_2", new object[0]), this.panelCardList);
			this.cardListObject.Init(CardList.SELECT_CASE.DECK_MAIN_SINGLE, new Action<int>(this.ShowCardSettingConfirmPopup), null, 1);
		}
		else
		{
			main.SetLabelText("Title/aLabel_menuTitle", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "TITLE_ARTS_LIST_SUPPORT_1", new object[0]), this.panelCardList);
			main.SetLabelText("Title/aLabel_menuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "TITLE_ARTS_LIST_SUPPORT_2", new object[0]), this.panelCardList);
			this.cardListObject.Init(CardList.SELECT_CASE.DECK_SUPPORT_SINGLE, new Action<int>(this.ShowCardSettingConfirmPopup), null, 1);
		}
	}

	/// <summary>
	/// Deck 1 whose GetMainCardId(1) is 0 gets the NO_LEADER_CARD dialog and is not sent; other
	/// decks go straight to coSave.
	/// </summary>
	private void Save()
	{
		Deck deck = this.deckList[this.selectDeckId];
		if (this.selectDeckId == 1 && deck.GetMainCardId(1) == 0)
		{
			string messageDeckByCode = MasterDB.GetMessageDeckByCode("NO_LEADER_CARD");
			string messageButtonByCode = MasterDB.GetMessageButtonByCode("ACCEPT");
			base.StartCoroutine(this.coShowDialog(messageDeckByCode, messageButtonByCode));
			return;
		}
		base.StartCoroutine(this.coSave(this.selectDeckId, deck));
	}

	/// <summary>
	/// Sends the deck and waits for the reply. A nonzero code shows the error dialog and waits
	/// until it closes, leaving UserData and isDeckChange as they were. On success the local copy
	/// is copied into UserData, added if the id is new, and isDeckChange is cleared.
	/// </summary>
	private IEnumerator coSave(int deckId, Deck deck)
	{
		WebUtil.SetWaitPanel(true);
		WebFunc.UserDeckSetA(deck);
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}
		int code = WebUtil.ResponseData(new Func<string, int>(WebUtil.GetComData));
		if (code != 0)
		{
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while (main.ErrorDialogState)
			{
				yield return 0;
			}
			yield break;
		}
		if (UserData.userData.deck.ContainsKey(deckId))
		{
			Deck.copy(UserData.userData.deck[deckId], this.deckList[deckId]);
		}
		else
		{
			Deck current = new Deck();
			Deck.copy(current, this.deckList[deckId]);
			UserData.userData.deck.Add(deckId, current);
		}
		this.isDeckChange = false;
		WebUtil.SetWaitPanel(false);
		yield break;
	}

	private void Quit(Action EndAction = null)
	{
		base.StartCoroutine(this.coQuit(EndAction));
	}

	/// <summary>
	/// With no end action given, BackToCardTop is used. Unsaved edits go through coSaveAndQuit.
	/// Otherwise MainCardCheck runs: -1 stays on the screen, and a deck id that differs from the
	/// user's active deck is sent to the server before the end action runs and this object is
	/// destroyed.
	/// </summary>
	private IEnumerator coQuit(Action EndAction = null)
	{
		if (EndAction == null)
		{
			EndAction = new Action(this.BackToCardTop);
		}
		if (this.isDeckChange)
		{
			yield return base.StartCoroutine(this.coSaveAndQuit(EndAction));
		}
		else
		{
			int saveDeckId = this.MainCardCheck();
			if (saveDeckId == -1)
			{
				yield break;
			}
			if (UserData.userData.info.deck_id != saveDeckId)
			{
				yield return base.StartCoroutine(this.coUpdateUseDeck(saveDeckId));
			}
			EndAction();
			UnityEngine.Object.Destroy(base.gameObject);
		}
		yield break;
	}

	/// <summary>
	/// Hands the back button to the main object and reshows the deck menu panels that InitMenu hid.
	/// </summary>
	private void BackToCardTop()
	{
		BackButtonController.Reset();
		BackButtonController.SetTarget(main.mainObj.gameObject, "OnButtonDeckBack");
		main.objectPanelMenu20Deck.SetActive(true);
		main.objectPanelBack20Deck.SetActive(true);
	}

	/// <summary>
	/// Picks the deck id to make active, or returns -1 after showing NO_LEADER_CARD. A row passes
	/// when its character type and its set-1 battle card are both set or both zero; in deck 1, row
	/// 1 with character type 0 also fails. When the selected deck fails and is not deck 1, deck 1
	/// is loaded and scanned by the same rules.
	/// </summary>
	private int MainCardCheck()
	{
		int num = this.selectDeckId;
		Deck deck = this.GetEditDeck();
		bool flag = false;
		Dictionary<int, int> characterTypeList = deck.GetCharacterTypeList();
		Dictionary<int, int> battleCardIdList = deck.GetBattleCardIdList(1);
		foreach (KeyValuePair<int, int> current in characterTypeList)
		{
			if (num == 1 && current.Key == 1 && current.Value == 0)
			{
				flag = true;
				break;
			}
			int num2 = 0;
			battleCardIdList.TryGetValue(current.Key, out num2);
			if ((current.Value > 0 && num2 == 0) || (current.Value == 0 && num2 > 0))
			{
				flag = true;
				break;
			}
		}
		if (flag && num != 1)
		{
			num = 1;
			deck = this.deckList[num];
			characterTypeList = deck.GetCharacterTypeList();
			battleCardIdList = deck.GetBattleCardIdList(1);
			foreach (KeyValuePair<int, int> current2 in characterTypeList)
			{
				if (current2.Key == 1 && current2.Value == 0)
				{
					flag = true;
					break;
				}
				int num3 = 0;
				battleCardIdList.TryGetValue(current2.Key, out num3);
				if ((current2.Value > 0 && num3 == 0) || (current2.Value == 0 && num3 > 0))
				{
					flag = true;
					break;
				}
			}
		}
		if (flag)
		{
			string messageDeckByCode = MasterDB.GetMessageDeckByCode("NO_LEADER_CARD");
			string messageButtonByCode = MasterDB.GetMessageButtonByCode("ACCEPT");
			base.StartCoroutine(this.coShowDialog(messageDeckByCode, messageButtonByCode));
			return -1;
		}
		return num;
	}

	/// <summary>
	/// Asks the server to make deck_id the active deck; a nonzero code shows the error dialog and
	/// waits until it closes.
	/// </summary>
	private IEnumerator coUpdateUseDeck(int deck_id)
	{
		WebUtil.SetWaitPanel(true);
		WebFunc.ChangeDeckIdA(deck_id);
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}
		int code = WebUtil.ResponseData(new Func<string, int>(WebUtil.GetDeckChange));
		if (code != 0)
		{
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while (main.ErrorDialogState)
			{
				yield return 0;
			}
			yield break;
		}
		WebUtil.SetWaitPanel(false);
		yield break;
	}

	/// <summary>
	/// Indexes deckList directly, so selectDeckId must be a key of deckList.
	/// </summary>
	public Deck GetEditDeck()
	{
		return this.deckList[this.selectDeckId];
	}

	/// <summary>
	/// Ids below 1 or above deckList.Count fall back to the selected deck, so 0 returns the current
	/// deck. This treats deck ids as running from 1 to Count.
	/// </summary>
	public Deck GetEditDeck(int deckId)
	{
		if (deckId < 1)
		{
			deckId = this.selectDeckId;
		}
		if (deckId > this.deckList.Count)
		{
			deckId = this.selectDeckId;
		}
		return this.deckList[deckId];
	}

	/// <summary>
	/// Collects the user's cards with cardMode 1 and sorts them by HP+ATK+DEF, highest first, since
	/// the comparer returns num2 - num: totals 900 and 1200 sort 1200 first. A nonzero row_pos
	/// fills only that row of selectSetId. Zero fills every row of each set, stopping after a set
	/// once the pool is empty. The deck is then marked changed.
	/// </summary>
	private void AutoEdit(int row_pos = 0)
	{
		Deck deck = this.deckList[this.selectDeckId];
		Dictionary<int, CardInfo> dictionary = new Dictionary<int, CardInfo>();
		foreach (int current in UserData.userData.card_list.Keys)
		{
			CardInfo cardInfo = MasterUtil.makeCardInfoFromUserCardID(current);
			if (cardInfo.cardMode == 1)
			{
				dictionary.Add(current, cardInfo);
			}
		}
		List<KeyValuePair<int, CardInfo>> list = new List<KeyValuePair<int, CardInfo>>(dictionary);
		list.Sort(delegate(KeyValuePair<int, CardInfo> a, KeyValuePair<int, CardInfo> b)
		{
			CardInfo value = a.Value;
			CardInfo value2 = b.Value;
			int num = value.hp + value.atk + value.def;
			int num2 = value2.hp + value2.atk + value2.def;
			return num2 - num;
		});
		if (row_pos != 0)
		{
			this.SupportAutoEdit(ref deck, this.selectSetId, row_pos, ref list);
		}
		else
		{
			int num = Deck.DECK_ROW_MAX;
			foreach (KeyValuePair<int, Deck.DeckSet> current2 in deck.deckSets)
			{
				for (int i = 1; i <= num; i++)
				{
					this.SupportAutoEdit(ref deck, current2.Key, i, ref list);
				}
				if (list.Count == 0)
				{
					break;
				}
			}
		}
		this.isDeckChange = true;
	}

	/// <summary>
	/// For each column up to the smaller of supportSetMax and DECK_COL_MAX, puts the strongest
	/// remaining card whose character type matches the row's fighter. Copies are allowed only in
	/// the last row. A used card leaves the pool so it cannot fill another slot. Removal waits
	/// until after the loop because changing a List during foreach throws. A column with no
	/// matching card keeps its current card.
	/// </summary>
	private void SupportAutoEdit(ref Deck deck, int set_id, int row_pos, ref List<KeyValuePair<int, CardInfo>> userCardList)
	{
		int characterType = deck.GetCharacterType(row_pos);
		int supportSetMax = deck.GetSupportSetMax(set_id, row_pos);
		for (int i = 1; i <= supportSetMax; i++)
		{
			if (i > Deck.DECK_COL_MAX)
			{
				break;
			}
			List<KeyValuePair<int, CardInfo>> list = new List<KeyValuePair<int, CardInfo>>();
			foreach (KeyValuePair<int, CardInfo> current in userCardList)
			{
				MasterDB.CardCharacter characterById = MasterDB.GetCharacterById((int)current.Value.characterID);
				if (characterById.character_type == characterType && (row_pos == Deck.DECK_ROW_MAX || !current.Value.isCopy))
				{
					deck.SetCardId(current.Key, set_id, row_pos, i);
					list.Add(current);
					break;
				}
			}
			foreach (KeyValuePair<int, CardInfo> current2 in list)
			{
				userCardList.Remove(current2);
			}
			if (userCardList.Count == 0)
			{
				break;
			}
		}
	}

	/// <summary>
	/// In ARTS_SELECT it reads the row's character type and column-1 card and writes them back with
	/// SetCardId. In DECK_SELECT it does the same for every row of the selected set, writing column
	/// 1 only where a battle card exists. Either way the deck is marked changed.
	/// </summary>
	private void DeckReset(bool AllReset = false)
	{
		Deck deck = this.deckList[this.selectDeckId];
		if (this.state == DeckEdit.DECK_EDIT_STATE.ARTS_SELECT)
		{
			int characterType = deck.GetCharacterType(this.selectRowPos);
			int cardId = deck.GetCardId(this.selectSetId, this.selectRowPos, 1);
			deck.SetCardId(characterType, this.selectSetId, this.selectRowPos, 0);
			deck.SetCardId(cardId, this.selectSetId, this.selectRowPos, 1);
		}
		else if (this.state == DeckEdit.DECK_EDIT_STATE.DECK_SELECT)
		{
			Dictionary<int, int> characterTypeList = deck.GetCharacterTypeList();
			Dictionary<int, int> battleCardIdList = deck.GetBattleCardIdList(this.selectSetId);
			foreach (KeyValuePair<int, int> current in characterTypeList)
			{
				deck.SetCardId(current.Value, this.selectSetId, current.Key, 0);
				int value = 0;
				if (battleCardIdList.TryGetValue(current.Key, out value))
				{
					deck.SetCardId(value, this.selectSetId, current.Key, 1);
				}
			}
		}
		this.isDeckChange = true;
	}

	/// <summary>
	/// Ignored while a web request is pending. On the deck list it leaves through OnButtonDeck
	/// unless the scroll is moving. On the fighter screen a null entry in set 1's battle card list
	/// blocks leaving with NO_FIGHTER; otherwise the deck is cleaned and the list shown. The arts
	/// screens step back one state.
	/// </summary>
	private void OnButtonBack()
	{
		if (WebUtil.WaitCheck(true))
		{
			return;
		}
		switch (this.state)
		{
		case DeckEdit.DECK_EDIT_STATE.DECK_SELECT:
			if (this.scroll.IsMove)
			{
				return;
			}
			this.OnButtonDeck();
			return;
		case DeckEdit.DECK_EDIT_STATE.FIGHTER_CHANGE:
		{
			Dictionary<int, CardInfo> battleCardInfoList = this.GetEditDeck().GetBattleCardInfoList(1);
			using (Dictionary<int, CardInfo>.ValueCollection.Enumerator enumerator = battleCardInfoList.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					if (enumerator.Current == null)
					{
						string messageDeckByCode = MasterDB.GetMessageDeckByCode("NO_FIGHTER");
						string messageButtonByCode = MasterDB.GetMessageButtonByCode("ACCEPT");
						base.StartCoroutine(this.coShowDialog(messageDeckByCode, messageButtonByCode));
						return;
					}
				}
			}
			this.GetEditDeck().Cleaning();
			this.ChangeState(DeckEdit.DECK_EDIT_STATE.DECK_SELECT);
			return;
		}
		case DeckEdit.DECK_EDIT_STATE.ARTS_SELECT:
			this.ChangeState(DeckEdit.DECK_EDIT_STATE.DECK_SELECT);
			return;
		case DeckEdit.DECK_EDIT_STATE.ARTS_CHANGE:
			this.ChangeState(DeckEdit.DECK_EDIT_STATE.ARTS_SELECT);
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Fills the whole deck on the deck list, or only the selected row elsewhere, then redraws the
	/// current panel.
	/// </summary>
	private void OnButtonAutoEdit()
	{
		if (this.scroll.IsMove)
		{
			return;
		}
		this.AutoEdit((this.state == DeckEdit.DECK_EDIT_STATE.DECK_SELECT) ? 0 : this.selectRowPos);
		this.MenuReset();
	}

	private void OnButtonSetReset()
	{
		if (this.scroll.IsMove)
		{
			return;
		}
		this.DeckReset(false);
		this.MenuReset();
	}

	/// <summary>
	/// Starts a save of the current deck's unsaved edits without waiting for it. If the scroll
	/// accepts the move it decrements the id and hides both arrows until the slide ends, then shows
	/// them by the new bounds. Only the target page and the page being left stay active, so moving
	/// from 3 to 2 keeps PanelDeck02 and PanelDeck03 on. The rank is recomputed even when the
	/// scroll refuses.
	/// </summary>
	private void OnButtonDeckLeft()
	{
		if (this.scroll.IsMove)
		{
			return;
		}
		if (!this.panelTop.activeSelf)
		{
			return;
		}
		if (this.selectDeckId <= 1)
		{
			return;
		}
		if (this.isDeckChange)
		{
			base.StartCoroutine(this.coSave(this.selectDeckId, this.deckList[this.selectDeckId]));
		}
		if (this.scroll.SetBeforePos())
		{
			this.selectDeckId--;
			GameObject gameObject = Util.Find(this.panelTop, "arrowLeft", true);
			GameObject gameObject2 = Util.Find(this.panelTop, "arrowRight", true);
			gameObject.SetActive(false);
			gameObject2.SetActive(false);
			this.scroll.SetMoveEndAction(delegate
			{
				gameObject.SetActive(this.selectDeckId > 1);
				gameObject2.SetActive(this.selectDeckId < this.deckList.Count);
			});
			for (int i = 1; i <= Deck.DECK_MAX; i++)
			{
				GameObject gameObject3 = Util.Find(this.panelTop, string.Format("PanelDeck{0:00}", i), true);
				bool flag = this.selectDeckId == i || this.selectDeckId + 1 == i;
				gameObject3.SetActive(flag);
			}
		}
		this.ChangeRank();
	}

	/// <summary>
	/// Mirror of OnButtonDeckLeft: moving from 2 to 3 keeps PanelDeck03 and PanelDeck02 active.
	/// </summary>
	private void OnButtonDeckRight()
	{
		if (this.scroll.IsMove)
		{
			return;
		}
		if (!this.panelTop.activeSelf)
		{
			return;
		}
		if (this.selectDeckId >= this.deckList.Count)
		{
			return;
		}
		if (this.isDeckChange)
		{
			base.StartCoroutine(this.coSave(this.selectDeckId, this.deckList[this.selectDeckId]));
		}
		if (this.scroll.SetNextPos())
		{
			this.selectDeckId++;
			GameObject gameObject = Util.Find(this.panelTop, "arrowLeft", true);
			GameObject gameObject2 = Util.Find(this.panelTop, "arrowRight", true);
			gameObject.SetActive(false);
			gameObject2.SetActive(false);
			this.scroll.SetMoveEndAction(delegate
			{
				gameObject.SetActive(this.selectDeckId > 1);
				gameObject2.SetActive(this.selectDeckId < this.deckList.Count);
			});
			for (int i = 1; i <= Deck.DECK_MAX; i++)
			{
				GameObject gameObject3 = Util.Find(this.panelTop, string.Format("PanelDeck{0:00}", i), true);
				bool flag = this.selectDeckId == i || this.selectDeckId - 1 == i;
				gameObject3.SetActive(flag);
			}
		}
		this.ChangeRank();
	}

	/// <summary>
	/// Reads the row from the character at index 11 of the button name: "TouchSelect" has 11
	/// letters, so TouchSelect3 gives 3. A failed parse sets num to 0, which the range check
	/// rejects.
	/// </summary>
	public void OnButtonCharacterSelect(GameObject obj)
	{
		if (this.scroll.IsMove)
		{
			return;
		}
		int num = 1;
		int.TryParse(obj.name.Substring(11, 1), out num);
		if (num < 1 || Deck.DECK_ROW_MAX < num)
		{
			return;
		}
		this.selectSetId = 1;
		this.selectRowPos = num;
		this.ChangeState(DeckEdit.DECK_EDIT_STATE.FIGHTER_CHANGE);
	}

	public void OnButtonSupportSelect(int set_id, int row_pos)
	{
		if (this.scroll.IsMove)
		{
			return;
		}
		this.selectSetId = set_id;
		this.selectRowPos = row_pos;
		this.ChangeState(DeckEdit.DECK_EDIT_STATE.ARTS_SELECT);
	}

	/// <summary>
	/// From the deck list a card opens ARTS_SELECT, and from ARTS_SELECT it opens ARTS_CHANGE; in
	/// other states the selection is only stored.
	/// </summary>
	public void OnButtonCardSelect(int set_id, int row_pos, int col_pos)
	{
		if (this.scroll.IsMove)
		{
			return;
		}
		this.selectSetId = set_id;
		this.selectRowPos = row_pos;
		this.selectColPos = col_pos;
		if (this.state == DeckEdit.DECK_EDIT_STATE.DECK_SELECT)
		{
			this.ChangeState(DeckEdit.DECK_EDIT_STATE.ARTS_SELECT);
		}
		else if (this.state == DeckEdit.DECK_EDIT_STATE.ARTS_SELECT)
		{
			this.ChangeState(DeckEdit.DECK_EDIT_STATE.ARTS_CHANGE);
		}
	}

	/// <summary>
	/// Writes the card straight into the selected slot without the confirm popup, returning to
	/// ARTS_SELECT when in ARTS_CHANGE.
	/// </summary>
	public void OnSelectBattleCard(int userCardId)
	{
		if (this.scroll.IsMove)
		{
			return;
		}
		Deck deck = this.deckList[this.selectDeckId];
		deck.SetCardId(userCardId, this.selectSetId, this.selectRowPos, this.selectColPos);
		this.isDeckChange = true;
		if (this.state == DeckEdit.DECK_EDIT_STATE.ARTS_CHANGE)
		{
			this.ChangeState(DeckEdit.DECK_EDIT_STATE.ARTS_SELECT);
		}
	}

	/// <summary>
	/// Opens the confirm popup under the dialog camera at 1.125 scale. Column 1 uses the leader
	/// layout; other columns use the support layout, whose caution text is formatted with
	/// SUPPORT_ADD_PARAM_RATE / 10 in integer division, so 300 gives 30. MainCard01 shows the
	/// slot's current card and MainCard02 the candidate, left empty when userCardId is 0 or less.
	/// The candidate is kept in newCardId and the back button then cancels.
	/// </summary>
	public void ShowCardSettingConfirmPopup(int userCardId)
	{
		if (this.confirmPopup != null)
		{
			return;
		}
		GameObject gameObject = Resources.Load("Prefab/DeckEdit/CardSettingConfirm") as GameObject;
		GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
		gameObject2.transform.parent = main.objectDialogCamera.transform;
		gameObject2.transform.localPosition = gameObject.transform.localPosition;
		gameObject2.transform.localScale = new Vector3(1.125f, 1.125f, 1.125f);
		this.confirmPopup = gameObject2;
		GameObject gameObject3 = Util.Find(gameObject2, "01_LeaderCard", true);
		GameObject gameObject4 = Util.Find(gameObject2, "02_SupCard", true);
		GameObject gameObject5;
		if (this.selectColPos == 1)
		{
			gameObject3.SetActive(true);
			gameObject4.SetActive(false);
			main.SetLabelText("title", MasterMessage.GetMessage(MasterMessage.Situation.Deck, "TITLE_CONFIRM_LEADER", new object[0]), gameObject3);
			gameObject5 = gameObject3;
		}
		else
		{
			gameObject3.SetActive(false);
			gameObject4.SetActive(true);
			string message = MasterMessage.GetMessage(MasterMessage.Situation.Deck, "TITLE_CONFIRM_SUPPORT", new object[0]);
			main.SetLabelText("title", message, gameObject4);
			message = MasterMessage.GetMessage(MasterMessage.Situation.Deck, "CAUTION_SUPPORT", new object[0]);
			message = string.Format(message, Deck.SUPPORT_ADD_PARAM_RATE / 10);
			main.SetLabelText("Caution", message, gameObject4);
			gameObject5 = gameObject4;
		}
		GameObject gameObject6 = Util.Find(gameObject5, "MainCard01", true);
		GameObject gameObject7 = Util.Find(gameObject5, "MainCard02", true);
		DeckEditCardInfo deckEditCardInfo = gameObject6.GetComponent<DeckEditCardInfo>();
		if (deckEditCardInfo == null)
		{
			deckEditCardInfo = gameObject6.AddComponent<DeckEditCardInfo>();
		}
		DeckEditCardInfo deckEditCardInfo2 = gameObject7.GetComponent<DeckEditCardInfo>();
		if (deckEditCardInfo2 == null)
		{
			deckEditCardInfo2 = gameObject7.AddComponent<DeckEditCardInfo>();
		}
		Deck editDeck = this.GetEditDeck();
		CardInfo cardInfo = editDeck.GetCardInfo(this.selectSetId, this.selectRowPos, this.selectColPos);
		deckEditCardInfo.SetDeckPos(this.selectDeckId, this.selectSetId, this.selectRowPos, this.selectColPos);
		deckEditCardInfo.SetCardInfo(cardInfo, false, false);
		CardInfo cardInfo2 = null;
		if (userCardId > 0)
		{
			cardInfo2 = MasterUtil.makeCardInfoFromUserCardID(userCardId);
		}
		deckEditCardInfo2.SetCardInfo(cardInfo2, false, false);
		main.SetLabelText("Label/labelLV", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "LV", new object[0]), gameObject6);
		main.SetLabelText("Label/labelLV", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "LV", new object[0]), gameObject7);
		main.SetLabelText("Label/labelHP", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP", new object[0]), gameObject6);
		main.SetLabelText("Label/labelHP", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP", new object[0]), gameObject7);
		main.SetLabelText("Label/labelATK", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK", new object[0]), gameObject6);
		main.SetLabelText("Label/labelATK", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK", new object[0]), gameObject7);
		main.SetLabelText("Label/labelDEF", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF", new object[0]), gameObject6);
		main.SetLabelText("Label/labelDEF", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF", new object[0]), gameObject7);
		GameObject gameObject8 = Util.Find(gameObject2, "ButtonOK", true);
		main.SetButtonMessage(gameObject8, "OnButtonPopupOK", base.gameObject);
		main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "OK", new object[0]), gameObject8);
		gameObject8 = Util.Find(gameObject2, "ButtonBack", true);
		main.SetButtonMessage(gameObject8, "OnButtonPopupCancel", base.gameObject);
		main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "BACK", new object[0]), gameObject8);
		this.newCardId = userCardId;
		BackButtonController.SetTarget(base.gameObject, "OnButtonPopupCancel");
	}

	/// <summary>
	/// Applies newCardId to the selected slot, returns from ARTS_CHANGE to ARTS_SELECT, closes the
	/// popup and removes the back-button target the popup set.
	/// </summary>
	private void OnButtonPopupOK()
	{
		Deck deck = this.deckList[this.selectDeckId];
		int cardId = deck.GetCardId(this.selectSetId, this.selectRowPos, this.selectColPos);
		deck.SetCardId(this.newCardId, this.selectSetId, this.selectRowPos, this.selectColPos);
		// Once isDeckChange is true it stays true; otherwise it becomes true only when the new id
		// differs, so choosing the card already in the slot leaves it false.
		this.isDeckChange = ((!this.isDeckChange) ? (cardId != this.newCardId) : this.isDeckChange);
		if (this.state == DeckEdit.DECK_EDIT_STATE.ARTS_CHANGE)
		{
			this.ChangeState(DeckEdit.DECK_EDIT_STATE.ARTS_SELECT);
		}
		if (this.confirmPopup != null)
		{
			UnityEngine.Object.Destroy(this.confirmPopup);
			this.confirmPopup = null;
		}
		BackButtonController.Remove();
	}

	private void OnButtonPopupCancel()
	{
		if (this.confirmPopup != null)
		{
			UnityEngine.Object.Destroy(this.confirmPopup);
			this.confirmPopup = null;
		}
		BackButtonController.Remove();
	}

	/// <summary>
	/// Reads the row from index 9 of the name: "CharaIcon" has 9 letters, so CharaIcon2 gives 2.
	/// Redraws only when the row changes.
	/// </summary>
	private void OnButtonBaseCharacterSelect(GameObject obj)
	{
		int num = 1;
		int.TryParse(obj.name.Substring(9, 1), out num);
		if (this.selectRowPos != num)
		{
			this.selectRowPos = num;
			Deck editDeck = this.GetEditDeck();
			int characterType = editDeck.GetCharacterType(this.selectRowPos);
			this.UpdateFighterParam(characterType);
			this.UpdateFighterOrder();
			this.UpdateFighterList();
		}
	}

	/// <summary>
	/// Reads the type from three digits at index 5: Chara007 gives 7 and Chara000 gives 0. A
	/// nonzero type already in the deck only redraws the lists. Otherwise it is written into column
	/// 0 of the selected row, and AutoEdit fills that row's cards. Type 0 skips the duplicate scan.
	/// </summary>
	private void OnButtonNewCharacterSelect(GameObject obj)
	{
		int num = 1;
		int.TryParse(obj.name.Substring(5, 3), out num);
		Deck editDeck = this.GetEditDeck();
		bool flag = false;
		if (num > 0)
		{
			Dictionary<int, int> characterTypeList = editDeck.GetCharacterTypeList();
			using (Dictionary<int, int>.ValueCollection.Enumerator enumerator = characterTypeList.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					int current = enumerator.Current;
					if (current == num)
					{
						flag = true;
						break;
					}
				}
			}
		}
		if (!flag)
		{
			editDeck.SetCardId(num, this.selectSetId, this.selectRowPos, 0);
			this.UpdateFighterParam(num);
			this.AutoEdit(this.selectRowPos);
		}
		this.UpdateFighterOrder();
		this.UpdateFighterList();
	}

	/// <summary>
	/// Cycles the filter 0, 1, 2, 3 and back to 0, scrolling the list to the top before rebuilding
	/// it.
	/// </summary>
	private void OnButtonColorChange()
	{
		this.fighterTypeFilter++;
		if (this.fighterTypeFilter >= 4)
		{
			this.fighterTypeFilter = 0;
		}
		UIScrollBar component = Util.Find(this.panelCharacterSelect, "UIPanel (Scroll Bar)", true).GetComponent<UIScrollBar>();
		component.scrollValue = 0f;
		this.UpdateFighterList();
	}

	/// <summary>
	/// Adds one name label per fighter flagged new in the response's bonus list and clears each
	/// flag, so a fighter is listed once. ChangeNewFighterNum runs after the flags are cleared.
	/// With no new fighters the panel is hidden again; otherwise the back button closes it and a
	/// sound plays.
	/// </summary>
	public void ShowNewCharacter()
	{
		bool flag = false;
		this.panelNewCharacter.SetActive(true);
		string message = MasterMessage.GetMessage(MasterMessage.Situation.BattleRoad, "TITLE_RELEASE_FIGHTER", new object[0]);
		main.SetLabelText("BackgroundDeco/LabelTitle", message, this.panelNewCharacter);
		message = MasterMessage.GetMessage(MasterMessage.Situation.BattleRoad, "FIGHTER_RELEASE", new object[0]);
		main.SetLabelText("BackgroundDeco/Labelsub", message, this.panelNewCharacter);
		GameObject gameObject = Util.Find(this.panelNewCharacter, "Button_Yes", true);
		main.SetButtonMessage(gameObject, "CloseNewCharacter", base.gameObject);
		main.SetLabelText("label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "OK", new object[0]), gameObject);
		GameObject gameObject2 = Util.Find(this.panelNewCharacter, "Panel(Name)/UIGrid", true);
		GameObject gameObject3 = Util.Find(gameObject2, "LabelBase", true);
		gameObject3.SetActive(false);
		foreach (Sollavo.Lib.Web.Api.BattleRoad.CharacterUpgrade current in Sollavo.Lib.Web.Api.BattleRoad.Response.myCharaBonusList.Values)
		{
			if (current.is_new && gameObject3 != null)
			{
				GameObject gameObject4 = UnityEngine.Object.Instantiate(gameObject3) as GameObject;
				gameObject4.name = string.Format("Label{0:000}", current.character_type);
				gameObject4.transform.parent = gameObject3.transform.parent;
				gameObject4.transform.localPosition = gameObject3.transform.localPosition;
				gameObject4.transform.localScale = gameObject3.transform.localScale;
				gameObject4.SetActive(true);
				MasterDB.CardCharacterName characterTypeById = MasterDB.GetCharacterTypeById(current.character_type);
				UILabel component = gameObject4.GetComponent<UILabel>();
				component.text = characterTypeById.character_name;
				current.is_new = false;
				flag = true;
			}
		}
		main.ChangeNewFighterNum();
		if (!flag)
		{
			this.panelNewCharacter.SetActive(false);
			return;
		}
		gameObject2.GetComponent<UIGrid>().repositionNow = true;
		BackButtonController.SetTarget(base.gameObject, "CloseNewCharacter");
		AudioToolkitRequest.PlaySE("se_rabo_log");
	}

	public void CloseNewCharacter()
	{
		this.panelNewCharacter.SetActive(false);
		BackButtonController.Remove();
	}

	/// <summary>
	/// Side-menu handlers act only on the deck list; each passes Quit an end action that forwards
	/// to the main object after the save and deck checks pass.
	/// </summary>
	private void OnButtonTop()
	{
		if (this.state != DeckEdit.DECK_EDIT_STATE.DECK_SELECT)
		{
			return;
		}
		this.Quit(delegate
		{
			main.mainObj.OnButtonTop();
		});
	}

	private void OnButtonQuest()
	{
		if (this.state != DeckEdit.DECK_EDIT_STATE.DECK_SELECT)
		{
			return;
		}
		this.Quit(delegate
		{
			main.mainObj.OnButtonQuest();
		});
	}

	/// <summary>
	/// A null end action makes coQuit fall back to BackToCardTop.
	/// </summary>
	private void OnButtonDeck()
	{
		if (this.state != DeckEdit.DECK_EDIT_STATE.DECK_SELECT)
		{
			return;
		}
		this.Quit(null);
	}

	private void OnButtonFriend()
	{
		if (this.state != DeckEdit.DECK_EDIT_STATE.DECK_SELECT)
		{
			return;
		}
		this.Quit(delegate
		{
			main.mainObj.OnButtonFriend();
		});
	}

	private void OnButtonChallenge()
	{
		if (this.state != DeckEdit.DECK_EDIT_STATE.DECK_SELECT)
		{
			return;
		}
		this.Quit(delegate
		{
			main.mainObj.OnButtonChallenge();
		});
	}

	private void OnButtonBattleRoad()
	{
		if (this.state != DeckEdit.DECK_EDIT_STATE.DECK_SELECT)
		{
			return;
		}
		this.Quit(delegate
		{
			main.mainObj.OnButtonBattleRoad();
		});
	}

	private void OnButtonGacha()
	{
		if (this.state != DeckEdit.DECK_EDIT_STATE.DECK_SELECT)
		{
			return;
		}
		this.Quit(delegate
		{
			main.mainObj.OnButtonGacha();
		});
	}

	private void OnButtonOther()
	{
		if (this.state != DeckEdit.DECK_EDIT_STATE.DECK_SELECT)
		{
			return;
		}
		this.Quit(delegate
		{
			main.mainObj.OnButtonOther();
		});
	}

	/// <summary>
	/// Shows the rank popup with totalStatus from the last ChangeRank.
	/// </summary>
	private void OnButtonTeamRank()
	{
		this.panelTeamRank.GetComponent<TeamRankPopup>().Init(this.totalStatus);
		this.panelTeamRank.GetComponent<TeamRankPopup>().Show();
	}

	/// <summary>
	/// isDeckChange is captured before coSave because a successful save clears it; when edits
	/// existed, the active-deck request is sent even if the id already matches. The coroutine stops
	/// without leaving when MainCardCheck returns -1 or when isDeckChange is still true, meaning
	/// the save failed.
	/// </summary>
	private IEnumerator coSaveAndQuit(Action EndAction = null)
	{
		Deck deck = this.GetEditDeck();
		main.SetWaitPanel(true);
		bool deckF = this.isDeckChange;
		yield return base.StartCoroutine(this.coSave(this.selectDeckId, deck));
		int saveDeckId = this.MainCardCheck();
		if (saveDeckId == -1)
		{
			yield break;
		}
		if (UserData.userData.info.deck_id != saveDeckId || deckF)
		{
			yield return base.StartCoroutine(this.coUpdateUseDeck(saveDeckId));
		}
		if (this.isDeckChange)
		{
			yield break;
		}
		main.SetWaitPanel(false);
		if (EndAction != null)
		{
			EndAction();
		}
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	/// <summary>
	/// totalStatus is ATK+DEF+HP of the selected deck. A total of 0 hides the rank sprite;
	/// otherwise the sprite comes from the rank's id, so rank_id 5 shows Teamrank05.
	/// </summary>
	private void ChangeRank()
	{
		this.totalStatus = this.deckList[this.selectDeckId].GetTotalAtk() + this.deckList[this.selectDeckId].GetTotalDef() + this.deckList[this.selectDeckId].GetTotalHp();
		MasterDB.UserBattleRank userBattleRank = MasterDB.GetUserBattleRank(this.totalStatus);
		GameObject gameObject = Util.Find(this.panelTop, "TeamRank/Teamrank", true);
		UISprite component = gameObject.GetComponent<UISprite>();
		if (this.totalStatus == 0)
		{
			component.gameObject.SetActive(false);
		}
		else
		{
			component.gameObject.SetActive(true);
			component.spriteName = string.Format("Teamrank{0:00}", userBattleRank.rank_id);
		}
	}

	/// <summary>
	/// DECK_SELECT and FIGHTER_CHANGE are reached by ChangeState; ARTS_SELECT and ARTS_CHANGE
	/// follow card selection; MenuReset maps each to its panel.
	/// </summary>
	public enum DECK_EDIT_STATE
	{
		DECK_SELECT,
		FIGHTER_CHANGE,
		ARTS_SELECT,
		ARTS_CHANGE
	}
}
