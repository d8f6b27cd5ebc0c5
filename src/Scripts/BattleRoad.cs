/*
 * Runs the battle road screen. It takes over a prebuilt UI hierarchy, switches between four main
 * panels (character selection on top, map list, grid map and item list) and raises modal popups
 * over them. Every panel change goes through ChangeState, which stores the state and starts a
 * builder that requests data from the server, waits for the reply and fills labels, sprites and
 * cloned rows from the static Response caches. Popups share two pieces of state: the isShowPopup
 * flag, which blocks a second popup and the side-menu handlers, and the EndAction delegate, which
 * a popup's close handler runs to move to the next step. Row names and reward ids carry packed
 * numbers that click handlers and public static helpers parse back into ids, skill levels, bonuses
 * and display text.
 */
using Sollavo.Lib.Web;
using Sollavo.Lib.Web.Api;
using Sollavo.Lib.Web.Api.Common;
using Sollavo.Lib.Web.Api.BattleRoad;
using SfsCharacterEvent;

using Situation = MasterMessage.Situation;
using SIT = TutorialPanel.TutorialSituation;

using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleRoad : MonoBehaviour
{
	//パネルパス
	private GameObject parent;
	/// <summary>
	/// These are the four main panels, and one of them is active at a time; each Menu* builder
	/// switches them at its end. The fields are public, but InitMenu overwrites them with the
	/// objects it finds by name in the Labo hierarchy.
	/// </summary>
	public GameObject panelTop;
	public GameObject panelList;
	public GameObject panelMap;
	public GameObject panelItem;
	/// <summary>
	/// These are the popup panels. InitMenu finds each one and deactivates it, so none is visible
	/// until the matching Show method fills it and turns it on.
	/// </summary>
	private GameObject panelComp;
	private GameObject panelGridOpen;
	private GameObject panelGridOpenResult;
	private GameObject panelRelease;
	private GameObject panelReleaseCondition;
	private GameObject panelProfile;
	private GameObject panelMapOpen;
	private GameObject panelNewCharacter;
	private GameObject panelCharacterBonus;

	/// <summary>
	/// This is the header whose two title labels each main panel rewrites when it becomes active.
	/// </summary>
	private GameObject title;
	private GameObject BG;

	/// <summary>
	/// The holder loads the character banner and mask textures in SetCharacterParam, and OnDestroy
	/// clears it.
	/// </summary>
	private AssetHolder holder;

    /// <summary>
    /// This is the current main panel. MenuReset, OnButtonBack, OnButtonMapOpenOK,
    /// OnButtonBattleRoad and ShowPanelRelease each branch on it.
    /// </summary>
    private BattleRoadState state;

	// カード情報
	public int selectCharacterType;
	/// <summary>
	/// This is the map id picked on the list panel, parsed from the clicked row name, and it is -1
	/// until a map is picked. The map panel, the completion popup, the open-all popup and the
	/// release popup all look it up in Response.mapList.
	/// </summary>
	public int selectMapId;
    /// <summary>
    /// The flag is true while a popup is open. ShowCompletePanel, ShowMapOpen, ShowGridOpen,
    /// ShowMapOpenConfirm and ShowGridOpenResult return early while it is set, and so do the
    /// side-menu handlers. Each close handler clears it again.
    /// </summary>
    public bool isShowPopup = false;

    /// <summary>
    /// This holds the map ids that should play the unlock animation on the next list view. The
    /// EndAction set by ShowCompletePanel fills it, and mapOpenAnimation empties it after playing.
    /// </summary>
    private List<int> unlockedMapIdList;

	//-----------------------------------------
    // 定数
    //-----------------------------------------
	enum BattleRoadState
	{
		/// <summary>
		/// These are the main panels, and MenuReset maps each one to its Menu* builder.
		/// </summary>
		Top,
		List,
		Map,
		Item
	}

	/// <summary>
	/// These are the server reward_type values by position: None 0, Card 1, Currency 2, CardParam
	/// 3. A CardParam reward_id packs the character type times 100 plus a CardParamType, so 1206
	/// means character 12 with CS_2.
	/// </summary>
	public enum BattleRoadRewardType
	{
		None,
		Card,
		Currency,
		CardParam,
		Size
	}
	/// <summary>
	/// The value is the low two digits of a CardParam reward_id, running from HP at 1 to ARTS at 8.
	/// CS_1 to CS_3 (5 to 7) are the three combo-skill slots that IsSkill tests for.
	/// </summary>
	public enum CardParamType
	{
		None,
		HP,
		ATK,
		DEF,
		CRI,
		CS_1,
		CS_2,
		CS_3,
		ARTS
	}
	/// <summary>
	/// These are the server road_type values. Base starts at 1, so Hp is 2, Atk is 3 and Def is 4.
	/// A Base map gates the first map of each stat road, and GetMapTitle gives each road its own
	/// colour.
	/// </summary>
	enum RoadType
	{
		Base = 1,
		Hp,
		Atk,
		Def,
	}

	/// <summary>
	/// This is the number of rows in one character table page, so a page holds the table's column
	/// count times this many icons.
	/// </summary>
	const int CharacterTableRow = 2;
	/// <summary>
	/// This is the number of segments in a progress bar drawn by SetProgBar.
	/// </summary>
	const int ProgBarMax = 6;
	/// <summary>
	/// This is the highest sprite index inside one progress segment, so every segment has the
	/// sprites prog0, prog1 and prog2.
	/// </summary>
	const int ProgLevelMax = 2;


	// 終了時のアクション
	private System.Action EndAction;

	/// <summary>
	/// This undoes what InitMenu set up: it frees the holder's loaded assets, destroys the Labo UI
	/// that was moved out of its own root, and points the side-menu buttons back at the main
	/// object.
	/// </summary>
	void OnDestroy()
	{
		if (holder != null)
		{
			holder.Clear();
		}
		// InitMenu reparented the Labo UI under the shared menu anchor, so destroying this
		// component's object alone would not remove it.
		UnityEngine.Object.Destroy(parent);
		ResetSideMenu();
	}

	/// <summary>
	/// This binds every panel by its hierarchy name, hides the popups, moves the Labo UI under the
	/// menu anchor, wires the buttons and side menu, resets the selections and opens the top panel.
	/// Every other method here uses the fields set in this method.
	/// </summary>
	void InitMenu()
	{
		GameObject _root = GameObject.Find("UI Root (Labo)");
		GameObject _menu = main.Find("Anchor(Menu)", "UI Root (2D)");

		// The Labo object is taken out of its own root here, so that the root can be destroyed
		// further down.
		parent = Util.Find(_root, "Labo", true);
		parent.SetActive(true);
		panelTop = Util.Find(parent, "Panel(LaboSelect)", true);
		panelList = Util.Find(parent, "Panel(LaboList)", true);
		panelMap = Util.Find(parent, "Panel(LaboMap)", true);
		panelItem = Util.Find(parent, "Panel(BoostItem)", true);

		//後から出るパネルは非表示状態にしておく
		panelComp = Util.Find(parent, "Panel(Comp)", true);
		panelComp.SetActive(false);
		panelGridOpen = Util.Find(parent, "Panel(RewardDetail)", true);
		panelGridOpen.SetActive(false);
		panelGridOpenResult = Util.Find(parent, "Panel(RewardDetailResult)", true);
		panelGridOpenResult.SetActive(false);
		panelRelease = Util.Find(parent, "Panel(Release)", true);
		panelRelease.SetActive(false);
		panelReleaseCondition = Util.Find(parent, "Panel(ReleaseConditionDetail)", true);
		panelReleaseCondition.SetActive(false);	
		panelProfile = Util.Find(parent, "Panel(Prof)", true);
		panelProfile.SetActive(false);
		panelMapOpen = Util.Find(parent, "Panel(ReleaseConfirmaition)", true);
		panelMapOpen.SetActive(false);
		panelNewCharacter = Util.Find(parent, "Panel(ReleaseChara)", true);
		panelNewCharacter.SetActive(false);
		panelCharacterBonus = Util.Find(parent, "Panel(Bonus)", true);
		panelCharacterBonus.SetActive(false);

		title = Util.Find(parent, "LaboTitle", true);
		title.SetActive(true);

		BG = Util.Find(parent, "Panel(Back)", true);
		BG.SetActive(true);

		holder = new AssetHolder(AssetResource.assetLoader);

		// The reparent must happen before _root is destroyed, because destroying the root first
		// would take the whole Labo hierarchy with it.
		parent.transform.parent = _menu.transform;
		Destroy(_root);

		// From here on the side-menu buttons send their messages to this object, so the OnButton
		// handlers near the end of the class receive them. ResetSideMenu reverses this.
		ChangeSideMenu();

		ButtonLinkInit();

		// The selections start cleared at -1. SetCharacterParam turns a character value of -1 into
		// type 1 on the first draw.
		state = BattleRoadState.Top;
		selectCharacterType = -1;
		selectMapId = -1;
		isShowPopup = false;

		unlockedMapIdList = new List<int>();

		// Opening the top panel sends the first server request, for character progress.
		ChangeState(BattleRoadState.Top);

        // The device back key goes to OnButtonBack while this screen is open. Popups set their own
        // target when they open and call Remove when they close.
        BackButtonController.SetTarget(gameObject, "OnButtonBack");
	}

	/// <summary>
	/// This wires the fixed header and top-panel buttons to handlers on this object by method name.
	/// Renaming a handler silently disconnects its button.
	/// </summary>
	void ButtonLinkInit()
	{
		GameObject _buttonObj = null;

		// Back
		_buttonObj = Util.Find(parent, "LaboTitle/Button_Back", true);
		main.SetButtonMessage(_buttonObj, "OnButtonBack", gameObject);

		// ItemBtn
		_buttonObj = Util.Find(panelTop, "ItemBtn", true);
		main.SetButtonMessage(_buttonObj, "OnButtonItem", gameObject);

		// BonusBtn
		_buttonObj = Util.Find(panelTop, "BonusBtn", true);
		main.SetButtonMessage(_buttonObj, "OnButtonCharacterBonus", gameObject);

		_buttonObj = Util.Find(panelTop, "AfterOpen/BoostBtn", true);
		main.SetButtonMessage(_buttonObj, "OnButtonCharacterSelect", gameObject);

		_buttonObj = Util.Find(panelTop, "Default/btn_Prof", true);
		main.SetButtonMessage(_buttonObj, "OnButtonProfile", gameObject);
	}

	//指定したパネルを開いたときの初期化処理を決める
	void MenuReset()
	{
		// This rebuilds the panel for the current state. coMapOpen also calls it directly to
		// reload the list without changing state.
		switch (state)
		{
		case BattleRoadState.Top:
			MenuTop();
			break;
		case BattleRoadState.List:
			MenuList();
			break;
		case BattleRoadState.Map:
			MenuMap();
			break;
		case BattleRoadState.Item:
			MenuItem();
			break;
		}
	}

	/// <summary>
	/// Each Menu* wrapper starts its coroutine, because the builders have to wait for server
	/// replies.
	/// </summary>
	void MenuTop()
	{
		StartCoroutine(coMenuTop());
	}
	/// <summary>
	/// This fetches character progress, builds the character pages and the status area, and then
	/// reveals the top panel. On a server error it shows the error dialog, waits for the user to
	/// dismiss it and stops, leaving the panels as they were.
	/// </summary>
	IEnumerator coMenuTop()
	{
		// The wait panel stays up across both the request and the status build, and it is lowered
		// only on success or on error.
		WebUtil.SetWaitPanel(true);
		// サーバーにリクエストを送る
		Request.BattleRoadCharacter();
		
		// 通信処理を待つ
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}
		
		// 通信の結果を分析する
		int _ret = WebUtil.ResponseData(Response.GetBattleRoadCharacter);
		// Any non-zero result is an error code, which is passed straight to the error dialog.
		if (_ret != 0)
		{
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(_ret);
			// Nothing continues until the user closes the error dialog.
			while (main.ErrorDialogState)
			{
				yield return 0;
			}
			yield break;
		}
		// キャラ選択ページ
		GameObject _characterObj = Util.Find(panelTop, "AfterOpen/Param/offset_status", true);
		GameObject _beforeObj = Util.Find(panelTop, "AfterOpen/Param/Before", true);
		GameObject _nextObj = Util.Find(panelTop, "AfterOpen/Param/Next", true);
		ScrollPage _scrollPage = _characterObj.GetComponent<ScrollPage>();
		// The status area pages through three fixed banners. It starts on the first one and does
		// not wrap around.
		_scrollPage.SetBannerNum(3);
		_scrollPage.SetPosSuddenly(0);
		_scrollPage.isLoop = false;
		_scrollPage.SetArrow(_beforeObj, _nextObj);

		// キャラ選択用のリストを作る
		CreateCharacterList();
		// ステータスなどの更新
		yield return StartCoroutine(SetCharacterParam());
		
		
		// The panels switch only after SetCharacterParam has finished, and that includes waiting
		// for the banner texture.
		panelTop.SetActive(true);
		panelList.SetActive(false);
		panelMap.SetActive(false);
		panelItem.SetActive(false);
		main.SetLabelText("aLabel_menuTitle1", MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_TOP_1"), title);
		main.SetLabelText("aLabel_menuTitle2", MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_TOP_2"), title);

		WebUtil.SetWaitPanel(false);

		// This lists any characters newly unlocked in the latest data. ShowNewCharacter hides its
		// own popup again when there are none.
		ShowNewCharacter();

		TutorialPanel.checkTutorial(SIT.Labo);
	}

	/// <summary>
	/// This rebuilds the paged character icon grid from Response.characterProgressList. Icons go
	/// into cloned table pages of columns times CharacterTableRow, and a new page starts whenever
	/// one is full. With 4 columns, 10 characters put 8 icons on page 1 and 2 icons on page 2, so
	/// the scroll page count becomes 2. Each icon is named Chara plus a three-digit type, such as
	/// Chara007, and OnSelectCharacter parses that name back.
	/// </summary>
	void CreateCharacterList()
	{
		GameObject _charParent = Util.Find(panelTop, "Character/offset_character", true);
		UIGrid _parentGrid = _charParent.GetComponent<UIGrid>();
		GameObject _charTableBase = Util.Find(_charParent, "CharaTableBase", true);
		// The templates stay inactive so they never count as content. Only the clones are
		// activated.
		_charTableBase.SetActive(false);
		GameObject _charBase = Util.Find(_charTableBase, "CharaBase", true);
		_charBase.SetActive(false);
		// Fighter
		main.SetLabelText("Rank/LabelRank", MasterMessage.GetMessage(Situation.BattleRoad, "FIGHTER_RANK"), _charBase);

		// 古いデータを削除
		foreach (Transform _table in _charParent.transform)
		{
			// Destroy takes effect only at the end of the frame, so old pages are also deactivated
			// to disappear at once. The template itself is skipped and kept.
			if (_table.gameObject == _charTableBase)
				continue;
			
			_table.gameObject.SetActive(false);
			Destroy(_table.gameObject);
		}

		// １行足す
		GameObject _tableObj = Instantiate(_charTableBase) as GameObject;
		// The first page is always created, so an empty character list still gives one empty page
		// and a scroll count of 1.
		_tableObj.name = "table1";
		_tableObj.transform.parent = _charTableBase.transform.parent;
		_tableObj.transform.localPosition = _charTableBase.transform.localPosition;
		_tableObj.transform.localScale = _charTableBase.transform.localScale;
		_tableObj.SetActive(true);

		
		UITable _charTable = _tableObj.GetComponent<UITable>();
		int _tableLine = 1;
		int _charIndex = 0;
		int _tableMax = _charTable.columns * CharacterTableRow;

		// キャラ一覧
		CharacterType _charType = CharacterType.None;
		foreach (var _charProgress in Response.characterProgressList)
		{
			// A key with no matching CharacterType member is skipped and takes no slot on any
			// page.
			if (!Enum.IsDefined(typeof(CharacterType), _charProgress.Key))
			{
				continue;
			}
			_charType = (CharacterType)_charProgress.Key;

			// 行数が足りないので足す
			if (_charIndex >= _tableMax)
			{
				// The full page is laid out before _charTable is replaced by the new page below.
				_charTable.Reposition();
				_tableLine++;
				_tableObj = Instantiate(_charTableBase) as GameObject;
				_tableObj.name = "table" + _tableLine;
				_tableObj.transform.parent = _charTableBase.transform.parent;
				_tableObj.transform.localPosition = _charTableBase.transform.localPosition;
				_tableObj.transform.localScale = _charTableBase.transform.localScale;
				_tableObj.SetActive(true);
				_charTable = _tableObj.GetComponent<UITable>();
				_charIndex = 0;
			}

			// キャラを足す
			GameObject _charObj = Instantiate(_charBase) as GameObject;
			_charObj.transform.parent = _tableObj.transform;
			_charObj.transform.localPosition = _charBase.transform.localPosition;
			_charObj.transform.localScale = _charBase.transform.localScale;
			// OnSelectCharacter reads exactly three digits after the five-letter prefix Chara.
			_charObj.name = string.Format("Chara{0:000}", _charProgress.Key);

			// キャラ画像
			UISprite _charSprite = Util.Find(_charObj, "CharaIcon", true).GetComponent<UISprite>();
			string _spriteName = "labo_icon_" + _charType.ToString();
			// A locked character uses the _off variant of its icon, shows the lock mark and hides
			// its rank.
			if (_charProgress.Value.is_lock)
			{
				_spriteName += "_off";
			}
			_charSprite.spriteName = _spriteName;

			// 未解放ならオブジェクトを消す
			GameObject _lockObj = Util.Find(_charObj, "icon_lock", true);
			_lockObj.SetActive(_charProgress.Value.is_lock);
			// 解放済みの場合はランクを表示
			GameObject _rankObj = Util.Find(_charObj, "Rank", true);
			_rankObj.SetActive(!_charProgress.Value.is_lock);
			main.SetLabelText("NumRank", _charProgress.Value.fighter_rank.ToString(), _rankObj);

			// ボタン
			main.SetButtonMessage(_charObj, "OnSelectCharacter", gameObject);
			_charObj.SetActive(true);

			_charIndex++;
		}

		// The last page is laid out here, because the loop only lays out pages at the moment they
		// fill up.
		_charTable.Reposition();
		_parentGrid.repositionNow = true;

		GameObject _charBefore = Util.Find(panelTop, "Character/Before", true);
		GameObject _charNext = Util.Find(panelTop, "Character/Next", true);
		ScrollPage _scrollPage = _charParent.GetComponent<ScrollPage>();
		// There is one scroll page per table page.
		_scrollPage.SetBannerNum(_tableLine);
		_scrollPage.SetPosSuddenly(0);
		_scrollPage.isLoop = false;
		_scrollPage.SetArrow(_charBefore, _charNext);
	}

	/// <summary>
	/// This fills the status area for selectCharacterType and swaps the character banner. A locked
	/// character shows base stats and the combo skills it would bring. An unlocked character shows
	/// arts supports, progress bars, stat bonuses, skills, and either the boost button or the
	/// complete mark. The method yields while character event data and textures load, so callers
	/// run it as a coroutine.
	/// </summary>
	IEnumerator SetCharacterParam()
	{
		// 初期時は1番目のキャラを選択
		if (selectCharacterType <= 0)
		{
			// A value of -1 (no selection yet) or 0 falls back to character type 1.
			selectCharacterType = 1;
		}

		// キャラデータ
		CharacterProgress _progress = null;
		// A character missing from the server data logs an error and leaves the panel as it was.
		if(!Response.characterProgressList.TryGetValue(selectCharacterType, out _progress))
		{
			Debug.LogError("character progress not found");
			yield break;
		}

		// Sprite names below are built from the enum name, so a type with no enum member cannot be
		// shown.
		if (!Enum.IsDefined(typeof(CharacterType), selectCharacterType))
		{
			yield break;
		}
		CharacterType _type = (CharacterType)selectCharacterType;
		CharacterInfo _charaInfo = new CharacterInfo(selectCharacterType);

		// 共通パネル初期化
		GameObject _common = Util.Find(panelTop, "Default", true);
		// キャラ名
		main.SetLabelText("labo_name_txt", _charaInfo.name, _common);
		UISprite _name = Util.Find(_common, "labo_name_Img", true).GetComponent<UISprite>();
		_name.spriteName = "labo_name_" + _type.ToString();
		_name.MakePixelPerfect();
		// カードタイプ
		Util.Find(_common, "TypeIcon", true).GetComponent<UISprite>().spriteName = "Icon" + ((CardType)_charaInfo.cardType).ToString();
		// The card type picks the type icon, and the chara type picks the localized label key.
		main.SetLabelText("LabelType", MasterMessage.GetMessage(Situation.CardInfo, "CHARA_TYPE_" + _charaInfo.charaType), _common);

		// キャラ別の見た目を設定
		GameObject _pre = Util.Find(panelTop, "PreOpen", true);
		// PreOpen and AfterOpen are two exclusive views of the same area, chosen by the lock flag.
		_pre.SetActive(_progress.is_lock);
		GameObject _after = Util.Find(panelTop, "AfterOpen", true);
		_after.SetActive(!_progress.is_lock);

		// 未解放時
		if (_progress.is_lock)
		{
			// Relase Condition

			// Fighter
			main.SetLabelText("Label", MasterMessage.GetMessage(Situation.BattleRoad, "GET_BC_SKILL"), _pre);
			main.SetLabelText("Status/LabelHP", MasterMessage.GetMessage(Situation.CardInfo, "HP"), _pre);
			main.SetLabelText("Status/LabelATK", MasterMessage.GetMessage(Situation.CardInfo, "ATK"), _pre);
			main.SetLabelText("Status/LabelDEF", MasterMessage.GetMessage(Situation.CardInfo, "DEF"), _pre);
			main.SetLabelText("Status/NumHP", _charaInfo.hp.ToString(), _pre);
			main.SetLabelText("Status/NumATK", _charaInfo.atk.ToString(), _pre);
			main.SetLabelText("Status/NumDEF", _charaInfo.def.ToString(), _pre);
			MasterDB.CardCharacterName _character = MasterDB.GetCharacterTypeById(selectCharacterType);

			GameObject _skillContents = Util.Find(_pre, "Skill/Contents1", true);
			ComboSkillInfo _skillInfo = null;
			// Each of the three combo-skill slots is shown at level 1 when the character defines
			// it (an id above 0) and hidden otherwise.
			if (_character.cs_id_1 > 0)
			{
				_skillInfo  = new ComboSkillInfo(_character.cs_id_1, 1);
				Util.Find(_skillContents, "Sprite", true).GetComponent<UISprite>().spriteName = _skillInfo.iconName;
				main.SetLabelText("Label", _skillInfo.detail, _skillContents);
				_skillContents.SetActive(true);
			}
			else
			{
				_skillContents.SetActive(false);
			}

			_skillContents = Util.Find(_pre, "Skill/Contents2", true);
			if (_character.cs_id_2 > 0)
			{
				_skillInfo  = new ComboSkillInfo(_character.cs_id_2, 1);
				Util.Find(_skillContents, "Sprite", true).GetComponent<UISprite>().spriteName = _skillInfo.iconName;
				main.SetLabelText("Label", _skillInfo.detail, _skillContents);
				_skillContents.SetActive(true);
			}
			else
			{
				_skillContents.SetActive(false);
			}

			_skillContents = Util.Find(_pre, "Skill/Contents3", true);
			if (_character.cs_id_3 > 0)
			{
				_skillInfo  = new ComboSkillInfo(_character.cs_id_3, 1);
				Util.Find(_skillContents, "Sprite", true).GetComponent<UISprite>().spriteName = _skillInfo.iconName;
				main.SetLabelText("Label", _skillInfo.detail, _skillContents);
				_skillContents.SetActive(true);
			}
			else
			{
				_skillContents.SetActive(false);
			}
			main.SetLabelText("LabelCondition", MasterMessage.GetMessage(Situation.BattleRoad, "FIGHTER_RELEASE_CONDITION"), _pre);
		}
		// 解放済み時
		else
		{
			// 呼応数
			main.SetLabelText("Tag/TagTitle", MasterMessage.GetMessage(Situation.BattleRoad, "PROGRESS"), _after);
			// There is one support marker per deck row after the first, and marker i is lit when
			// artsAdd is at least i. If DECK_ROW_MAX were 3, then artsAdd 1 would light SupOn01
			// and leave SupOn02 off.
			int _supMax = Deck.DECK_ROW_MAX - 1;
			for (int i = 1; i <= _supMax; i++)
			{
				GameObject _sup = Util.Find(_after, string.Format("SupOn{0:00}", i), true); // SupOn01 Set
				_sup.SetActive(_charaInfo.artsAdd >= i);
			}

			MasterDB.CardCharacterName _character = MasterDB.GetCharacterTypeById(selectCharacterType); // character

			// 解放状況
			GameObject _prog = Util.Find(_after, "01_Prog/ProgGridStatusAll", true);
			GameObject _progContents = Util.Find(_prog, "Contents1", true); // HP
			main.SetLabelText("LabelHP", MasterMessage.GetMessage(Situation.CardInfo, "HP"), _progContents);
			// The map counts cleared on each stat road are drawn as progress bars by SetProgBar.
			SetProgBar(Util.Find(_progContents, "ProgGrid", true), _progress.hp_clear);

			_progContents = Util.Find(_prog, "Contents2", true); // ATK
			main.SetLabelText("LabelATK", MasterMessage.GetMessage(Situation.CardInfo, "ATK"), _progContents);
			SetProgBar(Util.Find(_progContents, "ProgGrid", true), _progress.atk_clear);

			_progContents = Util.Find(_prog, "Contents3", true); // DEF
			main.SetLabelText("LabelDEF", MasterMessage.GetMessage(Situation.CardInfo, "DEF"), _progContents);
			SetProgBar(Util.Find(_progContents, "ProgGrid", true), _progress.def_clear);

			_prog = Util.Find(_after, "01_Prog/SkillOffset/ProgGridSKillAll", true);
			_progContents = Util.Find(_prog, "Contents1", true); // Skill01
			if (_character.cs_id_1 > 0)
			{
				_progContents.SetActive(true);
				// A defined but unacquired skill counts as level 0 on its bar.
				SetProgBar(Util.Find(_progContents, "ProgGrid", true), _charaInfo.ComboSkill_1 != null ? _charaInfo.ComboSkill_1.skillLevel : 0);
			}
			else
			{
				_progContents.SetActive(false);
			}

			_progContents = Util.Find(_prog, "Contents2", true); // Skill02
			if (_character.cs_id_2 > 0)
			{
				_progContents.SetActive(true);
				SetProgBar(Util.Find(_progContents, "ProgGrid", true), _charaInfo.ComboSkill_2 != null ? _charaInfo.ComboSkill_2.skillLevel : 0);
			}
			else
			{
				_progContents.SetActive(false);
			}

			_progContents = Util.Find(_prog, "Contents3", true); // Skill03
			if (_character.cs_id_3 > 0)
			{
				_progContents.SetActive(true);
				SetProgBar(Util.Find(_progContents, "ProgGrid", true), _charaInfo.ComboSkill_3 != null ? _charaInfo.ComboSkill_3.skillLevel : 0);
			}
			else
			{
				_progContents.SetActive(false);
			}
			
			// ステータスアップ数
			main.SetLabelText("02_Status/LabelHP", MasterMessage.GetMessage(Situation.CardInfo, "HP"), _after);
			main.SetLabelText("02_Status/LabelATK", MasterMessage.GetMessage(Situation.CardInfo, "ATK"), _after);
			main.SetLabelText("02_Status/LabelDEF", MasterMessage.GetMessage(Situation.CardInfo, "DEF"), _after);
			main.SetLabelText("02_Status/LabelCRI", MasterMessage.GetMessage(Situation.CardInfo, "CRI"), _after);
			main.SetLabelText("02_Status/NumHP", _charaInfo.hp.ToString(), _after);
			main.SetLabelText("02_Status/NumATK", _charaInfo.atk.ToString(), _after);
			main.SetLabelText("02_Status/NumDEF", _charaInfo.def.ToString(), _after);
			// CRI is divided by ten with integer division, so a value of 55 shows as 5.
			main.SetLabelText("02_Status/NumCRI", (_charaInfo.cri / 10).ToString(), _after);

			// The plus labels show only the bonus shared by every character (key 0), not this
			// character's own entry.
			CharacterUpgrade _upgrade = GetAllCharacterUpgrade();
			main.SetLabelText("02_Status/NumPlusHP", _upgrade.HpBonus.ToString(), _after);
			main.SetLabelText("02_Status/NumPlusATK", _upgrade.AtkBonus.ToString(), _after);
			main.SetLabelText("02_Status/NumPlusDEF", _upgrade.DefBonus.ToString(), _after);

			// 獲得済みスキル
			GameObject SkillGrid = Util.Find(_after, "01_Prog/SkillOffset/ProgGridSKillAll", true);
			UIGrid SkillG = SkillGrid.GetComponent<UIGrid>();
			int skillCount = 0;
			GameObject _skillContents = Util.Find(_after, "03_Skill/SkillGrid/Contents1", true);
			// A slot that is defined but not yet acquired is shown greyed at level 1. Acquired or
			// undefined slots are reset to white, so colours left by a previously viewed character
			// do not carry over.
			ComboSkillInfo _skillInfo = _charaInfo.ComboSkill_1;
			if (_skillInfo == null && _character.cs_id_1 > 0)
			{
				Util.Find(_skillContents, "Sprite", true).GetComponent<UISprite>().color = Color.grey;
				Util.Find(_skillContents, "Label", true).GetComponent<UILabel>().color = Color.grey;
				_skillInfo = new ComboSkillInfo(_character.cs_id_1, 1);
			}
			else
			{
				Util.Find(_skillContents, "Sprite", true).GetComponent<UISprite>().color = Color.white;
				Util.Find(_skillContents, "Label", true).GetComponent<UILabel>().color = Color.white;
			}
			if (_skillInfo != null)
			{
				Util.Find(_skillContents, "Sprite", true).GetComponent<UISprite>().spriteName = _skillInfo.iconName;
				main.SetLabelText("Label", _skillInfo.detail, _skillContents);
				_skillContents.SetActive(true);
				// The same icon is also placed on the matching slot of the skill progress grid.
				Util.Find(SkillGrid, "Contents1/Sprite", true).GetComponent<UISprite>().spriteName = _skillInfo.iconName;
				skillCount++;
			}
			else
			{
				_skillContents.SetActive(false);
			}

			_skillContents = Util.Find(_after, "03_Skill/SkillGrid/Contents2", true);
			_skillInfo = _charaInfo.ComboSkill_2;
			if (_skillInfo == null && _character.cs_id_2 > 0)
			{
				Util.Find(_skillContents, "Sprite", true).GetComponent<UISprite>().color = Color.grey;
				Util.Find(_skillContents, "Label", true).GetComponent<UILabel>().color = Color.grey;
				_skillInfo = new ComboSkillInfo(_character.cs_id_2, 1);
			}
			else
			{
				Util.Find(_skillContents, "Sprite", true).GetComponent<UISprite>().color = Color.white;
				Util.Find(_skillContents, "Label", true).GetComponent<UILabel>().color = Color.white;
			}
			if (_skillInfo != null)
			{
				Util.Find(_skillContents, "Sprite", true).GetComponent<UISprite>().spriteName = _skillInfo.iconName;
				main.SetLabelText("Label", _skillInfo.detail, _skillContents);
				_skillContents.SetActive(true);
				Util.Find(SkillGrid, "Contents2/Sprite", true).GetComponent<UISprite>().spriteName = _skillInfo.iconName;
				skillCount++;
			}
			else
			{
				_skillContents.SetActive(false);
			}

			_skillContents = Util.Find(_after, "03_Skill/SkillGrid/Contents3", true);
			_skillInfo = _charaInfo.ComboSkill_3;
			if (_skillInfo == null && _character.cs_id_3 > 0)
			{
				Util.Find(_skillContents, "Sprite", true).GetComponent<UISprite>().color = Color.grey;
				Util.Find(_skillContents, "Label", true).GetComponent<UILabel>().color = Color.grey;
				_skillInfo = new ComboSkillInfo(_character.cs_id_3, 1);
			}
			else
			{
				Util.Find(_skillContents, "Sprite", true).GetComponent<UISprite>().color = Color.white;
				Util.Find(_skillContents, "Label", true).GetComponent<UILabel>().color = Color.white;
			}
			if (_skillInfo != null)
			{
				Util.Find(_skillContents, "Sprite", true).GetComponent<UISprite>().spriteName = _skillInfo.iconName;
				main.SetLabelText("Label", _skillInfo.detail, _skillContents);
				_skillContents.SetActive(true);
				Util.Find(SkillGrid, "Contents3/Sprite", true).GetComponent<UISprite>().spriteName = _skillInfo.iconName;
				skillCount++;
			}
			else
			{
				_skillContents.SetActive(false);
			}


			// The skill progress grid is centred by shifting it left by half the span of the shown
			// skills. Three skills at a cellWidth of 80 give x = -80, and one skill gives 0.
			SkillGrid.transform.localPosition = new Vector3(-((skillCount - 1) * SkillG.cellWidth / 2f), 0f, 0f);
			SkillG.Reposition();
			// boostボタンかcompleteの表示判定
			bool isComplete = _progress.fighter_rank >= _progress.max_rank;
			GameObject _boost = Util.Find(panelTop, "AfterOpen/BoostBtn", true);
			_boost.SetActive(!isComplete);
			GameObject _comp = Util.Find(panelTop, "AfterOpen/Comp", true);
			_comp.SetActive(isComplete);
		}

		// イラストフラッシュ
		CharacterEventLoader.Initialize();
		// The character event data must be ready before the banner texture is requested.
		while (!CharacterEventLoader.IsInitialized)
		{
			yield return 0;
		}

		// キャラバナーのテクスチャ張替え
		GameObject CharaL = Util.Find(panelTop, "charaL", true);
		UITexture _tex = CharaL.GetComponent<UITexture>();
		// The banner and mask textures are addressed by the enum name, using the suffixes _L and
		// _L_Mask.
		string _path = "/Archive/CharacterEvent/Face/" + _type.ToString() + "_L";
		string _path_mask = _path + "_Mask";

		// 差し替えテクスチャ
		holder.AddLoadAsset(_path);
		// The callback assigns both textures once the holder finishes loading. The loop below
		// waits for that, so the tweens start on the new image.
		holder.StartLoadAsset(() =>
		{
			_tex.material.mainTexture = holder.GetTexture2D(_path);
			_tex.material.SetTexture("_MaskTex", holder.GetTexture2D(_path_mask));
		});
		while (holder.nowLoading)
		{
			yield return 0;
		}
		
		// 移動アニメーション
		TweenPosition _tp = CharaL.GetComponent<TweenPosition>();
		// Resetting before Play restarts the slide and the fade from the beginning each time a
		// character is chosen.
		_tp.Reset();
		_tp.Play(true);
		
		// フェードインアニメーション
		TweenAlphaMask _ta = CharaL.GetComponent<TweenAlphaMask>();
		_ta.Reset();
		_ta.Play(true);

	}

	/// <summary>
	/// This draws num as ProgBarMax segments, each of which climbs through the levels prog0 to
	/// prog2. Every segment gets num / 6 levels, the first num % 6 segments get one more, and every
	/// sprite up to that count is active. For num 8, the base is 1 and the extra is 2, so segments
	/// 1 and 2 show prog0 to prog2 and segments 3 to 6 show prog0 and prog1. For num 0, only prog0
	/// shows in every segment.
	/// </summary>
	void SetProgBar(GameObject parent, int num)
	{
		int _baseNum = num / ProgBarMax; // 基準値
		int _addNum = num % ProgBarMax; // 追加値
		for (int progIndex = 1; progIndex <= ProgBarMax; progIndex++)
		{
			GameObject _prog = Util.Find(parent, "ProgImg" + progIndex, true);
			for (int i = 0; i <= ProgLevelMax; i++)
			{
				int _count = _baseNum + (progIndex <= _addNum ? 1 : 0);
				Util.Find(_prog, "prog" + i, true).SetActive(i <= _count);
			}
		}
	}

	/// <summary>
	/// The list is rebuilt from fresh server data on every visit, including when returning from the
	/// map panel.
	/// </summary>
	void MenuList()
	{
		StartCoroutine(coMenuList());
	}
	/// <summary>
	/// This opens the map list for the selected character. It first refreshes character progress,
	/// because CreateMapList reads the clear counts from it, and then fetches that character's
	/// maps. Either error shows the dialog and stops, and an empty map list sends the user back to
	/// the top panel.
	/// </summary>
	IEnumerator coMenuList()
	{
		WebUtil.SetWaitPanel(true);
		// キャラ
		CharacterType _charType = (CharacterType)selectCharacterType;
		Util.Find(panelList, "CharaIcon", true).GetComponent<UISprite>().spriteName = "labo_icon_" + _charType.ToString();

		// 説明文
		main.SetLabelText("BG/Explane", MasterMessage.GetMessage(Situation.BattleRoad, "LIST_MENU"), panelList);

		// サーバーにリクエストを送る
		Request.BattleRoadCharacter();
		
		// 通信処理を待つ
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}
		
		// 通信の結果を分析する
		int _ret = WebUtil.ResponseData(Response.GetBattleRoadCharacter);
		if (_ret != 0)
		{
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(_ret);
			while (main.ErrorDialogState)
			{
				yield return 0;
			}
			yield break;
		}

		// サーバーにリクエストを送る
		Request.BattleRoadMap(selectCharacterType);
		
		// 通信処理を待つ
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}
		
		// 通信の結果を分析する
		_ret = WebUtil.ResponseData(Response.GetBattleRoadMap);
		if (_ret != 0)
		{
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(_ret);
			while (main.ErrorDialogState)
			{
				yield return 0;
			}
			yield break;
		}

		// With no maps there is nothing to list, so it returns to Top, which rebuilds the top
		// panel and sends its own request.
		if (Response.mapList.Count == 0)
		{
			WebUtil.SetWaitPanel(false);
			ChangeState(BattleRoadState.Top);
			yield break;
		}

		// リスト作成
		CreateMapList();
		// 画面切り替え
		panelTop.SetActive(false);
		panelList.SetActive(true);
		panelMap.SetActive(false);
		panelItem.SetActive(false);
		main.SetLabelText("aLabel_menuTitle1", MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_LIST_1"), title);
		main.SetLabelText("aLabel_menuTitle2", MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_LIST_2"), title);

		WebUtil.SetWaitPanel(false);

		// It waits one frame after showing the list before starting the unlock animation in a
		// separate coroutine. That animation returns at once when no map is queued.
		yield return 0;

		// 新規解放マップがあるならアニメーションさせる		
		StartCoroutine(mapOpenAnimation());
	}

	/// <summary>
	/// This rebuilds the map rows from Response.mapList. Each row gets an unlock state: 1 for
	/// unlocked, 2 for locked but openable with items, and 3 for locked behind a map not yet
	/// cleared. The state is written into the row name as Map, one digit and a six-digit map id,
	/// such as Map2000123. The click handlers parse that name, and coMapOpen finds its effect under
	/// it.
	/// </summary>
	void CreateMapList()
	{
		GameObject _mapParent = Util.Find(panelList, "Panel/UIGrid", true);
		UIGrid mapGrid = _mapParent.GetComponent<UIGrid>();
		GameObject _mapBase = Util.Find(_mapParent, "Contents", true);
		_mapBase.SetActive(false);

		// 古い物を消す
		foreach (Transform _obj in _mapParent.transform)
		{
			if (_obj.gameObject == _mapBase)
				continue;
			
			_obj.gameObject.SetActive(false);
			Destroy(_obj.gameObject);
		}

		// The scroll bar returns to the top, because the rows are rebuilt from scratch.
		UIScrollBar _scrollBar = Util.Find(panelList, "UIPanel (Scroll Bar)", true).GetComponent<UIScrollBar>();

		// スクロールバーをリセット
		_scrollBar.scrollValue = 0f;

		// インフォメーション
		main.SetLabelText("Open/Label", MasterMessage.GetMessage(Situation.BattleRoad, "USE_COUNT"), _mapBase);
		// Labels written on the template are copied into every clone made below.
		main.SetLabelText("Prog/Label", MasterMessage.GetMessage(Situation.BattleRoad, "OPEN_COUNT"), _mapBase);

		// キャラークリア情報
		CharacterInfo _charInfo = new CharacterInfo(selectCharacterType);
		CharacterProgress _characterProgress = null;
		// Clear counts on the stat roads come from this character's progress, and the blocking
		// test below reads them for every map that is not a Base map.
		Response.characterProgressList.TryGetValue(selectCharacterType, out _characterProgress);

		// マップ情報
		foreach (var mapInfo in Response.mapList)
		{
			bool _nextOpen = false;
			// Base maps are never blocked here. A road's first map is blocked while fighter_rank
			// is 0, and a later map is blocked when it lies past the one after the cleared count.
			// With hp_clear at 2, HP map 3 can be unlocked and HP map 4 is blocked.
			if (mapInfo.Value.road_type != (int)RoadType.Base)
			{
				if (mapInfo.Value.map_no == 1)
				{
					_nextOpen = _characterProgress.fighter_rank == 0;
				}
				else
				{
					switch (mapInfo.Value.road_type)
					{
					case (int)RoadType.Hp:
						_nextOpen = mapInfo.Value.map_no > _characterProgress.hp_clear + 1;
						break;
					case (int)RoadType.Atk:
						_nextOpen = mapInfo.Value.map_no > _characterProgress.atk_clear + 1;
						break;
					case (int)RoadType.Def:
						_nextOpen = mapInfo.Value.map_no > _characterProgress.def_clear + 1;
						break;
					}
				}
			}

			// Add Map Content
			GameObject _obj = Instantiate(_mapBase) as GameObject;
			// A locked row gets 3 when blocked and 2 when openable, and an unlocked row gets 1.
			int lockNum = mapInfo.Value.is_lock ? (_nextOpen ? 3 : 2) : 1;

			string objName = "Map" + lockNum + string.Format("{0:000000}", mapInfo.Key);
			_obj.name = objName;
			_obj.transform.parent = _mapBase.transform.parent;
			_obj.transform.localPosition = _mapBase.transform.localPosition;
			_obj.transform.localScale = _mapBase.transform.localScale;

			string _title = GetMapTitle(mapInfo.Value.road_type, mapInfo.Value.map_no);

			// タイトル
			main.SetLabelText("ContentsTitle", _title, _obj);

			// インフォメーションUI
			// OPEN
			GameObject _openObj = Util.Find(_obj, "Open", true);
			_openObj.SetActive(mapInfo.Value.is_lock);
			// PROG
			GameObject _progObj = Util.Find(_obj, "Prog", true);
			_progObj.SetActive(!mapInfo.Value.is_lock);


			if (mapInfo.Value.is_lock)
			{
				int _depend = 1;
				// Up to three cost items fill OpenConditions1 to 3, and the loop after this one
				// hides any slots left over.
				foreach(var item in mapInfo.Value.depend_item)
				{
					GameObject _dependObj = Util.Find(_openObj, "OpenConditions" + _depend, true);

					// 消費メダルを取得
					MasterDB.CurrencyImage _currencyImg = MasterDB.GetCurrencyImageById(item.currency_id);
					Util.Find(_dependObj, "OpenItem/Sprite", true).GetComponent<UISprite>().spriteName = _currencyImg.image;
					int _haveNum = 0;
					UserData.userData.info.evolutionMaterial.TryGetValue(item.currency_id, out _haveNum);
					// [FF0000] is NGUI colour markup that turns the owned count red when it is
					// below the required amount. A currency the user does not have counts as 0.
					main.SetLabelText("Num1", (_haveNum < item.amount ? "[FF0000]" : string.Empty) + _haveNum, _dependObj);
					main.SetLabelText("Num2", item.amount.ToString(), _dependObj);
					_dependObj.SetActive(true);
					_depend += 1;
				}
				for (; _depend <= 3; _depend++)
				{
					GameObject _dependObj = Util.Find(_openObj, "OpenConditions" + _depend, true);
					_dependObj.SetActive(false);
				}
			}
			else
			{
				// An unlocked row shows open_count out of max_count instead of the cost items.
				main.SetLabelText("Num1", mapInfo.Value.open_count.ToString(), _progObj);
				main.SetLabelText("Num2", mapInfo.Value.max_count.ToString(), _progObj);
			}

			// コンプリート報酬
			bool isSkillImage = IsSkill(mapInfo.Value.reward_type, mapInfo.Value.reward_id);
			GameObject _compSkillObj = Util.Find(_obj, "CompSkill", true);
			_compSkillObj.SetActive(isSkillImage);
			GameObject _otherCompObj = Util.Find(_obj, "CompOther", true);
			_otherCompObj.SetActive(!isSkillImage);
			
			if (isSkillImage)
			{
				ComboSkillInfo _skillInfo = GetCompSkillInfo(mapInfo.Value.reward_type, mapInfo.Value.reward_id, mapInfo.Value.reward_num);
				if (_skillInfo != null)
				{
					Util.Find(_compSkillObj, "Sprite", true).GetComponent<UISprite>().spriteName = _skillInfo.iconName;
					main.SetLabelText("Label", _skillInfo.detail, _compSkillObj);
				}
				else
				{
					_compSkillObj.SetActive(false);
				}
			}
			else
			{
				string _rewardText = GetRewardText(mapInfo.Value.reward_type, mapInfo.Value.reward_id, mapInfo.Value.reward_num);
				main.SetLabelText("Label", _rewardText, _otherCompObj);
			}

			// ボタンオーバーレイ
			// Open
			GameObject _linkOpenObj = Util.Find(_obj, "LinkOpen", true);
			// Boost
			GameObject _linkBoostObj = Util.Find(_obj, "LinkBoost", true);
			// Open Off
			GameObject _linkOffObj = Util.Find(_obj, "LinkOff", true);
			// A state-2 row opens the unlock popup, and an unlocked row goes to the grid map. A
			// state-3 row names the map that must be cleared first: Base map 1 for a road's first
			// map, or otherwise the previous map on the same road.
			if (mapInfo.Value.is_lock)
			{
				if (!_nextOpen)
				{
					_linkOpenObj.SetActive(true);
					_linkBoostObj.SetActive(false);
					_linkOffObj.SetActive(false);
					main.SetButtonMessage(_obj, "OnSelectMapOpen", gameObject);
				}
				else
				{
					_linkOpenObj.SetActive(false);
					_linkBoostObj.SetActive(false);
					_linkOffObj.SetActive(true);
					// For a road's first map the prerequisite is Base map 1. Otherwise it is the
					// map before it on the same road: Hp map 3 points to Hp map 2.
					int nextRoadType = (mapInfo.Value.map_no == 1 ? (int)RoadType.Base : mapInfo.Value.road_type);
					int nextMapNo = (mapInfo.Value.map_no == 1 ? 1 : mapInfo.Value.map_no - 1);
					string _lockTitle = MasterMessage.GetMessage(Situation.BattleRoad, "DEPEND_MAP");
					_lockTitle = string.Format(_lockTitle, GetMapTitle(nextRoadType, nextMapNo));
					main.SetLabelText("Label", _lockTitle, _linkOffObj);
					main.SetButtonMessage(_obj, "OnSelectMapLock", gameObject);
				}
			}
			else
			{
				_linkOpenObj.SetActive(false);
				_linkBoostObj.SetActive(true);
				_linkOffObj.SetActive(false);
				main.SetButtonMessage(_obj, "OnSelectMapBoost", gameObject);
			}

			_obj.SetActive(true);
		}

		// 再配置
		mapGrid.repositionNow = true;
	}

	/// <summary>
	/// This plays the unlock animation on every listed row whose id is in unlockedMapIdList, blocks
	/// taps until all of them finish, and then clears the list. Ids are read from characters 4 to 9
	/// of the row name, the same six digits that CreateMapList wrote.
	/// </summary>
	IEnumerator mapOpenAnimation()
	{
		// 通知があるかどうか
		if (unlockedMapIdList != null && unlockedMapIdList.Count <= 0)
		{
			yield break;
		}

		// 無効化
		main.InvalidTap(true);


		List<GameObject> animList = new List<GameObject>();

		// Retrieve parent
		GameObject Grid = Util.Find(panelList, "Panel/UIGrid", true);
		foreach (Transform child in Grid.transform)
		{
			GameObject obj = child.gameObject;
			if (obj.name.Length < 10)
			{
				continue;
			}

			int mapId = 0;
			int.TryParse(obj.name.Substring(4, 6), out mapId);

			if (!unlockedMapIdList.Contains(mapId))
			{
				continue;
			}

			GameObject animObj = Util.Find(obj, "LinkOffAnim", true);

			// The label names the prerequisite map, computed the same way as in CreateMapList.
			MapInfo _mapInfo = Response.mapList[mapId];
			int nextRoadType = (_mapInfo.map_no == 1 ? (int)RoadType.Base : _mapInfo.road_type);
			int nextMapNo = (_mapInfo.map_no == 1 ? 1 : _mapInfo.map_no - 1);
			string _lockTitle = MasterMessage.GetMessage(Situation.BattleRoad, "DEPEND_MAP");
			_lockTitle = string.Format(_lockTitle, GetMapTitle(nextRoadType, nextMapNo));
			main.SetLabelText("Label", _lockTitle, animObj);

			animObj.SetActive(true);
			animObj.animation.Play("LinkOffUnlock");

			animList.Add(animObj);
		}

		// One sound effect plays for the whole batch, whatever the number of rows.
		AudioToolkitRequest.PlaySE("se_lab_comp_eff");

		bool _isAnimationPlaying = true;
		// After each frame it checks whether any queued animation is still playing, and the loop
		// ends once none are.
		while(_isAnimationPlaying)
		{
			yield return 0;

			_isAnimationPlaying = false;
			animList.ForEach(obj =>{
				if(obj.animation.isPlaying)
				{
					_isAnimationPlaying = true;
				}
			});
		}

		animList.ForEach(obj => {
			obj.SetActive(false);
		});

		// The list is emptied so that a later list view does not animate the same maps again.
		unlockedMapIdList.Clear();
		main.InvalidTap(false);
	}

	/// <summary>
	/// The grid map is rebuilt from fresh server data on every visit.
	/// </summary>
	void MenuMap()
	{
		StartCoroutine(coMenuMap());
	}
	/// <summary>
	/// This opens the grid map for selectMapId. It makes sure the map object has a BattleRoadMap
	/// component, fetches the grid data, hands the converted cells to the component, wires the two
	/// open-all buttons and shows the panel with titles by road type. A server error shows the
	/// dialog and leaves the previous panel in place.
	/// </summary>
	IEnumerator coMenuMap()
	{
		WebUtil.SetWaitPanel(true);
		// マップ
		GameObject _panelRoot = Util.Find(panelMap, "02CharaMap", true);
		GameObject _mapObj = Util.Find(_panelRoot, "PanelMap", true);
		BattleRoadMap _mapComp = _mapObj.GetComponent<BattleRoadMap>();
		if (_mapComp == null)
		{
			// The component is added on first use and reused on later visits.
			_mapComp = _mapObj.AddComponent<BattleRoadMap>();
		}

		// サーバーにリクエストを送る
		Request.BattleRoadGrid(selectMapId);
		
		// 通信処理を待つ
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}
		
		// 通信の結果を分析する
		int _ret = WebUtil.ResponseData(Response.GetBattleRoadGrid);
		if (_ret != 0)
		{
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(_ret);
			while (main.ErrorDialogState)
			{
				yield return 0;
			}
			yield break;
		}

		List<BattleRoadGridInfo> _gridInfoList = new List<BattleRoadGridInfo>();
		foreach (GridInfo _info in Response.gridList.Values)
		{
			// Each server GridInfo is copied into the map's own cell type, with its position
			// turned into a vector at z 0.
			BattleRoadGridInfo _gridInfo = new BattleRoadGridInfo(_info.grid_no, _info.before_grid_no, _info.currency_id, _info.currency_num, _info.reward_type, _info.reward_id, _info.reward_num, _info.is_great, new Vector3(_info.pos_x, _info.pos_y, 0f), _info.is_open);
			_gridInfoList.Add(_gridInfo);
		}
		_mapComp.SetInfo(this, _gridInfoList);
	
		// マップを全開放ボタンにメッセージをセット
		GameObject Button = Util.Find(panelMap, "OpenBtn", true);
		// Both open-all buttons send their messages to the map component, not to this object.
		main.SetButtonMessage(Button, "OnButtonGridAllOpen", _mapComp.gameObject);

		// GEM全開放ボタンにメッセージをセット
		Button = Util.Find(panelMap, "OpenBtnGem", true);
		main.SetButtonMessage(Button, "OnButtonGridAllOpenByGem", _mapComp.gameObject);

		SetMapParam();

		panelTop.SetActive(false);
		panelList.SetActive(false);
		panelMap.SetActive(true);
		panelItem.SetActive(false);
		//練習完了のオブジェクトは念のため非表示状態にしておく
		Util.Find(panelMap, "TrainingCompleted_top", true).SetActive(false);
		//ステータスアップ演出のオブジェクトも念のため非表示状態にしておく
		Util.Find(panelMap, "ST_Up_HP_Txt", true).SetActive(false);
		Util.Find(panelMap, "ST_Up_ATK_Txt", true).SetActive(false);
		Util.Find(panelMap, "ST_Up_DEF_Txt", true).SetActive(false);
		Util.Find(panelMap, "ST_Up_CRi_Txt", true).SetActive(false);
		// マップ
		MapInfo _mapInfo = null;
		Response.mapList.TryGetValue(selectMapId, out _mapInfo);
		int _roadType = _mapInfo.road_type;
		// title1
		string _title = MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_MAP_1");
		// Both title templates take the road's stat name as their argument.
		switch (_roadType)
		{
		case (int)RoadType.Base:
			_title = string.Format(_title, MasterMessage.GetMessage(Situation.CardInfo, "BASE"));
			break;
		case (int)RoadType.Hp:
			_title = string.Format(_title, MasterMessage.GetMessage(Situation.CardInfo, "HP"));
			break;
		case (int)RoadType.Atk:
			_title = string.Format(_title, MasterMessage.GetMessage(Situation.CardInfo, "ATK"));
			break;
		case (int)RoadType.Def:
			_title = string.Format(_title, MasterMessage.GetMessage(Situation.CardInfo, "DEF"));
			break;
		}
		main.SetLabelText("aLabel_menuTitle1", _title, title);
		// title2
		_title = MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_MAP_2");
		switch (_roadType)
		{
		case (int)RoadType.Base:
			_title = string.Format(_title, MasterMessage.GetMessage(Situation.BattleRoad, "BASE"));
			break;
		case (int)RoadType.Hp:
			_title = string.Format(_title, MasterMessage.GetMessage(Situation.CardInfo, "HP"));
			break;
		case (int)RoadType.Atk:
			_title = string.Format(_title, MasterMessage.GetMessage(Situation.CardInfo, "ATK"));
			break;
		case (int)RoadType.Def:
			_title = string.Format(_title, MasterMessage.GetMessage(Situation.CardInfo, "DEF"));
			break;
		}
		main.SetLabelText("aLabel_menuTitle2", _title, title);

		//練習完了の背景は完成しているものを先に読み込んでいるので、
		//マスクの解除を全部やっておく
		
		// マスク用・オブジェクト取得
		GameObject CharaL = Util.Find(panelMap, "TrainingCompleted_top/TC_Character_Anchor/sample_anchor", true);
		
		// フェードインアニメーションをここで停止しておく（0.0 = alpha。0.01以下にするとキャラが少しだけ表示されてしまう）
		TweenAlphaMask _ta = CharaL.GetComponent<TweenAlphaMask>();
		_ta.alpha = 1.0f;

		WebUtil.SetWaitPanel(false);
	}

	/// <summary>
	/// This fills the side area of the map panel: the map title, the character stats and coin
	/// count, the completion reward as a skill icon or as text, and the standing character image.
	/// </summary>
	void SetMapParam()
	{
		GameObject baseObj = Util.Find(panelMap, "02CharaMap", true);

		// マップ名
		MapInfo _mapInfo = null;
		if (Response.mapList.TryGetValue(selectMapId, out _mapInfo))
		{
			main.SetLabelText("Status/LabelTitle", _mapInfo.map_title, baseObj);
		}
		// ResetMapStatus writes the stat and coin labels, and the reward and image follow.
		ResetMapStatus();

		// 完了報酬
		RewardInfo _rewardInfo = Response.completeRewardInfo;
		bool isSkillImage = IsSkill(_rewardInfo.reward_type, _rewardInfo.reward_id);
		GameObject _compSkillObj = Util.Find(baseObj, "Comp/CompSkill", true);
		_compSkillObj.SetActive(isSkillImage);
		GameObject _otherCompObj = Util.Find(baseObj, "Comp/Label", true);
		_otherCompObj.SetActive(!isSkillImage);

		if (isSkillImage)
		{
			ComboSkillInfo _skillInfo = GetCompSkillInfo(_rewardInfo.reward_type, _rewardInfo.reward_id, _rewardInfo.reward_num);
			if (_skillInfo != null)
			{
				Util.Find(_compSkillObj, "Sprite", true).GetComponent<UISprite>().spriteName = _skillInfo.iconName;
				main.SetLabelText("Label", _skillInfo.detail, _compSkillObj);
			}
			else
			{
				_compSkillObj.SetActive(false);
			}
		}
		else
		{
			string _rewardText = GetRewardText(_rewardInfo.reward_type, _rewardInfo.reward_id, _rewardInfo.reward_num);
			UILabel _Label =  _otherCompObj.GetComponent<UILabel>();
			_Label.text = _rewardText;
		}

		// キャラクターイラスト
		GameObject _charaImg = Util.Find(baseObj, "Status/CharaStand", false);
		// Find is called here with false and the result checked for null, so a layout without this
		// object is simply skipped. MascotCharaController is added on first use.
		if (_charaImg != null)
		{
			MascotCharaController _mComp = _charaImg.GetComponent<MascotCharaController>();
			if (_mComp == null)
			{
				_mComp = _charaImg.AddComponent<MascotCharaController>();
			}
			_mComp.SetAtlas(selectCharacterType);
		}
	}

	/// <summary>
	/// This refreshes the character stat labels and the battle coin count on the map panel from the
	/// current data.
	/// </summary>
	public void ResetMapStatus()
	{
		GameObject baseObj = Util.Find(panelMap, "02CharaMap", true);

		// キャラステータス
		SetCharaParam(baseObj);

		// 所持バトルコイン
		int _medalNum = 0;
		// The coin count is read under currency id 5001 and shows 0 when the dictionary is null or
		// the id is absent.
		if (UserData.userData.info.battleCoin != null)
		{
			UserData.userData.info.battleCoin.TryGetValue(5001, out _medalNum);
		}
		main.SetLabelText("Coin/BC1Num", _medalNum.ToString(), baseObj);
	}

	/// <summary>
	/// This writes the four stat titles and values from a fresh CharacterInfo, so the values
	/// reflect the data at call time. CRI is divided by ten and shown with a percent label.
	/// </summary>
	void SetCharaParam(GameObject baseObj)
	{
		// キャラステータス
		CharacterInfo _charInfo = new CharacterInfo(selectCharacterType);
		main.SetLabelText("Status/Item1/Title", MasterMessage.GetMessage(Situation.CardInfo, "HP"), baseObj);
		main.SetLabelText("Status/Item2/Title", MasterMessage.GetMessage(Situation.CardInfo, "ATK"), baseObj);
		main.SetLabelText("Status/Item3/Title", MasterMessage.GetMessage(Situation.CardInfo, "DEF"), baseObj);
		main.SetLabelText("Status/Item4/Title", MasterMessage.GetMessage(Situation.CardInfo, "CRI"), baseObj);
		main.SetLabelText("Status/Item1/Num", _charInfo.hp.ToString(), baseObj);
		main.SetLabelText("Status/Item2/Num", _charInfo.atk.ToString(), baseObj);
		main.SetLabelText("Status/Item3/Num", _charInfo.def.ToString(), baseObj);
		main.SetLabelText("Status/Item4/Num", (_charInfo.cri / 10).ToString(), baseObj);
		//%表示
		string _percentStr = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "%");
		main.SetLabelText("Status/Item4/Label", _percentStr, baseObj);
	}

	//数字のみを更新したいロジック
	void SetCharaParamHp()
	{
		// Each of these four updates a single value label, so coMapOpenReward can change one
		// number at a time during its animations.
		CharacterInfo _charInfo = new CharacterInfo(selectCharacterType);
		main.SetLabelText("02CharaMap/Status/Item1/Num", _charInfo.hp.ToString(), panelMap);
	}
	void SetCharaParamAtk()
	{
		CharacterInfo _charInfo = new CharacterInfo(selectCharacterType);
		main.SetLabelText("02CharaMap/Status/Item2/Num", _charInfo.atk.ToString(), panelMap);
	}
	void SetCharaParamDef()
	{
		CharacterInfo _charInfo = new CharacterInfo(selectCharacterType);
		main.SetLabelText("02CharaMap/Status/Item3/Num", _charInfo.def.ToString(), panelMap);
	}
	void SetCharaParamCri()
	{
		CharacterInfo _charInfo = new CharacterInfo(selectCharacterType);
		main.SetLabelText("02CharaMap/Status/Item4/Num", (_charInfo.cri / 10).ToString(), panelMap);
	}

	/// <summary>
	/// This lists the owned count for every master currency that has a matching box in the item
	/// panel, so currency 12 looks for BoxItem0012. Currencies without a box are skipped. No
	/// request is sent; the counts come from cached user data.
	/// </summary>
	void MenuItem()
	{
		foreach (var currency in MasterDB.table_currency.Keys)
		{
			int currencyId = currency;
			
			// View: Item
			GameObject _itemBase = Util.Find(panelItem, string.Format("Panel(ItemList)/BoxItem{0:0000}", currencyId), false);
			if (_itemBase == null)
			{
				continue;
			}
			// Name
			MasterDB.Currency _currency = MasterDB.GetCurrencyById(currencyId);
			main.SetLabelText("label_ItemName", _currency.currency_name, _itemBase);

			// Num
			int _haveNum = 0;
			UserData.userData.info.evolutionMaterial.TryGetValue(currencyId, out _haveNum);
			main.SetLabelText("label_ItemNum", _haveNum.ToString(), _itemBase);
		}

		panelTop.SetActive(false);
		panelList.SetActive(false);
		panelMap.SetActive(false);
		panelItem.SetActive(true);
		main.SetLabelText("aLabel_menuTitle1", MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_ITEM_1"), title);
		main.SetLabelText("aLabel_menuTitle2", MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_ITEM_2"), title);
	}

	//状態を変更するときはこの関数で
	void ChangeState(BattleRoadState nextState)
	{
		// The state must be set before MenuReset runs, because MenuReset picks the builder from
		// it.
		state = nextState;
		MenuReset();
	}

	//各ボタンの反応はここから他の関数、コルーチン、ステートへ飛ばすの基本的な流れ
	//C#に関数宣言は不要で、エディタに記入したメソッド名と一致していればそのまま動く

	//戻るボタンの挙動を制御
	void OnButtonBack()
	{
        // The back button is ignored while a server request is still in flight.
        if (WebUtil.WaitCheck(true)) return;

		// Back leaves the screen from Top, returns to Top from List or Item, and returns to List
		// from Map.
		switch (state)
		{
		case BattleRoadState.Top: // TOP画面に戻る
			OnButtonTop();
			break;
		case BattleRoadState.List: // TOP画面に戻る
			ChangeState(BattleRoadState.Top);
			break;
		case BattleRoadState.Map: //リスト画面に戻る
			ChangeState(BattleRoadState.List);
			break;
		case BattleRoadState.Item: //TOP画面に戻る
			ChangeState(BattleRoadState.Top);
			break;
		}
	}

	//ボーナスアイテム一覧に移行
	void OnButtonItem()
	{
		ChangeState(BattleRoadState.Item);
	}

	//マップ選択に移行
	void OnButtonCharacterSelect()
	{
		ChangeState(BattleRoadState.List);
	}

	/// <summary>
	/// This fills the profile popup for the selected character from master data and opens it.
	/// </summary>
	void OnButtonProfile()
	{
		MasterDB.CardCharacterName _character = MasterDB.GetCharacterTypeById(selectCharacterType);
		CharacterType _charType = (CharacterType)selectCharacterType;
		MasterDB.CountryData _country = MasterDB.GetCountryDataByID(_character.country_id);
		main.SetLabelText("LabelCountryTitle", MasterMessage.GetMessage(Situation.CardInfo, "COUNTRY"), panelProfile);
		main.SetLabelText("LabelDateTitle", MasterMessage.GetMessage(Situation.CardInfo, "BIRTHDAY"), panelProfile);
		// キャラ名
		UISprite _name = Util.Find(panelProfile, "labo_name_Img", true).GetComponent<UISprite>();
		_name.spriteName = "labo_name_" + _charType.ToString();
		_name.MakePixelPerfect();
		main.SetLabelText("labo_name_txt", _character.character_name, panelProfile);

		main.SetLabelText("LanelBody", _character.character_profile, panelProfile);
		main.SetLabelText("LabelCountry", _country.country_name, panelProfile);
		// 誕生日（未設定の場合は文字列のみ）
		string _birthday = string.Empty;
		// A birthday year before 2000 counts as unset and shows the unknown text. Otherwise only
		// the month and day are shown.
		if (_character.birthday.Year < 2000)
		{
			_birthday = MasterMessage.GetMessage(Situation.BattleRoad, "BIRTHDAY_UNKNOWN");
		}
		else
		{
			_birthday = MasterMessage.GetMessage(Situation.BattleRoad, "BIRTHDAY");
			_birthday = string.Format(_birthday, _character.birthday.Month, _character.birthday.Day);
		}
		main.SetLabelText("LabelDate", _birthday, panelProfile);
		// OKボタン
		GameObject _okButton = Util.Find(panelProfile, "Button_Yes", true);
		main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "OK"), _okButton);
		main.SetButtonMessage(_okButton, "OnButtonProfileClose", gameObject);

		// キャラクターイラスト
		GameObject _charaImg = Util.Find(panelProfile, "CharaStand", true);
		MascotCharaController _mComp = _charaImg.GetComponent<MascotCharaController>();
		if (_mComp == null)
		{
			_mComp = _charaImg.AddComponent<MascotCharaController>();
		}
		_mComp.SetAtlas(selectCharacterType);

		panelProfile.SetActive(true);
	}

	void OnButtonProfileClose()
	{
		panelProfile.SetActive(false);
	}

	void OnButtonCharacterBonus()
	{
		StartCoroutine(coShowCharacterBonus());
	}

	/// <summary>
	/// This fetches complete-bonus data and keeps, per character, only the CardParam rewards whose
	/// reward_id is below 100, meaning a character part of 0. It then opens the bonus popup with
	/// them. A character left with no such reward gets no block.
	/// </summary>
	IEnumerator coShowCharacterBonus()
	{
		main.SetWaitPanel(true);

		// サーバーにリクエストを送る
		Request.BattleRoadCompleteBonusList();
		
		// 通信処理を待つ
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}
		
		// 通信の結果を分析する
		int _ret = WebUtil.ResponseData(Response.GetCompleteBonusList);
		if (_ret != 0)
		{
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(_ret);
			while (main.ErrorDialogState)
			{
				yield return 0;
			}
			yield break;
		}

		//それぞれのキャラのコンプリート情報
		Dictionary<int, List<MapCompleteBonus>> CharacterBonusList = new Dictionary<int, List<MapCompleteBonus>>();

		Dictionary<int, List<MapCompleteBonus>> completeBonusList = Response.completeBonusList;
		foreach (var character in completeBonusList)
		{
			//このキャラクターのボーナスリスト
			List<MapCompleteBonus> list = new List<MapCompleteBonus>();

			//キャラコンパリとマップリストを繰り返し、クリア報酬が「カードパラメータ」のものだけを抽出
			foreach (var bonus in character.Value)
			{
				if (bonus.reward_type == (int)BattleRoadRewardType.CardParam && (int)(bonus.reward_id / 100) == 0)
				{
					list.Add(bonus);
				}
			}
			DebugTool.Log("charactertype:" + character.Key + " count:" + list.Count);
			if (list.Count > 0)
			{
				CharacterBonusList.Add(character.Key, list);
			}
		}
		
		SetCharacterBonusList(CharacterBonusList);
		
		// Close Button
		GameObject _button = Util.Find(panelCharacterBonus, "ButtonPanel/Button_Back", true);
		main.SetButtonMessage(_button, "OnButtonCharacterBonusClose", gameObject);

		main.SetWaitPanel(false);

		// While this popup is open, the back key closes it.
		BackButtonController.SetTarget(gameObject, "OnButtonCharacterBonusClose");
	}

	/// <summary>
	/// This draws one block per character with one row per bonus, totals the bonuses by stat, and
	/// shows the current shared bonus against each total.
	/// </summary>
	void SetCharacterBonusList(Dictionary<int, List<MapCompleteBonus>> BonusList)
	{
		// パネル表示
		panelCharacterBonus.SetActive(true);
		
		// 古いデータを削除
		GameObject _bonusParent = Util.Find(panelCharacterBonus, "Panel/UITable", true);
		UITable _bonusTable = _bonusParent.GetComponent<UITable>();
		
		GameObject _label = Util.Find(_bonusParent, "01Label", true);
		GameObject _progress = Util.Find(_bonusParent, "02Achievement", true);
		GameObject _bonusBase = Util.Find(_bonusParent, "03ItemBase", true);
		
		main.SetLabelText("BG/messageTitle", MasterMessage.GetMessage(Situation.BattleRoad, "BONUS_TITLE"), panelCharacterBonus);
		main.SetLabelText("01Label", MasterMessage.GetMessage(Situation.BattleRoad, "BONUS_DETAIL"), panelCharacterBonus);
		
		main.SetLabelText("BG/Label", MasterMessage.GetMessage(Situation.BattleRoad, "BONUS_PROGRESS"), _progress);
		main.SetLabelText("HP/LabelTitle", MasterMessage.GetMessage(Situation.BattleRoad, "BONUS_HP_UP"), _progress);
		main.SetLabelText("ATK/LabelTitle", MasterMessage.GetMessage(Situation.BattleRoad, "BONUS_ATK_UP"), _progress);
		main.SetLabelText("DEF/LabelTitle", MasterMessage.GetMessage(Situation.BattleRoad, "BONUS_DEF_UP"), _progress);
		
		_bonusBase.SetActive(false);
		
		foreach (Transform _table in _bonusParent.transform)
		{
			// Three fixed children are kept: the intro label, the progress box and the block
			// template. Blocks from an earlier opening are destroyed.
			if (_table.gameObject == _label || _table.gameObject == _progress || _table.gameObject == _bonusBase)
				continue;
			
			_table.gameObject.SetActive(false);
			Destroy(_table.gameObject);
		}
		
		int _allHp = 0;
		int _allAtk = 0;
		int _allDef = 0;

		foreach (var character in BonusList)
		{
			GameObject _item = Instantiate(_bonusBase) as GameObject;
			_item.transform.parent = _bonusBase.transform.parent;
			_item.transform.localPosition = _bonusBase.transform.localPosition;
			_item.transform.localScale = _bonusBase.transform.localScale;
			_item.name = string.Format("03Item{0:000}", character.Key);
			_item.SetActive(true);
			
			GameObject _grid = Util.Find(_item, "UIGrid", true);
			UIGrid _itemGrid = _grid.GetComponent<UIGrid>();
			
			GameObject _content = Util.Find(_grid, "Contets", true);
			_content.SetActive(false);
			GameObject _part = Util.Find(_item, "Partition", true);
			_part.SetActive(false);
			
			int _count = 1;
			foreach (var bonus in character.Value)
			{
				GameObject _obj = Instantiate(_content) as GameObject;
				_obj.transform.parent = _content.transform.parent;
				_obj.transform.localPosition = _content.transform.localPosition;
				_obj.transform.localScale = _content.transform.localScale;
				_obj.name = string.Format("Contents{0:000}", _count);
				_obj.SetActive(true);
			
				string _title = GetMapTitle(bonus.road_type, bonus.map_no);
				main.SetLabelText("MapTitle", _title, _obj);
			
				string _reward = GetRewardText(bonus.reward_type, bonus.reward_id, bonus.reward_num);
				main.SetLabelText("RewardDetail", _reward, _obj);
			
				int _i = 0;
				foreach (var item in bonus.depend_item_list)
				{
					if (++_i > 2)
						break;
					GameObject _gridObj = Util.Find(_obj, string.Format("GridItem{0:00}", _i), true);
			
					MasterDB.CurrencyImage _currencyImg = MasterDB.GetCurrencyImageById(item.currency_id);
			
					// 消費メダルを取得
					Util.Find(_gridObj, "Icon/sprite", true).GetComponent<UISprite>().spriteName = _currencyImg.image;
					main.SetLabelText("Label", string.Format("x{0}", item.amount), _gridObj);
					_gridObj.SetActive(true);
				}
			
				// After the loop, _i is one past the last filled slot. So 0 items hides GridItem01
				// and 02, 1 item hides 02, and 2 or more items hide nothing; only two fit.
				for (_i++; _i <= 2; _i++)
				{
					GameObject _gridObj = Util.Find(_obj, string.Format("GridItem{0:00}", _i), true);
					_gridObj.SetActive(false);
				}
				Util.Find(_obj, "UIGrid", true).GetComponent<UIGrid>().Reposition();
			
				// 報酬受け取り済み
				Util.Find(_obj, "IconClear", true).SetActive(bonus.is_complete);
			
				// 改行パーツ
				if (_count < character.Value.Count)
				{
					// A partition goes under every row except the last, at y = -cellHeight times
					// the rows so far. With a cellHeight of 60, the first partition sits at -60.
					GameObject _partObj = Instantiate(_part) as GameObject;
					_partObj.transform.parent = _part.transform.parent;
					_partObj.transform.localPosition = new Vector3(_part.transform.localPosition.x,
													-_itemGrid.cellHeight * _count,
													1f);
					_partObj.transform.localScale = _part.transform.localScale;
					_partObj.name = string.Format("Partition{0:000}", _count);
					_partObj.SetActive(true);
				}

				// Only HP, ATK and DEF are summed into the totals, keyed by the low two digits of
				// the reward id.
				switch (bonus.reward_id % 100)
				{
				case (int)CardParamType.HP:
					_allHp += bonus.reward_num;
					break;
				case (int)CardParamType.ATK:
					_allAtk += bonus.reward_num;
					break;
				case (int)CardParamType.DEF:
					_allDef += bonus.reward_num;
					break;
				}
				_count += 1;
			}
			
			GameObject _fighterObj = Util.Find(_item, "FighterIcon", true);
			// The icon sits at half the block's height and the end line at its bottom. Three rows
			// at a cellHeight of 60 put them at -90 and -180.
			_fighterObj.transform.localPosition = new Vector3(_fighterObj.transform.localPosition.x,
									-_itemGrid.cellHeight * character.Value.Count / 2f,
									1f);
			string _icon = "labo_icon_" + ((CharacterType)character.Key).ToString();
			_fighterObj.GetComponent<UISprite>().spriteName = _icon;
			
			GameObject _endObj = Util.Find(_item, "EndLine", true);
			_endObj.transform.localPosition = new Vector3(_endObj.transform.localPosition.x,
									-_itemGrid.cellHeight * character.Value.Count,
									1f);

			_itemGrid.Reposition();
		}
		_bonusTable.Reposition();
		
		// Reset ScrollBar
		Util.Find(panelCharacterBonus, "UIPanel (Scroll Bar)", true).GetComponent<UIScrollBar>().scrollValue = 0;
		
		// Percent
		CharacterUpgrade _upgrade = GetAllCharacterUpgrade();
		// The current values are the shared key-0 bonus from myCharaBonusList.
		main.SetLabelText("HP/LabelNow", _upgrade.HpBonus.ToString(), _progress);
		main.SetLabelText("ATK/LabelNow", _upgrade.AtkBonus.ToString(), _progress);
		main.SetLabelText("DEF/LabelNow", _upgrade.DefBonus.ToString(), _progress);

		main.SetLabelText("HP/LabelAll", string.Format("/{0}", _allHp), _progress);
		main.SetLabelText("ATK/LabelAll", string.Format("/{0}", _allAtk), _progress);
		main.SetLabelText("DEF/LabelAll", string.Format("/{0}", _allDef), _progress);
	}

	void OnButtonCharacterBonusClose()
	{
		// パネル表示
		panelCharacterBonus.SetActive(false);

		BackButtonController.Remove();
	}

	//キャラクターのバナーを押されたときの動作を制御する
	void OnSelectCharacter(GameObject obj)
	{
		// キャラ種類
		int _type = 1;
		// The three digits after Chara are read from the icon name, so Chara007 gives 7. A failed
		// parse makes TryParse write 0.
		int.TryParse(obj.name.Substring(5, 3), out _type);

        // すでに選択中のバナーだった場合
		if (selectCharacterType == _type)
		{
			// 最終ランクでなければ
			CharacterProgress _progress = null;
			// A second tap on the already selected character opens its map list, but only when it
			// is unlocked and below max rank. Otherwise nothing happens.
			if (Response.characterProgressList.TryGetValue(selectCharacterType, out _progress))
			{
				if (!_progress.is_lock)
				{
					if (_progress.fighter_rank < _progress.max_rank)
					{
						// マップリスト画面に移行
						ChangeState(BattleRoadState.List);
					}
				}
			}
		}
		else // まだ選択していないバナーだった場合
		{
			// Choosing a new character only redraws the status, and the list opens on the next
			// tap.
			selectCharacterType = _type;
			//キャラの能力を表示する
			StartCoroutine(SetCharacterParam());
		}
	}

	void OnSelectMapOpen(GameObject obj)
	{
		int _typeId = 1;
		// Characters 4 to 9 of the row name hold the map id, so Map2000123 gives 123.
		int.TryParse(obj.name.Substring(4, 6), out _typeId);
		selectMapId = _typeId;
		ShowMapOpen(_typeId);
	}

	void OnSelectMapLock(GameObject obj)
	{
	}

	void OnSelectMapBoost(GameObject obj)
	{
		int _typeId = 1;
		int.TryParse(obj.name.Substring(4, 6), out _typeId);
		selectMapId = _typeId;
		
		ChangeState(BattleRoadState.Map);
	}

	/// <summary>
	/// This plays the training-completed animation once and hides it when done. A caller can yield
	/// on the coroutine to wait for it.
	/// </summary>
	public IEnumerator coShowCompleteAnimation()
	{
		//クリア演出を動かす
		GameObject animTop = Util.Find(panelMap, "TrainingCompleted_top", true);
		animTop.SetActive(true);
		animTop.animation.Play("TrainingCompleted");

		while (animTop.animation.IsPlaying("TrainingCompleted"))
		{
			yield return 0;
		}
		animTop.SetActive(false);
	}

	// 達成表示
	public void ShowCompletePanel()
	{
		// This fills and shows the completion popup when the last response reports a completion
		// with reward info. Past this popup check, it always sets EndAction, which queues the
		// unlock animations and returns to the list. After a Base map the queue holds every map
		// with map_no 1; after any other map it holds the next map on the same road.
		if (isShowPopup)
		{
			return;
		}
		if (Response.isComplete && Response.completeRewardInfo != null)
		{
			// コンプリートタイトル
			main.SetLabelText("BackgroundDeco/LabelTitle", MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_COMPLETE"), panelComp);
			string _complete = MasterMessage.GetMessage(Situation.BattleRoad, "COMPLETE");
			MapInfo _mapInfo = null;
			if (Response.mapList.TryGetValue(selectMapId, out _mapInfo))
			{
				_complete = string.Format(_complete, _mapInfo.map_title);
			}
			main.SetLabelText("LabelEngine", _complete, panelComp);

			// Rewardアイテムのimgセット
			GameObject CardItem = Util.Find(panelComp, "Item", true);//アイテムタイプはココに表示
			GameObject _itemCard = Util.Find(CardItem, "CardFace", true); // Card
			GameObject _itemBox = Util.Find(CardItem, "item_awaken_card04", true); // Currency
			GameObject NoItem = Util.Find(panelComp, "NoItem", true);//アイテムが無い時はココに説明文を表示
			
			switch (Response.completeRewardInfo.reward_type)
			{
			case (int)BattleRoadRewardType.Card:
				MasterDB.RewardCard _rewardCard = MasterDB.GetRewardCardById(Response.completeRewardInfo.reward_id);
				CardInfo _cardInfo = MasterDBUtil.MakeCardInfo(_rewardCard.card_id, _rewardCard.card_level, _rewardCard.rank, false, false);
				main.SetCardFace(panelComp, _cardInfo, true, null);
				CardItem.SetActive(true);
				_itemCard.SetActive(true);
				_itemBox.SetActive(false);
				NoItem.SetActive(false);
				break;
			case (int)BattleRoadRewardType.Currency:
				MasterDB.CurrencyImage _currencyImg = MasterDB.GetCurrencyImageById((int)Response.completeRewardInfo.reward_id);
				UISprite _sprite = _itemBox.GetComponent<UISprite>();
				_sprite.spriteName = _currencyImg.image_back;
				// The box sprite's size is taken from the currency image's present box dimensions.
				_sprite.transform.localScale = new Vector3(_currencyImg.present_box_width, _currencyImg.present_box_height, 1);
				CardItem.SetActive(true);
				_itemCard.SetActive(false);
				_itemBox.SetActive(true);
				NoItem.SetActive(false);
				break;
			default:
				CardItem.SetActive(false);
				NoItem.SetActive(true);
				break;
			}

			// Here _rewardId holds the reward type and _reward holds the packed reward id.
			int _rewardId = Response.completeRewardInfo.reward_type;
			long _reward = Response.completeRewardInfo.reward_id;
			int _rewardNum = Response.completeRewardInfo.reward_num;
			switch (_rewardId)
			{
			case (int)BattleRoadRewardType.Card:
			case (int)BattleRoadRewardType.Currency:
				_complete = MasterMessage.GetMessage(Situation.BattleRoad, "COMPLETE_MESSAGE_ITEM");
				string _itemName = GetRewardText(_rewardId, _reward, _rewardNum);
				_complete = string.Format(_complete, _itemName);
				break;
			case (int)BattleRoadRewardType.CardParam:
				// The packed id is split into two parts, so 1204 gives character 12 and parameter
				// 4 (CRI).
				int _charType = (int)(_reward / 100);
				string _charName = MasterDB.GetCharacterName(_charType);
				int _paramType = (int)(_reward % 100);
				string _type = string.Empty;
				switch (_paramType)
				{
				case (int)CardParamType.HP:
					_complete = MasterMessage.GetMessage(Situation.BattleRoad, "COMPLETE_MESSAGE_CARD_PARAM");
					_type = MasterMessage.GetMessage(Situation.CardInfo, "HP");
					_complete = string.Format(_complete, _charName, _type, _rewardNum);
					break;
				case (int)CardParamType.ATK:
					_complete = MasterMessage.GetMessage(Situation.BattleRoad, "COMPLETE_MESSAGE_CARD_PARAM");
					_type = MasterMessage.GetMessage(Situation.CardInfo, "ATK");
					_complete = string.Format(_complete, _charName, _type, _rewardNum);
					break;
				case (int)CardParamType.DEF:
					_complete = MasterMessage.GetMessage(Situation.BattleRoad, "COMPLETE_MESSAGE_CARD_PARAM");
					_type = MasterMessage.GetMessage(Situation.CardInfo, "DEF");
					_complete = string.Format(_complete, _charName, _type, _rewardNum);
					break;
				case (int)CardParamType.CRI:
					_complete = MasterMessage.GetMessage(Situation.BattleRoad, "COMPLETE_MESSAGE_CARD_PERS");
					_type = MasterMessage.GetMessage(Situation.CardInfo, "CRI");
					// The CRI amount is shown divided by ten.
					_complete = string.Format(_complete, _charName, _type, (_rewardNum / 10).ToString());
					break;
				case (int)CardParamType.CS_1: // fall through
				case (int)CardParamType.CS_2: // fall through
				case (int)CardParamType.CS_3: // fall through
					ComboSkillInfo _compInfo = GetCompSkillInfo(_rewardId, _reward, _rewardNum);
					_complete = MasterMessage.GetMessage(Situation.BattleRoad, "COMPLETE_MESSAGE_CARD_SKILL");
					_complete = string.Format(_complete, _compInfo.name);
					break;
				case (int)CardParamType.ARTS:
					_complete = MasterMessage.GetMessage(Situation.BattleRoad, "COMPLETE_MESSAGE_CARD_ARTS");
					_complete = string.Format(_complete, _charName, _rewardNum);
					break;
				}
				break;
			default:
				_complete = string.Empty;
				break;
			}

			// The message goes to both areas, and only the one activated above is visible.
			main.SetLabelText("LabelCondition1", _complete, CardItem);
			main.SetLabelText("LabelCondition1", _complete, NoItem);

			// 下のボタン
			GameObject _yesObj = Util.Find(panelComp, "Button_Yes", true);
			main.SetButtonMessage(_yesObj, "CloseCompletePanel", gameObject);
			main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "OK"), _yesObj);
			
			// パネル表示
			panelComp.SetActive(true);

			AudioToolkitRequest.PlaySE("se_rabo_cmp_log");

			isShowPopup = true;
			BackButtonController.SetTarget(gameObject, "CloseCompletePanel");
		}

		EndAction = () => // 通知リスト
		{
			unlockedMapIdList = new List<int>();

			// This body runs when the popup is closed, after the user has seen the reward.
			MapInfo _selectMapInfo = Response.mapList[selectMapId];
			foreach (var mapId in Response.mapList.Values)
			{
				if (_selectMapInfo.road_type == (int)RoadType.Base)
				{
					if (mapId.map_no == 1)
					{
						// When a Base map is completed, the first map of every road is queued, and
						// that includes Base's own map 1.
						unlockedMapIdList.Add(mapId.map_id);
					}
				}
				else if (mapId.road_type == _selectMapInfo.road_type
						 && mapId.map_no == _selectMapInfo.map_no + 1)
				{
					unlockedMapIdList.Add(mapId.map_id);
				}
			}
			ChangeState(BattleRoadState.List);
		};
	}

	/// <summary>
	/// Popup state is cleared before EndAction runs, so the next panel can open popups of its own.
	/// </summary>
	public void CloseCompletePanel()
	{
		panelComp.SetActive(false);

		isShowPopup = false;
		BackButtonController.Remove();

		//次のページに行く
		if (EndAction != null)
		{
			EndAction();
		}
	}

	// 解放条件パネル表示
	public void ShowMapOpen(int mapId)
	{
		MapInfo _mapInfo = null;
		// An id missing from mapList opens no popup.
		if (Response.mapList.TryGetValue(mapId, out _mapInfo))
		{
			ShowMapOpen(_mapInfo.depend_item);
		}
	}
	/// <summary>
	/// This shows the unlock-cost popup for a map's items and enables OK only when the user owns
	/// enough of each item. A currency missing from the user's materials counts as not enough. The
	/// items go into slots ItemContents0 to 2, and unused slots are hidden.
	/// </summary>
	public void ShowMapOpen(List<DependItem> itemList)
	{
		if (isShowPopup)
		{
			return;
		}

		bool _open = true;

		// Item
		GameObject itemParent = Util.Find(panelMapOpen, "Item", true);
		UIGrid itemGrid = itemParent.GetComponent<UIGrid>();

		int _count = 0;
		foreach(var item in itemList)
		{
			GameObject _obj = Util.Find(itemParent, "ItemContents" + _count, true);

			// image
			MasterDB.CurrencyImage _currencyImg = MasterDB.GetCurrencyImageById(item.currency_id);
			Util.Find(_obj, "Sprite", true).GetComponent<UISprite>().spriteName = _currencyImg.image;

			// num
			main.SetLabelText("Label_Num", item.amount.ToString(), _obj);
			_obj.SetActive(true);
			
			_count++;
			// Once one item falls short, the remaining items are still displayed but no longer
			// checked.
			if (_open)
			{
				int haveNum = 0;
				if (UserData.userData.info.evolutionMaterial.TryGetValue(item.currency_id, out haveNum))
				{
					if (haveNum < item.amount)
					{
						_open = false;
					}
				}
				else
				{
					_open = false;
				}
			}
		}

		for (; _count < 3; _count++)
		{
			GameObject _obj = Util.Find(itemParent, "ItemContents" + _count, true);
			_obj.SetActive(false);
		}

		// The item row is centred: 3 items at a cellWidth of 100 give x = -100, and one item gives
		// 0. The y position is fixed at 40.
		itemParent.transform.localPosition = new Vector3(-(itemList.Count - 1) * itemGrid.cellWidth / 2f, 40f, 0f);
		itemGrid.Reposition();

		// Title
		main.SetLabelText("LabelTitle", MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_RELEASE_CONDITION"), panelMapOpen);

		// Condition
		if (_open)
		{
			main.SetLabelText("LabelRelease", MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_CONFIRM"), panelMapOpen);
		}
		else
		{
			main.SetLabelText("LabelRelease", MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_ERROR_ITEM"), panelMapOpen);
		}

		// Button Back
		GameObject _buttonObj = Util.Find(panelMapOpen, "Button_Back", true);
		main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "BACK"), _buttonObj);
		main.SetButtonMessage(_buttonObj, "OnButtonMapOpenBack", gameObject);

		// Button Yes
		_buttonObj = Util.Find(panelMapOpen, "Button_Ok", true);
		main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "OK"), _buttonObj);
		main.SetButtonMessage(_buttonObj, "OnButtonMapOpenOK", gameObject);
		// OK appears only when every item is affordable. Otherwise the Off button shows, and no
		// handler is attached to it here.
		_buttonObj.SetActive(_open);
		// Button No
		_buttonObj = Util.Find(panelMapOpen, "Button_Off", true);
		main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "OK"), _buttonObj);
		_buttonObj.SetActive(!_open);

		// パネル表示
		panelMapOpen.SetActive(true);

		isShowPopup = true;
		BackButtonController.SetTarget(gameObject, "OnButtonMapOpenBack");
	}

	void OnButtonMapOpenBack()
	{
		// パネル非表示
		panelMapOpen.SetActive(false);

		isShowPopup = false;
		BackButtonController.Remove();
	}

	/// <summary>
	/// This closes the popup and starts the unlock request, but only in the List state. In any
	/// other state mapId stays 0 and nothing is sent.
	/// </summary>
	void OnButtonMapOpenOK()
	{
		// パネル非表示
		panelMapOpen.SetActive(false);

		isShowPopup = false;
		BackButtonController.Remove();

		// 現在のマップID
		int mapId = 0;
		switch (state)
		{
		case BattleRoadState.List:
			mapId = selectMapId;
			break;
		}

		if (mapId > 0)
		{
			StartCoroutine(coMapOpen(mapId));
		}
	}

	/// <summary>
	/// This sends the unlock request, reloads the user's currency list, plays the unlock effect on
	/// the row named Map2 plus the id, and reloads the list. A failed unlock shows the error
	/// dialog, while a failed reload shows the dialog that forces a return to the title. Taps stay
	/// blocked until the effect ends or is skipped.
	/// </summary>
	IEnumerator coMapOpen(int mapId)
	{
		main.SetWaitPanel(true);

		// 解放のリクエスト
		Request.BattleRoadMapDepend(mapId);
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}

		int _ret = WebUtil.ResponseData(WebUtil.GetComData);
		if (_ret != 0)
		{
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(_ret);
			while (main.ErrorDialogState)
			{
				yield return 0;
			}
			yield break;
		}

		// ユーザーメダル更新
		Sollavo.Lib.Web.Api.User.Request.GetUserData(new Sollavo.Lib.Web.Api.User.Data.Type[] { Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList });
		// Only the currency list is reloaded, so the owned counts shown after the unlock reflect
		// what was spent.
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}
		_ret = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
		if (_ret != 0)
		{
			WebUtil.SetWaitPanel(false);
			main.SetForseMoveToTitleDialog();
			while (main.ErrorDialogState)
			{
				yield return 0;
			}
			yield break;
		}

		// WebWaitClose
		main.SetWaitPanel(false);

		// 無効
		main.InvalidTap(true);

		// The wait is 56 frames at 60 per second, about 0.93 seconds, before the release popup
		// appears.
		int openFrame = 56;
		string mapObjName = "Map2" + string.Format("{0:000000}", mapId);
		// The row must be in state 2 (locked and openable), the only kind wired to
		// OnSelectMapOpen.
		GameObject effectObj = Util.Find(panelList, "UIGrid/" + mapObjName + "/UnlockFrame_EFF_top", true);
		effectObj.SetActive(true);
		effectObj.animation.Play("UnlockFrame");
		AudioToolkitRequest.PlaySE("se_lab_kaiho");

		bool _skipF = false;
		float _openSecond = openFrame / 60.0f;
		float count = 0.0f;
		while (!_skipF && count < _openSecond)
		{
			// A press of mouse button 0 counts as a tap that skips the rest of the wait.
			if (Input.GetMouseButtonDown(0))
			{
				_skipF = true;
			}
			count += Time.deltaTime;

			yield return 0;
		}

		// The release popup opens and the list reloads while the effect may still be playing.
		// MenuReset reloads the list because the state is still List.
		ShowPanelRelease(null);

		MenuReset();

		// A tap during this wait, or one already made earlier, stops waiting for the effect.
		while (!_skipF && effectObj.animation.isPlaying)
		{
			if (Input.GetMouseButtonDown(0))
			{
				_skipF = true;
			}
			
			if(_skipF)
			{
				break;
			}
			
			yield return 0;
		}
		// エフェクトを消す
		effectObj.SetActive(false);

		// Taps are enabled again only once the effect is hidden.
		main.InvalidTap(false);
	}
	/// <summary>
	/// This is the confirmation popup for opening one grid cell. It shows the reward, the coin
	/// cost, and the coins before and after. It then shows one of three outcomes: the cell cannot
	/// be opened, there are not enough coins, or OK is wired to GridOpen, which runs act. It does
	/// nothing while another popup is open.
	/// </summary>
	public void ShowGridOpen(bool openanble, BattleRoadGridInfo info, System.Action act)
	{
		if (isShowPopup)
		{
			return;
		}

		GameObject _taskChildObj = Util.Find(panelGridOpen, "LevelUpContentsNoIcon", true);
		_taskChildObj.SetActive(false);
		// This popup shares its panel with ShowMapOpenConfirm, which uses the NoIcon variant. Each
		// method turns the other's variant off.
		_taskChildObj = Util.Find(panelGridOpen, "LevelUpContents", true);
		_taskChildObj.SetActive(true);

		GameObject _itemObj = Util.Find(_taskChildObj, "Item", true);
		GameObject _itemCardObj = Util.Find(_itemObj, "CardFace", true);
		GameObject _itemCurrencyObj = Util.Find(_itemObj, "Currency", true);
		GameObject _itemLaboObj = Util.Find(_itemObj, "LaboIcon", true);

		switch (info.rewardType)
		{
		case (int)BattleRoadRewardType.Card:
			MasterDB.RewardCard _rewardCard = MasterDB.GetRewardCardById(info.rewardId);
			CardInfo _cardInfo = MasterDBUtil.MakeCardInfo(_rewardCard.card_id, _rewardCard.card_level, _rewardCard.rank, false, false);
			main.SetCardFace(_itemObj, _cardInfo, true, null);

			_itemCardObj.SetActive(true);
			_itemCurrencyObj.SetActive(false);
			_itemLaboObj.SetActive(false);
			break;
		case (int)BattleRoadRewardType.Currency:
			MasterDB.CurrencyImage _currencyImg = MasterDB.GetCurrencyImageById((int)info.rewardId);
			UISprite _itemSprite = _itemCurrencyObj.GetComponent<UISprite>();
			_itemSprite.spriteName = _currencyImg.image_back;
			_itemSprite.transform.localScale = new Vector3(_currencyImg.present_box_width, _currencyImg.present_box_height, 1);

			_itemCardObj.SetActive(false);
			_itemCurrencyObj.SetActive(true);
			_itemLaboObj.SetActive(false);
			break;
		default:
			UISprite _sprite = _itemLaboObj.GetComponent<UISprite>();
			_sprite.spriteName = info.GetIconName(true);

			_itemCardObj.SetActive(false);
			_itemCurrencyObj.SetActive(false);
			_itemLaboObj.SetActive(true);
			break;
		}

		// 達成報酬
		main.SetLabelText("LabelCondition1", info.GetRewardText(), _taskChildObj);
		// 取得したメダル数
		main.SetLabelText("LabelCondition2", MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_MEDAL"), _taskChildObj);

		// 所持バトルコイン
		int _currencyId = info.currencyId;
		int _currencyNum = info.currencyNum;
		int myCoin = 0;
		// A coin id missing from the user's battle coins counts as 0.
		UserData.userData.info.battleCoin.TryGetValue(_currencyId, out myCoin);
		main.SetLabelText("Coin/CoinNumNow", myCoin.ToString(), panelGridOpen);
		// The after-count can go negative when coins are short: 10 owned and a cost of 25 shows
		// -15.
		main.SetLabelText("Coin/CoinNumAfter", (myCoin - _currencyNum).ToString(), panelGridOpen);

		main.SetLabelText("LabelCostCoinNum", "x" + _currencyNum, _taskChildObj);
		MasterDB.CurrencyImage _coinImg = MasterDB.GetCurrencyImageById(_currencyId);
		// Battle coin icons are always drawn at 38 by 38.
		Vector3 _size = new Vector3(38, 38, 1);
		UISprite _sprite2 = Util.Find(panelGridOpen, "Coin/Image", true).GetComponent<UISprite>();
		_sprite2.spriteName = _coinImg.image;
		_sprite2.transform.localScale = _size;
		_sprite2 = Util.Find(_taskChildObj, "CoinImage", true).GetComponent<UISprite>();
		_sprite2.spriteName = _coinImg.image;
		_sprite2.transform.localScale = _size;

		
		// Condition
		GameObject _releaseObj = Util.Find(panelGridOpen, "LabelRelease", true);
		GameObject _yesObj = Util.Find(panelGridOpen, "Button_Ok", true);
		GameObject _noObj = Util.Find(panelGridOpen, "Button_Off", true);
		// Openability is checked before cost, so a blocked cell reports that it is blocked even
		// when coins are also short.
		if (!openanble)
		{
			_releaseObj.GetComponent<UILabel>().text = MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_ERROR_GRID");
			_yesObj.SetActive(false);
			_noObj.SetActive(true);
			// Button No
			main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "OK"), _noObj);
		}
		else if (myCoin < _currencyNum)
		{
			_releaseObj.GetComponent<UILabel>().text = MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_ERROR_MEDAL");
			_yesObj.SetActive(false);
			_noObj.SetActive(true);
			// Button No
			main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "OK"), _noObj);
		}
		else
		{
			_releaseObj.GetComponent<UILabel>().text = MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_CONFIRM");
			_yesObj.SetActive(true);
			_noObj.SetActive(false);
			// Button Yes
			main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "OK"), _yesObj);
			main.SetButtonMessage(_yesObj, "GridOpen", gameObject);
		}

		// ボタンBack
		GameObject _button = Util.Find(panelGridOpen, "Button_Back", true);
		main.SetButtonMessage(_button, "CloseGridOpen", gameObject);
		main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "BACK"), _button);
		// 取り消しコメント
		_button = Util.Find(panelGridOpen, "LabelCaution", true);
		_button.GetComponent<UILabel>().text = MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_CAUTION");
		// The caution text shows only for CardParam rewards.
		_button.SetActive(info.rewardType == (int)BattleRoadRewardType.CardParam);

		// 処理を通常に戻す
		EndAction = act;
		
		// パネル表示
		panelGridOpen.SetActive(true);

		isShowPopup = true;
		BackButtonController.SetTarget(gameObject, "CloseGridOpen");
	}

	/// <summary>
	/// The OK handler closes the popup and then runs the pending EndAction. CloseGridOpen closes
	/// without running it.
	/// </summary>
	void GridOpen()
	{
		// パネル非表示
		panelGridOpen.SetActive(false);

		isShowPopup = false;
		BackButtonController.Remove();

		if (EndAction != null)
		{
			EndAction();
		}
	}

	public void CloseGridOpen()
	{
		// パネル非表示
		panelGridOpen.SetActive(false);

		isShowPopup = false;
		BackButtonController.Remove();
	}

	/// <summary>
	/// This plays the stat-up texts in the order HP, ATK, DEF, CRI for each positive amount, 1.5
	/// seconds each. Each stat's number on the map panel is updated once 68/60 seconds (about 1.13
	/// s) have passed. It then waits for the last animation that started and hides all four. If
	/// every amount is at or below zero, it returns at once.
	/// </summary>
	public IEnumerator coMapOpenReward(int hp, int atk, int def, int cri)
	{
		if (hp <= 0 && atk <= 0 && def <= 0 && cri <= 0)
		{
			yield break;
		}

		GameObject mapObj = Util.Find(panelMap, "02CharaMap/PanelMap", true);
		BattleRoadMap _mapComp = mapObj.GetComponent<BattleRoadMap>();

		GameObject hpObj = Util.Find(panelMap, "ST_Up_HP_Txt", true);
		GameObject atkObj = Util.Find(panelMap, "ST_Up_ATK_Txt", true);
		GameObject defObj = Util.Find(panelMap, "ST_Up_DEF_Txt", true);
		GameObject criObj = Util.Find(panelMap, "ST_Up_CRi_Txt", true);

		main.SetLabelText("Txt_All_Top/HP/Label", "+" + hp, hpObj);
		main.SetLabelText("Txt_All_Top/ATK/Label", "+" + atk, atkObj);
		main.SetLabelText("Txt_All_Top/DEF/Label", "+" + def, defObj);
		main.SetLabelText("Txt_All_Top/CRi/Label", "+" + cri/10 + "%", criObj); // CRIの数値を1/10にしてから％に直す

		GameObject lastAnimationObj = null;

		float singleSecond = 1.5f;
		float count = 0f;

		// メダルのHPアニメーション
		if (hp > 0)
		{
			lastAnimationObj = hpObj;
			hpObj.SetActive(true);
			hpObj.animation.Play("ST_Up_Txt_HP");
			
			count = 0f;
			bool isParamChange = false;
			while (count < singleSecond)
			{
				count += Time.deltaTime;
				// Past the threshold, the HP number is refreshed from the current character data.
				if (!isParamChange && count > 68f / 60f)
				{
					SetCharaParamHp();
				}

				yield return 0;
			}
		}

		// メダルのATKアニメーション
		if (atk > 0)
		{
			lastAnimationObj = atkObj;
			atkObj.SetActive(true);
			atkObj.animation.Play("ST_Up_Txt_ATK");

			count = 0f;
			bool isParamChange = false;
			while (count < singleSecond)
			{
				count += Time.deltaTime;
				if (!isParamChange && count > 68f / 60f)
				{
					SetCharaParamAtk();
				}
				
				yield return 0;
			}
		}

		// メダルのDEFアニメーション
		if (def > 0)
		{
			lastAnimationObj = defObj;
			defObj.SetActive(true);
			defObj.animation.Play("ST_Up_Txt_DEF");

			count = 0f;
			bool isParamChange = false;
			while (count < singleSecond)
			{
				count += Time.deltaTime;
				if (!isParamChange && count > 68f / 60f)
				{
					SetCharaParamDef();
				}
				
				yield return 0;
			}
		}

		// メダルのCRIアニメーション
		if (cri > 0)
		{
			lastAnimationObj = criObj;
			criObj.SetActive(true);
			criObj.animation.Play("ST_Up_Txt_CRi");
			
			count = 0f;
			bool isParamChange = false;
			while (count < singleSecond)
			{
				count += Time.deltaTime;
				if (!isParamChange && count > 68f / 60f)
				{
					SetCharaParamCri();
				}
				
				yield return 0;
			}
		}

		// lastAnimationObj is the last stat that played. The early return at the top makes sure at
		// least one did.
		while(lastAnimationObj.animation.isPlaying)
		{
			yield return 0;
		}

		// バフアニメーションを非表示
		hpObj.SetActive(false);
		atkObj.SetActive(false);
		defObj.SetActive(false);
		criObj.SetActive(false);
	}

	/// <summary>
	/// This is the confirmation for opening every cell of the selected map. With useGem, it costs
	/// map_no gems under currency id 1. Otherwise it sums currency_num over the unopened cells,
	/// which must all use one currency, so cells costing 10 and 20 of one coin give 30. A second
	/// currency logs an error and nothing is shown. OK runs act through GridOpen.
	/// </summary>
	public void ShowMapOpenConfirm(System.Action act, bool useGem = false)
	{
		if (isShowPopup)
		{
			return;
		}

		GameObject _taskChildObj = Util.Find(panelGridOpen, "LevelUpContents", true);
		_taskChildObj.SetActive(false);
		_taskChildObj = Util.Find(panelGridOpen, "LevelUpContentsNoIcon", true);
		_taskChildObj.SetActive(true);

		string _title = string.Empty;
		MapInfo _mapInfo = null;
		if (Response.mapList.TryGetValue(selectMapId, out _mapInfo))
		{
			_title = _mapInfo.map_title;
		}
		_title = _title + " " + MasterMessage.GetMessage(Situation.BattleRoad, "ALL_OPEN");

		main.SetLabelText("LabelCondition1", _title, _taskChildObj);

		if (useGem)
		{
			main.SetLabelText("LabelCondition2", MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_GEM"), _taskChildObj);
		}
		else
		{
			main.SetLabelText("LabelCondition2", MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_MEDAL"), _taskChildObj);
		}

		int _currencyId = 0;
		int _currencyNum = 0;
		int _currencyNow = 0;
		if (useGem) // GEM全開放
		{
			_currencyId = 1;
			_currencyNum = _mapInfo.map_no;
			// The gem balance comes from the user's gem field, not from the battle coin
			// dictionary.
			_currencyNow = UserData.userData.info.gem;
		}
		else //バトルコイン全開放
		{
			// When every cell is already open, the currency id stays 0 and the cost stays 0.
			foreach (var info in Response.gridList.Values)
			{
				if (info.is_open) //既に開放されていたらスキップ
				{
					continue;
				}

				//二つ以上のバトルコインで開放しようとしたらエラー
				if (_currencyId == 0)
				{
					_currencyId = info.currency_id;
				}
				else if (_currencyId != info.currency_id)
				{
					Debug.LogError("currency_id ERROR!!!");
					return;
				}
				//グリッドの開放に必要な金額を足していく
				_currencyNum += info.currency_num;
			}
			//バトルコインの種類ごとの残高を取得
			UserData.userData.info.battleCoin.TryGetValue(_currencyId, out _currencyNow);
		}

		main.SetLabelText("Coin/CoinNumNow", _currencyNow.ToString(), panelGridOpen);
		main.SetLabelText("Coin/CoinNumAfter", (_currencyNow - _currencyNum).ToString(), panelGridOpen);
		main.SetLabelText("LabelCostCoinNum", "x" + _currencyNum, _taskChildObj);

		MasterDB.CurrencyImage _coinImg = MasterDB.GetCurrencyImageById(_currencyId);


		//バトルコインの場合とGEMの場合で画像の大きさが違うので分岐
		Vector3 _size = useGem ? new Vector3(40, 28, 1) : new Vector3(38, 38, 1); 

		UISprite _Currencysprite = Util.Find(panelGridOpen, "Coin/Image", true).GetComponent<UISprite>();
		_Currencysprite.spriteName = _coinImg.image;
		_Currencysprite.transform.localScale = _size;


		_Currencysprite = Util.Find(_taskChildObj, "CoinImage", true).GetComponent<UISprite>();
		_Currencysprite.spriteName = _coinImg.image;
		_Currencysprite.transform.localScale = _size;

		// Condition
		GameObject _releaseObj = Util.Find(panelGridOpen, "LabelRelease", true);
		GameObject _yesObj = Util.Find(panelGridOpen, "Button_Ok", true);
		GameObject _noObj = Util.Find(panelGridOpen, "Button_Off", true);

		// Gems and coins use the same affordability rule, and only the error text differs.
		if (_currencyNow < _currencyNum)
		{
			if (useGem)
			{
				_releaseObj.GetComponent<UILabel>().text = MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_ERROR_GEM");
			}
			else
			{
				_releaseObj.GetComponent<UILabel>().text = MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_ERROR_MEDAL");
			}
			_yesObj.SetActive(false);
			_noObj.SetActive(true);
			// Button No
			main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "OK"), _noObj);
		}
		else
		{
			_releaseObj.GetComponent<UILabel>().text = MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_CONFIRM");
			_yesObj.SetActive(true);
			_noObj.SetActive(false);
			// Button Yes
			main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "OK"), _yesObj);
			main.SetButtonMessage(_yesObj, "GridOpen", gameObject);
		}

		// ボタンBack
		GameObject _button = Util.Find(panelGridOpen, "Button_Back", true);
		main.SetButtonMessage(_button, "CloseGridOpen", gameObject);
		main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "BACK"), _button);
		// 取り消しコメント
		_button = Util.Find(panelGridOpen, "LabelCaution", true);
		_button.GetComponent<UILabel>().text = MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_CAUTION");
		// The caution text always shows for open-all, unlike the single-cell popup.
		_button.SetActive(true);


		// 処理を通常に戻す
		EndAction = act;

		// パネル表示
		panelGridOpen.SetActive(true);

		isShowPopup = true;
		BackButtonController.SetTarget(gameObject, "CloseGridOpen");
	}
	/// <summary>
	/// This is the result popup after a cell opens, showing the reward, its cost and the current
	/// coin count. Its Back button runs act through CloseGridOpenResult.
	/// </summary>
	public void ShowGridOpenResult(BattleRoadGridInfo info, System.Action act = null)
	{
		if (isShowPopup)
		{
			return;
		}

		GameObject _taskChildObj = Util.Find(panelGridOpenResult, "LevelUpContents/Item", true);
		GameObject _itemCardObj = Util.Find(_taskChildObj, "CardFace", true);
		GameObject _itemCurrencyObj = Util.Find(_taskChildObj, "Currency", true);
		GameObject _itemLaboObj = Util.Find(_taskChildObj, "LaboIcon", true);

		switch (info.rewardType)
		{
		case (int)BattleRoadRewardType.Card:
			MasterDB.RewardCard _rewardCard = MasterDB.GetRewardCardById(info.rewardId);
			CardInfo _cardInfo = MasterDBUtil.MakeCardInfo(_rewardCard.card_id, _rewardCard.card_level, _rewardCard.rank, false, false);
			main.SetCardFace(_taskChildObj, _cardInfo, true, null);

			_itemCardObj.SetActive(true);
			_itemCurrencyObj.SetActive(false);
			_itemLaboObj.SetActive(false);
			break;
		case (int)BattleRoadRewardType.Currency:
			MasterDB.CurrencyImage _currencyImg = MasterDB.GetCurrencyImageById((int)info.rewardId);
			UISprite _itemSprite = _itemCurrencyObj.GetComponent<UISprite>();
			_itemSprite.spriteName = _currencyImg.image_back;
			_itemSprite.transform.localScale = new Vector3(_currencyImg.present_box_width, _currencyImg.present_box_height, 1);

			_itemCardObj.SetActive(false);
			_itemCurrencyObj.SetActive(true);
			_itemLaboObj.SetActive(false);
			break;
		default:
			UISprite _sprite = _itemLaboObj.GetComponent<UISprite>();
			_sprite.spriteName = info.GetIconName(true);

			_itemCardObj.SetActive(false);
			_itemCurrencyObj.SetActive(false);
			_itemLaboObj.SetActive(true);
			break;
		}

		// 達成報酬
		main.SetLabelText("LevelUpContents/LabelCondition1", info.GetRewardText(), panelGridOpenResult);
		// 取得したメダル数
		main.SetLabelText("LevelUpContents/LabelCondition2", MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_MEDAL"), panelGridOpenResult);

		// 所持バトルコイン
		int _currencyId = info.currencyId;
		int _currencyNum = info.currencyNum;
		int myCoin = 0;
		UserData.userData.info.battleCoin.TryGetValue(_currencyId, out myCoin);
		main.SetLabelText("Coin/CoinNumNow", myCoin.ToString(), panelGridOpenResult);

		main.SetLabelText("LevelUpContents/LabelCostCoinNum", "x" + _currencyNum, panelGridOpenResult);
		MasterDB.CurrencyImage _coinImg = MasterDB.GetCurrencyImageById(_currencyId);
		Vector3 _size = new Vector3(38, 38, 1);
		UISprite _sprite2 = Util.Find(panelGridOpenResult, "Coin/Image", true).GetComponent<UISprite>();
		_sprite2.spriteName = _coinImg.image;
		_sprite2.transform.localScale = _size;
		_sprite2 = Util.Find(panelGridOpenResult, "LevelUpContents/CoinImage", true).GetComponent<UISprite>();
		_sprite2.spriteName = _coinImg.image;
		_sprite2.transform.localScale = _size;

		main.SetLabelText("LabelRelease", MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_FINISH"), panelGridOpenResult);

		// ボタンBack
		GameObject _button = Util.Find(panelGridOpenResult, "Button_Back", true);
		main.SetButtonMessage(_button, "CloseGridOpenResult", gameObject);
		main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "BACK"), _button);
		// 取り消しコメント
		_button = Util.Find(panelGridOpenResult, "LabelCaution", true);
		_button.GetComponent<UILabel>().text = MasterMessage.GetMessage(Situation.BattleRoad, "RELEASE_CAUTION");
		_button.SetActive(info.rewardType == (int)BattleRoadRewardType.CardParam);

		// 処理を通常に戻す
		EndAction = act;

		// パネル表示
		panelGridOpenResult.SetActive(true);

		isShowPopup = true;
		BackButtonController.SetTarget(gameObject, "CloseGridOpenResult");
	}

	public void CloseGridOpenResult()
	{
		// パネル非表示
		panelGridOpenResult.SetActive(false);

		isShowPopup = false;
		BackButtonController.Remove();

		if (EndAction != null)
		{
			EndAction();
		}
	}

	/// <summary>
	/// This is the release popup used after a map unlock. The title depends on state: fighter on
	/// Top, map on List, and empty otherwise. The message names the selected character, followed by
	/// the map title when in List.
	/// </summary>
	public void ShowPanelRelease(System.Action act = null)
	{
		// タイトル
		string _title = string.Empty;
		switch (state)
		{
		case BattleRoadState.Top:
			_title = MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_RELEASE_FIGHTER");
			break;
		case BattleRoadState.List:
			_title = MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_RELEASE_MAP");
			break;
		}
		main.SetLabelText("BackgroundDeco/LabelTitle", _title, panelRelease);
		// メッセージ
		_title = MasterMessage.GetMessage(Situation.BattleRoad, "MAP_RELEASE");
		string _name = MasterDB.GetCharacterName(selectCharacterType);
		if (state == BattleRoadState.List)
		{
			MapInfo _mapInfo = null;
			if (Response.mapList.TryGetValue(selectMapId, out _mapInfo))
			{
				_name += " ";
				_name += GetMapTitle(_mapInfo.road_type, _mapInfo.map_no);
			}
		}
		_title = string.Format(_title, _name);
		main.SetLabelText("Label01", _title, panelRelease);

		// パネル表示
		GameObject _yesObj = Util.Find(panelRelease, "Button_Yes", true);
		main.SetButtonMessage(_yesObj, "ClosePanelRelease", gameObject);
		main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "OK"), _yesObj);
		// Closing the popup runs act. coMapOpen passes null, so there closing only hides the
		// popup.
		EndAction = act;
		AudioToolkitRequest.PlaySE("se_rabo_log");
		panelRelease.SetActive(true);

		isShowPopup = true;
		BackButtonController.SetTarget(gameObject, "ClosePanelRelease");
	}

	public void ClosePanelRelease()
	{
		// パネル非表示
		panelRelease.SetActive(false);

		isShowPopup = false;
		BackButtonController.Remove();

		if (EndAction != null)
		{
			EndAction();
		}
	}

	/// <summary>
	/// This lists the characters flagged is_new in myCharaBonusList and clears each flag, so a name
	/// appears only once. With no such character it hides itself and resets isShowPopup. Otherwise
	/// it lays out the names, sets the back key and plays a sound.
	/// </summary>
	public void ShowNewCharacter()
	{
		// パネル表示
		panelNewCharacter.SetActive(true);
		isShowPopup = true;
		
		// タイトル
		string _title = MasterMessage.GetMessage(Situation.BattleRoad, "TITLE_RELEASE_FIGHTER");
		main.SetLabelText("BackgroundDeco/LabelTitle", _title, panelNewCharacter);
		// メッセージ
		_title = MasterMessage.GetMessage(Situation.BattleRoad, "FIGHTER_RELEASE");
		main.SetLabelText("BackgroundDeco/Labelsub", _title, panelNewCharacter);

		GameObject _yesObj = Util.Find(panelNewCharacter, "Button_Yes", true);
		main.SetButtonMessage(_yesObj, "CloseNewCharacter", gameObject);
		main.SetLabelText("label", MasterMessage.GetMessage(Situation.Button, "OK"), _yesObj);

		//新規解放キャラ名を並べるUIグリッド
		GameObject _charaLabelParent = Util.Find(panelNewCharacter, "Panel(Name)/UIGrid", true);
		GameObject _labelBase = Util.Find(_charaLabelParent, "LabelBase", true);
		_labelBase.SetActive(false);

		bool _hit = false;
		foreach (var info in Response.myCharaBonusList.Values)
		{
			if (info.is_new)
			{
				if (_labelBase != null)
				{
					GameObject _labelObj = Instantiate(_labelBase) as GameObject;
					_labelObj.name = string.Format("Label{0:000}", info.character_type);
					_labelObj.transform.parent = _labelBase.transform.parent;
					_labelObj.transform.localPosition = _labelBase.transform.localPosition;
					_labelObj.transform.localScale = _labelBase.transform.localScale;
					_labelObj.SetActive(true);

					MasterDB.CardCharacterName _character = MasterDB.GetCharacterTypeById(info.character_type);
					_labelObj.GetComponent<UILabel>().text = _character.character_name;

					info.is_new = false;

					_hit = true;
				}
			}
		}
		// This is called after the is_new flags have been cleared.
		main.ChangeNewFighterNum();
		if (!_hit)
		{
			panelNewCharacter.SetActive(false);
			isShowPopup = false;
		}
		else
		{
			UIGrid _charaGrid = _charaLabelParent.GetComponent<UIGrid>();
			_charaGrid.repositionNow = true;

			BackButtonController.SetTarget(gameObject, "CloseNewCharacter");
			AudioToolkitRequest.PlaySE("se_rabo_log");
		}
	}

	public void CloseNewCharacter()
	{
		// パネル非表示
		panelNewCharacter.SetActive(false);

		isShowPopup = false;
		BackButtonController.Remove();
	}

	/// <summary>
	/// This points the six side-menu buttons at this object, so its OnButton handlers receive their
	/// messages instead of the main object.
	/// </summary>
	void ChangeSideMenu()
	{
		UIButtonMessage _UIButtonMessage;

		_UIButtonMessage = Util.Find(main.objectPanelMenu00Menu, "Button0_top", true).GetComponent<UIButtonMessage>();
		_UIButtonMessage.target = gameObject;

		_UIButtonMessage = Util.Find(main.objectPanelMenu00Menu, "Button1_street", true).GetComponent<UIButtonMessage>();
		_UIButtonMessage.target = gameObject;

		_UIButtonMessage = Util.Find(main.objectPanelMenu00Menu, "Button2_Fighter", true).GetComponent<UIButtonMessage>();
		_UIButtonMessage.target = gameObject;

		_UIButtonMessage = Util.Find(main.objectPanelMenu00Menu, "Button3_Team", true).GetComponent<UIButtonMessage>();
		_UIButtonMessage.target = gameObject;

		_UIButtonMessage = Util.Find(main.objectPanelMenu00Menu, "Button4_Shop", true).GetComponent<UIButtonMessage>();
		_UIButtonMessage.target = gameObject;

		_UIButtonMessage = Util.Find(main.objectPanelMenu00Menu, "Button5_other", true).GetComponent<UIButtonMessage>();
		_UIButtonMessage.target = gameObject;

	}

	/// <summary>
	/// This reverses ChangeSideMenu when the screen is destroyed, and skips the work when the main
	/// object is already gone.
	/// </summary>
	void ResetSideMenu()
	{
		if(main.mainObj==null)
		{
			return;
		}

		GameObject _mainobj = main.mainObj.gameObject;

		if (_mainobj != null)
		{
			UIButtonMessage _UIButtonMessage;

			_UIButtonMessage = Util.Find(main.objectPanelMenu00Menu, "Button0_top", true).GetComponent<UIButtonMessage>();
			_UIButtonMessage.target = _mainobj;

			_UIButtonMessage = Util.Find(main.objectPanelMenu00Menu, "Button1_street", true).GetComponent<UIButtonMessage>();
			_UIButtonMessage.target = _mainobj;

			_UIButtonMessage = Util.Find(main.objectPanelMenu00Menu, "Button2_Fighter", true).GetComponent<UIButtonMessage>();
			_UIButtonMessage.target = _mainobj;

			_UIButtonMessage = Util.Find(main.objectPanelMenu00Menu, "Button3_Team", true).GetComponent<UIButtonMessage>();
			_UIButtonMessage.target = _mainobj;

			_UIButtonMessage = Util.Find(main.objectPanelMenu00Menu, "Button4_Shop", true).GetComponent<UIButtonMessage>();
			_UIButtonMessage.target = _mainobj;

			_UIButtonMessage = Util.Find(main.objectPanelMenu00Menu, "Button5_other", true).GetComponent<UIButtonMessage>();
			_UIButtonMessage.target = _mainobj;
		}
	}

	/// <summary>
	/// The side-menu handlers share one pattern: they are ignored while a popup is open; otherwise
	/// they reset the back key targets, let the main object open the target screen, and destroy
	/// this screen.
	/// </summary>
	void OnButtonTop()
	{
		if (isShowPopup)
		{
			return;
		}

		BackButtonController.Reset();
		main.mainObj.OnButtonTop();
		Destroy(this.gameObject);
	}

	void OnButtonQuest()
	{
		if (isShowPopup)
		{
			return;
		}

		BackButtonController.Reset();
		main.mainObj.OnButtonQuest();
		Destroy(this.gameObject);
	}

	void OnButtonDeck()
	{
		if (isShowPopup)
		{
			return;
		}

		BackButtonController.Reset();
		main.mainObj.OnButtonDeck();
		Destroy(this.gameObject);
	}

	void OnButtonFriend()
	{
		if (isShowPopup)
		{
			return;
		}

		BackButtonController.Reset();
		main.mainObj.OnButtonFriend();
		Destroy(this.gameObject);
	}

	void OnButtonChallenge()
	{
		if (isShowPopup)
		{
			return;
		}

		BackButtonController.Reset();
		main.mainObj.OnButtonFriend();
		Destroy(this.gameObject);
	}

	/// <summary>
	/// This screen is already open, so the handler only returns to Top, and does nothing when
	/// already on Top or while a popup is open.
	/// </summary>
	void OnButtonBattleRoad()
	{
		if (isShowPopup)
		{
			return;
		}
		if (state == BattleRoadState.Top)
		{
			return;
		}


		BackButtonController.Reset();
        // Reset clears the back key targets, so this screen's own target is set again right away.
        BackButtonController.SetTarget(gameObject, "OnButtonBack");

		ChangeState(BattleRoadState.Top);
	}

	void OnButtonGacha()
	{
		if (isShowPopup)
		{
			return;
		}

		BackButtonController.Reset();
		main.mainObj.OnButtonGacha();
		Destroy(this.gameObject);
	}

	void OnButtonOther()
	{
		if (isShowPopup)
		{
			return;
		}

		BackButtonController.Reset();
		main.mainObj.OnButtonOther();
		Destroy(this.gameObject);
	}

	/****************************************************************
	* Static
	****************************************************************/
	public static CharacterUpgrade GetTotalUpgradeByCharacterId(int characterId)
	{
		// A card id missing from master data maps to type -1, which receives only the shared
		// bonus.
		int _characterType = -1;
		MasterDB.CardCharacter _character = MasterDB.GetCharacterById(characterId);
		if (_character != null)
		{
			_characterType = _character.character_type;
		}
		return GetTotalUpgradeByCharacterType(_characterType);
	}

	/// <summary>
	/// This adds the shared bonus stored under key 0 to the character's own entry. Only the
	/// character entry adds skill levels and arts. An unknown type gets the shared stats only, and
	/// a null list gives all zeros.
	/// </summary>
	public static CharacterUpgrade GetTotalUpgradeByCharacterType(int characterType)
	{
		//  初期値取得
		CharacterUpgrade _upgrade = new CharacterUpgrade() { character_type = characterType };
		var _bonusList = Response.myCharaBonusList;
		if (_bonusList == null)
		{
			return _upgrade;
		}

		CharacterUpgrade _info;
		int _alli = 0;
		if (_bonusList.TryGetValue(_alli, out _info))
		{
			_upgrade.HpBonus += _info.HpBonus;
			_upgrade.AtkBonus += _info.AtkBonus;
			_upgrade.DefBonus += _info.DefBonus;
			_upgrade.CriBonus += _info.CriBonus;
		}
		
		int _i = characterType;
		if (_bonusList.TryGetValue(_i, out _info))
		{
			_upgrade.HpBonus += _info.HpBonus;
			_upgrade.AtkBonus += _info.AtkBonus;
			_upgrade.DefBonus += _info.DefBonus;
			_upgrade.CriBonus += _info.CriBonus;
			_upgrade.CsLevel1 += _info.CsLevel1;
			_upgrade.CsLevel2 += _info.CsLevel2;
			_upgrade.CsLevel3 += _info.CsLevel3;
			_upgrade.ArtsAdd += _info.ArtsAdd;
		}
		return _upgrade;
	}

	/// <summary>
	/// This returns only the shared key-0 stat bonus, the part that applies to every character.
	/// </summary>
	public static CharacterUpgrade GetAllCharacterUpgrade()
	{
		// 初期値取得
		CharacterUpgrade _upgrade = new CharacterUpgrade();
		var _bonusList = Response.myCharaBonusList;
		if (_bonusList == null)
		{
			return _upgrade;
		}

		CharacterUpgrade _info;
		int _alli = 0;
		if (_bonusList.TryGetValue(_alli, out _info))
		{
			_upgrade.HpBonus += _info.HpBonus;
			_upgrade.AtkBonus += _info.AtkBonus;
			_upgrade.DefBonus += _info.DefBonus;
			_upgrade.CriBonus += _info.CriBonus;
		}
		
		return _upgrade;
	}

	/// <summary>
	/// This builds the display text for a reward. A card reads [rarity]name, plus xN only when N is
	/// above 1; a currency always adds xN. A CardParam reward uses a message per parameter with the
	/// character's name. Unknown reward types return an empty string.
	/// </summary>
	public static string GetRewardText(int rewardType, long rewardId, int rewardNum)
	{
		string _str = string.Empty;
		switch (rewardType)
		{
		case (int)BattleRoadRewardType.Card:
			// 報酬種類確認
			MasterDB.RewardCard _reward = MasterDB.GetRewardCardById(rewardId);
			MasterDBCardInfo.Row _cardInfo = MasterDBCardInfo.ByCardID(_reward.card_id);
			MasterDBCardRarity.Row _cardRarity = MasterDBCardRarity.ByCardRarity(_cardInfo.rarity_id, _cardInfo.card_mode);
			//rarity_nameをそのまま使う
			_str += "[" + _cardRarity.rarity_name + "]";
			_str += _cardInfo.card_name;
			// カード枚数
			if (rewardNum > 1)
			{
				_str += "x" + rewardNum;
			}
			break;
		case (int)BattleRoadRewardType.Currency:
			// 報酬種類確認
			MasterDB.Currency _currency = MasterDB.GetCurrencyById((int)rewardId);
			_str += _currency.currency_name;
			// 個数
			_str += "x" + rewardNum;
			break;
		case (int)BattleRoadRewardType.CardParam:
			// カードタイプ
			int _charDbType = (int)(rewardId / 100L);
			MasterDB.CardCharacterName _character = MasterDB.GetCharacterTypeById(_charDbType);
			string _charName = _character.character_name;
			// パラメータ種類確認
			int _paramType = (int)(rewardId % 100L);			
			switch (_paramType)
			{
			case (int)CardParamType.HP:
				_str = MasterMessage.GetMessage(Situation.BattleRoad, "REWARD_CARD_HP");
				_str = string.Format(_str, _charName, rewardNum.ToString());
				break;
			case (int)CardParamType.ATK:
				_str = MasterMessage.GetMessage(Situation.BattleRoad, "REWARD_CARD_ATK");
				_str = string.Format(_str, _charName, rewardNum.ToString());
				break;
			case (int)CardParamType.DEF:
				_str = MasterMessage.GetMessage(Situation.BattleRoad, "REWARD_CARD_DEF");
				_str = string.Format(_str, _charName, rewardNum.ToString());
				break;
			case (int)CardParamType.CRI:
				_str = MasterMessage.GetMessage(Situation.BattleRoad, "REWARD_CARD_CRI");
				// The CRI amount is shown in tenths, so 50 displays as 5.
				_str = string.Format(_str, _charName, (rewardNum / 10).ToString());
				break;
			case (int)CardParamType.CS_1: // fall through
			case (int)CardParamType.CS_2: // fall through
			case (int)CardParamType.CS_3: // fall through
				ComboSkillInfo _skillInfo = GetCompSkillInfo(rewardType, rewardId, rewardNum);
				_str = _skillInfo.detail;
				break;
			case (int)CardParamType.ARTS:
				// The arts message is used as is, with no arguments.
				_str = MasterMessage.GetMessage(Situation.BattleRoad, "REWARD_CARD_ARTS");
				break;
			}
			break;
		}
		return _str;
	}

	/// <summary>
	/// This returns true only for CardParam rewards whose low two digits are 5, 6 or 7, that is,
	/// CS_1 to CS_3.
	/// </summary>
	public static bool IsSkill(int rewardType, long rewardId)
	{
		return (rewardType == (int)BattleRoadRewardType.CardParam
				&& ((rewardId % 100L) == (int)CardParamType.CS_1
					|| (rewardId % 100L) == (int)CardParamType.CS_2
					|| (rewardId % 100L) == (int)CardParamType.CS_3));
	}

	/// <summary>
	/// This returns the skill info at the level the reward would bring: the current level (0 if not
	/// yet acquired) plus rewardNum, so level 2 plus 1 gives level 3. It returns null for rewards
	/// that are not skills, or when the character has no skill in that slot.
	/// </summary>
	public static ComboSkillInfo GetCompSkillInfo(int rewardType, long rewardId, int rewardNum)
	{
		if (!IsSkill(rewardType, rewardId))
		{
			return null;
		}

		int _charDbType = (int)(rewardId / 100L);
		CharacterInfo _charInfo = new CharacterInfo(_charDbType);
		MasterDB.CardCharacterName _character = MasterDB.GetCharacterTypeById(_charDbType);
		ComboSkillInfo _skillInfo = null;
		// パラメータ種類確認
		int _paramType = (int)(rewardId % 100L);
		switch (_paramType)
		{
		case (int)CardParamType.CS_1:
			if (_character.cs_id_1 > 0)
			{
				_skillInfo = new ComboSkillInfo(_character.cs_id_1, ((_charInfo.ComboSkill_1 == null) ? 0 : _charInfo.ComboSkill_1.skillLevel) + rewardNum);
			}
			break;
		case (int)CardParamType.CS_2:
			if (_character.cs_id_2 > 0)
			{
				_skillInfo = new ComboSkillInfo(_character.cs_id_2, ((_charInfo.ComboSkill_2 == null) ? 0 : _charInfo.ComboSkill_2.skillLevel) + rewardNum);
			}
			break;
		case (int)CardParamType.CS_3:
			if (_character.cs_id_3 > 0)
			{
				_skillInfo = new ComboSkillInfo(_character.cs_id_3, ((_charInfo.ComboSkill_3 == null) ? 0 : _charInfo.ComboSkill_3.skillLevel) + rewardNum);
			}
			break;
		}

		return _skillInfo;
	}

	//set color, map number
	public static string GetMapTitle(int roadType, int mapNo)
	{
		// The road name is coloured with NGUI [RRGGBB]...[-] markup. An unknown road type leaves
		// this part empty.
		string _mapTitlePart = string.Empty;
		
		switch (roadType)
		{
			case (int)RoadType.Base:
			_mapTitlePart += "[FF7700]" + MasterMessage.GetMessage(Situation.CardInfo, "BASE") + "[-]";
			break;
		case (int)RoadType.Atk:
			_mapTitlePart += "[FF0000]" + MasterMessage.GetMessage(Situation.CardInfo, "ATK") + "[-]";
			break;
		case (int)RoadType.Def:
			_mapTitlePart += "[00CCFF]" + MasterMessage.GetMessage(Situation.CardInfo, "DEF") + "[-]";
			break;
		case (int)RoadType.Hp:
			_mapTitlePart += "[00FF00]" + MasterMessage.GetMessage(Situation.CardInfo, "HP") + "[-]";
			break;
		}

		// MAP_TITLE takes the coloured road name as {0} and the map number as {1}.
		string _mapTitle = MasterMessage.GetMessage(Situation.BattleRoad, "MAP_TITLE");
		_mapTitle = string.Format(_mapTitle, _mapTitlePart, mapNo);
		
		return _mapTitle;
	}

}
