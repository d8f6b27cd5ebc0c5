/*
 * Runs the card-sale screen: it shows the player's cards, lets them pick up to SELECT_NUM_MAX
 * cards, prices the selection and sends the sale to the server. InitMenu moves the prefab's Anchor
 * subtree under the menu root, hides the deck footer and routes the side-menu buttons to this
 * object. It then enters the LIST state. State changes go through ChangeState, which rebuilds the
 * panel via MenuReset. The OK button leads to a confirm dialog, an extra one for rare cards, and
 * then coRequestDispose. When the object is destroyed, OnDestroy tears down the card list and
 * detached UI and hands the side-menu buttons back to MainObject.
 */
using System.Collections;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api.User;
using SfsCharacterStrongCampaign;
using UnityEngine;

/// <summary>
/// カード売却画面
/// </summary>
public class Dispose : MonoBehaviour
{
	#region フィールド

	/// <summary>
	/// The "Anchor" subtree taken from CardSaleRoot. It is reparented under Anchor(Menu), so it is
	/// not a child of this object and OnDestroy must destroy it explicitly.
	/// </summary>
	GameObject parent;

	/// <summary>
	/// The panel that holds the card list, the counters and the OK/Clear buttons; most label paths
	/// below are relative to it.
	/// </summary>
	GameObject panelMaterialCardSelect;

	/// <summary>
	/// User card IDs currently chosen for sale. OnSelectDisposeCard replaces the list on every
	/// selection change, and it is cleared when SOLD is entered and after a successful sale.
	/// </summary>
	List<int> disposeCardIds;
	/// <summary>
	/// Sum of the sale prices of disposeCardIds. It is shown in the total label and passed into the
	/// confirm message.
	/// </summary>
	int addCurrecyNum;

	/// <summary>
	/// Current screen mode; MenuReset switches on it to decide which layout to build.
	/// </summary>
	public DISPOSE_STATE state;
	
	/// <summary>
	///  売却で選択できるカードの最大数
	/// </summary>
	public static readonly int SELECT_NUM_MAX = 10;
	public static readonly int SKILL_BONUS_MAX = 5;
	
	/// <summary>
	/// The CardList component on the panel's "CardList" object. It is fetched, or added, each time
	/// MenuList or MenuSold runs.
	/// </summary>
	private CardList cardListObject;

	#endregion


	#region Unity関数

	/// <summary>
	/// 廃棄されたとき、値を戻す
	/// </summary>
	void OnDestroy()
	{
		// The list is only assigned once a menu has been built, so it can still be null if the
		// object dies earlier.
		if (this.cardListObject != null )
		{
			this.cardListObject.DestroyObject();
		}

		// The anchor was moved out of this object's hierarchy, so it would survive this object's
		// destruction without this call.
		Destroy( parent );
		// Puts the side-menu button targets back on MainObject, undoing ChangeSideMenu.
		ResetSideMenu();

	}

	#endregion


	#region メソッド

	/// <summary>
	/// 初期化
	/// </summary>
	void InitMenu()
	{
		// The Anchor is found and reparented before Destroy(sldObj), so it is no longer under the
		// root that gets destroyed.
		GameObject sldObj = GameObject.Find( "CardSaleRoot" );

		GameObject goRootTop = main.Find ("Anchor(Menu)", "UI Root (2D)");
		this.parent = Util.Find(sldObj, "Anchor", true);
		this.panelMaterialCardSelect = Util.Find( this.parent, "Panel(MaterialCardSelect)", true);
		
		this.parent.transform.parent = goRootTop.transform;
		Destroy(sldObj);
		

		// ButtonLinkInit binds OK to OnButtonDisposeStart with the SOLD label; MenuList later
		// relabels it and hides Clear for the LIST state.
		ButtonLinkInit();

		// サイドメニューの切り替え
		ChangeSideMenu();

		// The back button inside the panel sends OnButtonBack to this component.
		GameObject gameObject = Util.Find( this.panelMaterialCardSelect, "Button_Back", true);
		main.SetButtonMessage( gameObject, "OnButtonBack", base.gameObject);

		// フッタメニューの切り: 詳細
		main.objectPanelMenu20Deck.SetActive( false);

		// タイトル横バックボタンを変更: 
		// メインメニューのサイドバーを表示
		main.objectPanelBack20Deck.SetActive( false);

		
		// An existing selection list is kept; a new empty one is created only when none exists
		// yet.
		if ( this.disposeCardIds == null )
		{
			this.disposeCardIds = new List<int>();
		}
		
		
		// テキスト
		main.SetLabelText( "Title/aLabel_menuTitle", MasterMessage.GetMessage( MasterMessage.Situation.CardSold, "TITLE1"), this.panelMaterialCardSelect);
		main.SetLabelText( "Title/aLabel_menuTitle2", MasterMessage.GetMessage( MasterMessage.Situation.CardSold, "TITLE2"), this.panelMaterialCardSelect);
		
		main.SetLabelText( "box/UseZenny/LabelTotal", MasterMessage.GetMessage( MasterMessage.Situation.CardSold, "TOTAL"), this.panelMaterialCardSelect);
		
		
		main.SetLabelText( "box/SelectCount/LabelNum1", MasterMessage.GetMessage( MasterMessage.Situation.CardSold, "SELECT_NUM"), this.panelMaterialCardSelect);
		
		main.SetLabelText( "box/HasCard/LabelNum2", MasterMessage.GetMessage( MasterMessage.Situation.CardSold, "HAVE_NUM"), this.panelMaterialCardSelect);

		// This must come after the text setup above, because MenuList overwrites both title labels
		// with the list-state texts and rebinds the buttons.
		ChangeState(DISPOSE_STATE.LIST);
		// The device back button is routed to OnButtonBack while this screen is open.
		BackButtonController.SetTarget( base.gameObject, "OnButtonBack");
	}
	
	/// <summary>
	/// メニューのボタン初期化
	/// </summary>
	void ButtonLinkInit()
	{
		// OKボタン
		GameObject gameObjectButton = Util.Find( this.panelMaterialCardSelect, "ButtonOK", true);
		main.SetButtonMessage( gameObjectButton, "OnButtonDisposeStart", base.gameObject);
		
		main.SetLabelText( "Label", MasterMessage.GetMessage( MasterMessage.Situation.Button, "SOLD"), gameObjectButton);
		
		// リセットボタン
		gameObjectButton = Util.Find( this.panelMaterialCardSelect, "ButtonClear", true);
		main.SetButtonMessage( gameObjectButton, "OnSelectDisposeCardClear", base.gameObject);
		main.SetLabelText( "Label", MasterMessage.GetMessage( MasterMessage.Situation.Button, "CLEAR"), gameObjectButton);
	}


	#region サイドメニュー処理

	/// <summary>
	/// サイドメニューの切り替え
	/// </summary>
	void ChangeSideMenu()
	{
			// Retargets each of the six side-menu buttons to this object, so their messages reach
			// this component instead of the main object while the sale screen is open.
			UIButtonMessage buttonMessage;
			buttonMessage = Util.Find( main.objectPanelMenu00Menu, "Button0_top", true).GetComponent<UIButtonMessage>();
			buttonMessage.target = base.gameObject;
			
			buttonMessage = Util.Find( main.objectPanelMenu00Menu, "Button1_street", true).GetComponent<UIButtonMessage>();
			buttonMessage.target = base.gameObject;
			
			buttonMessage = Util.Find( main.objectPanelMenu00Menu, "Button2_Fighter", true).GetComponent<UIButtonMessage>();
			buttonMessage.target = base.gameObject;
			
			buttonMessage = Util.Find( main.objectPanelMenu00Menu, "Button3_Team", true).GetComponent<UIButtonMessage>();
			buttonMessage.target = base.gameObject;
			
			buttonMessage = Util.Find( main.objectPanelMenu00Menu, "Button4_Shop", true).GetComponent<UIButtonMessage>();
			buttonMessage.target = base.gameObject;
			
			buttonMessage = Util.Find( main.objectPanelMenu00Menu, "Button5_other", true).GetComponent<UIButtonMessage>();
			buttonMessage.target = base.gameObject;
	}

	void ResetSideMenu()
	{
		// If MainObject cannot be found, the loop is skipped and the buttons keep pointing at this
		// object.
		GameObject MainObject = Util.Find( GameObject.Find("MainRoot"), "MainObject" ,false );
		
		if( MainObject != null)
		{
			UIButtonMessage buttonMessage;
		
			buttonMessage = Util.Find( main.objectPanelMenu00Menu, "Button0_top", true).GetComponent<UIButtonMessage>();
			buttonMessage.target = MainObject;
			
			buttonMessage = Util.Find( main.objectPanelMenu00Menu, "Button1_street", true).GetComponent<UIButtonMessage>();
			buttonMessage.target = MainObject;
			
			buttonMessage = Util.Find( main.objectPanelMenu00Menu, "Button2_Fighter", true).GetComponent<UIButtonMessage>();
			buttonMessage.target = MainObject;
			
			buttonMessage = Util.Find( main.objectPanelMenu00Menu, "Button3_Team", true).GetComponent<UIButtonMessage>();
			buttonMessage.target = MainObject;
			
			buttonMessage = Util.Find( main.objectPanelMenu00Menu, "Button4_Shop", true).GetComponent<UIButtonMessage>();
			buttonMessage.target = MainObject;
			
			buttonMessage = Util.Find( main.objectPanelMenu00Menu, "Button5_other", true).GetComponent<UIButtonMessage>();
			buttonMessage.target = MainObject;
		}
	}


	/// <summary>
	/// ダイアログ1
	/// </summary>
	/// <param name="text">表示内容</param>
	/// <param name="button">左右</param>
	IEnumerator coShowDialog1( string text, string button)
	{
		// Shows a one-button dialog and polls each frame until a button is chosen, then destroys
		// the dialog.
		var dialog = DialogPanel1.ShowDialogBox (Util.FindActive("DialogCamera", true));
		
		dialog.messageText = text;
		dialog.SetButtonText( button);
		
		// ボタン押下まで待つ
		while (dialog.selectedButton == DialogPanel1.Button.NONE)
		{
			yield return 0;
		}
		
		// ダイアログを自動で閉じるには Destroy を使うとよい
		GameObject.Destroy(dialog.gameObject);
	}

	/// <summary>
	/// ダイアログ2
	/// </summary>
	/// <param name="text">表示内容</param>
	/// <param name="buttonLeft">左ボタン</param>
	/// <param name="buttonRight">右ボタン</param>
	/// <param name="actLeft">左処理</param>
	/// <param name="actRight">右処理</param>
	IEnumerator coShowDialog2( string text, string buttonLeft, string buttonRight, System.Action actLeft = null, System.Action actRight = null)
	{
		var dialog = DialogPanel2.ShowDialogBox (Util.FindActive("DialogCamera", true));
		
		dialog.messageText = text;
		dialog.SetButtonText( buttonLeft, buttonRight);
		// The handler calls actLeft or actRight without a null check, so callers must supply both
		// actions; every caller in this file does.
		dialog.onSelect += (DialogPanel2.Button button) => 
		{
			if( button == DialogPanel2.Button.Left)
			{
				actLeft();
			}
			else if( button == DialogPanel2.Button.Right)
			{
				actRight();
			}
		};
		
		// ボタン押下まで待つ
		while (dialog.selectedButton == DialogPanel2.Button.NONE)
		{
			yield return 0;
		}
		
		// ダイアログを自動で閉じるには Destroy を使うとよい
		GameObject.Destroy(dialog.gameObject);
	}
	
	/// <summary>
	/// Webに廃棄リクエスト
	/// </summary>
	IEnumerator coRequestDispose()
	{
		// リクエスト前にレスポンスやメンバの初期化を行っておく
		WebUtil.SetWaitPanel(true);

		// Sends the selected IDs as one sale request, then yields each frame until the web layer
		// stops waiting.
		WebFunc.UserCardSellA( disposeCardIds.ToArray() );

		while( WebUtil.WaitCheck(true) )
		{
			yield return 0;
		}
		
		// リクエスト時エラー
		int comState = WebUtil.ResponseData( WebUtil.GetComData );
		DebugTool.Log ( comState );
		
		// エラーならマイページ画面にリダイレクトさせる
		if( comState != 0)
		{
			WebUtil.SetWaitPanel( false);
			main.SetErrorDialog( comState);
			while( main.ErrorDialogState == true)
			{
				yield return 0;
			}
			yield break;
		}


		// ユーザ情報の更新
		Request.GetUserData( new Sollavo.Lib.Web.Api.User.Data.Type[] { Sollavo.Lib.Web.Api.User.Data.Type.CardList , Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList } );
		while( WebUtil.WaitCheck(true) )
		{
			yield return 0;
		}
		
		int code = WebUtil.ResponseData( Sollavo.Lib.Web.Api.User.Response.GetUserData );
		
		// ユーザデータが正常に取れなければエラー
		if( code != 0)
		{
			WebUtil.SetWaitPanel(false);
			// A failed refresh after a successful sale does not return to this screen; it shows
			// the forced move-to-title dialog instead.
			main.SetForseMoveToTitleDialog();
			while( main.ErrorDialogState == true)
			{
				yield return 0;
			}
			yield break;
		}

		main.StatusUpdate( true);

		// Both this list and CardList's own selection are cleared so the two stay in step before
		// the panel is rebuilt.
		disposeCardIds.Clear();
		this.cardListObject.selectCardIds.Clear();
		addCurrecyNum = 0;


		WebUtil.SetWaitPanel(false);

		// Rebuilds the panel for the current state. In SOLD this re-runs CardList.Init and resets
		// the totals to 0.
		MenuReset();
		
		string comp_text = MasterDB.GetMessageCardSoldByCode( "FINISHED");
		string button = MasterDB.GetMessageButtonByCode( "ACCEPT");
		StartCoroutine(coShowDialog1( comp_text, button));
	}
	
	#endregion サイドメニュー処理


	/// <summary>
	/// 廃棄状態の切り替え
	/// </summary>
	/// <param name="nextState">遷移後の状態</param>
	public void ChangeState( DISPOSE_STATE nextState)
	{
		// The state is stored first because MenuReset reads it.
		state = nextState;
		MenuReset();
	}
	
	
	/// <summary>
	/// メニューのリセット
	/// </summary>
	void MenuReset()
	{
		// States other than LIST and SOLD leave the panel untouched.
		switch( state)
		{
			// 廃棄カード選択
			case DISPOSE_STATE.LIST:
				MenuList();
				break;
			
			// 素材選択
			case DISPOSE_STATE.SOLD:
				MenuSold();
				break;
			
			default:
				break;
		}
	}
	
	/// <summary>
	/// Builds the browse-only layout. CardList gets LIST mode with no callback and a limit of 0,
	/// the total and count boxes and the Clear button are hidden, and OK leads to
	/// OnButtonDisposeStart.
	/// </summary>
	void MenuList()
	{
		panelMaterialCardSelect.SetActive( true);

		//カードリストの背景操作
		GameObject cardList = Util.Find( this.panelMaterialCardSelect, "CardList", true);
		// The existing component is reused; one is added only when the object has none.
		this.cardListObject = cardList.GetComponent<CardList>();
		if( this.cardListObject == null )
		{
			this.cardListObject = cardList.AddComponent<CardList>();
		}
		this.cardListObject.Init( CardList.SELECT_CASE.LIST, null, null, 0);
		

		//特殊表記
		main.SetLabelText( "Title/aLabel_menuTitle", MasterMessage.GetMessage( MasterMessage.Situation.CardSold, "TITLE_LIST1"), this.panelMaterialCardSelect);
		main.SetLabelText( "Title/aLabel_menuTitle2", MasterMessage.GetMessage( MasterMessage.Situation.CardSold, "TITLE_LIST2"), this.panelMaterialCardSelect);
		
		
		//保有ゼニー
		GameObject parameter = Util.Find( this.parent, "PanelParameter", true);
		// The zenny and card-count labels are read from the cached UserData, so they change only
		// after coRequestDispose refreshes it.
		main.SetLabelText( "PanelMoney/Label", UserData.userData.info.zenny.ToString(), parameter);

		
		// 保有数
		main.SetLabelText( "box/HasCard/01_LabelNum2", UserData.userData.card_list.Count.ToString(), this.panelMaterialCardSelect);

		


		// 所持数上限
		main.SetLabelText( "box/HasCard/01_LabelNum2_all", UserData.userData.info.card_max_limit.ToString(), this.panelMaterialCardSelect);
		
		// 使用
		Util.Find( this.panelMaterialCardSelect, $"{ "box/UseZenny"}", true).SetActive( false);
		Util.Find( this.panelMaterialCardSelect, $"{ "box/SelectCount"}", true).SetActive( false);
		
		//「売却を実行」（売却へ）
		GameObject gameObject = Util.Find( this.panelMaterialCardSelect, "ButtonOK", true);
		main.SetButtonMessage( gameObject, "OnButtonDisposeStart", base.gameObject);
		
		main.SetLabelText( "Label", MasterMessage.GetMessage( MasterMessage.Situation.Button, "SOLD_START"), gameObject);

		//クリア(非表示)
		gameObject = Util.Find( this.panelMaterialCardSelect, "ButtonClear", true);
		gameObject.SetActive( false);
	}
	
	/// <summary>
	/// Builds the selection layout. CardList runs in DISPOSE mode with OnSelectDisposeCard as the
	/// callback and at most SELECT_NUM_MAX picks, and both counter boxes are shown.
	/// </summary>
	void MenuSold()
	{
		panelMaterialCardSelect.SetActive( true);

		//カードリストの背景操作
		GameObject cardList = Util.Find( this.panelMaterialCardSelect, "CardList", true);
		this.cardListObject = cardList.GetComponent<CardList>();
		if( this.cardListObject == null )
		{
			this.cardListObject = cardList.AddComponent<CardList>();
		}
		this.cardListObject.Init( CardList.SELECT_CASE.DISPOSE, null, OnSelectDisposeCard, SELECT_NUM_MAX);

		// The selection and total start empty each time SOLD is entered, so the labels below begin
		// at 0 of 10.
		this.disposeCardIds.Clear();
		this.addCurrecyNum = 0;
		

		//特殊表記
		main.SetLabelText( "Title/aLabel_menuTitle", MasterMessage.GetMessage( MasterMessage.Situation.CardSold, "TITLE_SOLD1"), this.panelMaterialCardSelect);
		main.SetLabelText( "Title/aLabel_menuTitle2", MasterMessage.GetMessage( MasterMessage.Situation.CardSold, "TITLE_SOLD2"), this.panelMaterialCardSelect);
		

		
		//保有ゼニー
		GameObject parameter = Util.Find( this.parent, "PanelParameter", true);
		main.SetLabelText( "PanelMoney/Label", UserData.userData.info.zenny.ToString(), parameter);
		
		
		// 必要
		main.SetLabelText( "box/UseZenny/01_LabelTotal", this.addCurrecyNum.ToString(), this.panelMaterialCardSelect);
		main.SetLabelText( "box/SelectCount/01_LabelNum1", this.disposeCardIds.Count.ToString(), this.panelMaterialCardSelect);
		main.SetLabelText( "box/SelectCount/01_LabelNum1_all", SELECT_NUM_MAX.ToString(), this.panelMaterialCardSelect);
		
		// 保有数
		main.SetLabelText( "box/HasCard/01_LabelNum2", (UserData.userData.card_list.Count).ToString(), this.panelMaterialCardSelect);

		// 所持数上限
		main.SetLabelText( "box/HasCard/01_LabelNum2_all", UserData.userData.info.card_max_limit.ToString(), this.panelMaterialCardSelect);
		
		// 使用
		Util.Find( this.panelMaterialCardSelect, $"{ "box/UseZenny"}", true).SetActive( true);
		Util.Find( this.panelMaterialCardSelect, $"{ "box/SelectCount"}", true).SetActive( true);
		
		GameObject gameObject = Util.Find( this.panelMaterialCardSelect, "ButtonOK", true);
		// In this state OK performs the sale, and the Clear button is reused as a cancel that
		// returns to LIST.
		main.SetButtonMessage( gameObject, "OnButtonDispose", base.gameObject);
		
		// SOLD
		main.SetLabelText( "Label", MasterMessage.GetMessage( MasterMessage.Situation.Button, "SOLD"), gameObject);

		gameObject = Util.Find( this.panelMaterialCardSelect, "ButtonClear", true);
		gameObject.SetActive(true);
		main.SetButtonMessage( gameObject, "OnButtonDisposeCancel", base.gameObject);
		main.SetLabelText( "Label", MasterMessage.GetMessage( MasterMessage.Situation.Button, "CANCEL"), gameObject);
	}
	
	/// <summary>
	/// Restores the back-button target to the main object's OnButtonDeckBack and re-shows the deck
	/// footer and back panel that InitMenu hid. It then destroys this object, which runs OnDestroy.
	/// </summary>
	void BackToCardTop()
	{
		BackButtonController.Reset();
		BackButtonController.SetTarget( main.mainObj.gameObject, "OnButtonDeckBack");
		
		// フッタメニューの切り: 詳細
		main.objectPanelMenu20Deck.SetActive( true);
		
		// タイトル横バックボタンを変更: 
		// メインメニューのサイドバーを表示
		main.objectPanelBack20Deck.SetActive( true);
		
		Destroy( this.gameObject);
	}

	/// <summary>
	/// 戻る
	/// </summary>
	void OnButtonBack()
	{
		// 通信中はボタンを押せないようにする
		if( WebUtil.WaitCheck(true) ) return;
		
		// Reached only when no request is pending, so a sale in progress cannot be left halfway.
		OnButtonDeck();
	}

	/// <summary>
	/// 廃棄カード選択
	/// </summary>
	/// <param name="cardIdList">IDリスト</param>
	public void OnSelectDisposeCard( List<int> cardIdList ){
		// Rebuilds the selection from the full list CardList passes in, rather than applying a
		// delta, and recomputes the total from scratch.
		this.disposeCardIds = new List<int>();
		this.addCurrecyNum = 0;
		foreach( var id in cardIdList ){
			this.disposeCardIds.Add( id );
			var info = MasterUtil.makeCardInfoFromUserCardID(id);
			// 売却額計算
			//カードのワンランク事に変化する売却金額の変更
			int num = info.isCopy? 1 : MasterDBCardRarity.GetSellCurrencyNum( info.rarity, info.cardMode, info.level );
			// Copies add 1; other cards add the rarity table price for their rarity, mode and
			// level. For example, one copy plus two cards priced 100 each gives 1 + 100 + 100 =
			// 201.
			this.addCurrecyNum += num;
		}
		
		// Only the total and count labels are updated here; the rest of the panel is unchanged.
		main.SetLabelText( "box/UseZenny/01_LabelTotal", this.addCurrecyNum.ToString(), this.panelMaterialCardSelect);
		main.SetLabelText( "box/SelectCount/01_LabelNum1", this.disposeCardIds.Count.ToString(), this.panelMaterialCardSelect);
	}

	
	/// <summary>
	/// 廃棄開始ボタン
	/// </summary>
	public void OnButtonDisposeStart(){
		// Switches to SOLD, which rebuilds the panel with the selectable list.
		ChangeState( DISPOSE_STATE.SOLD);
	}
	/// <summary>
	/// 廃棄開始キャンセルボタン
	/// </summary>
	public void OnButtonDisposeCancel(){
		// Returns to LIST; the current selection is cleared the next time SOLD is entered.
		ChangeState( DISPOSE_STATE.LIST);
	}



	/// <summary>
	/// 廃棄ボタン
	/// </summary>
	void OnButtonDispose()
	{
		// With nothing selected, only a NO_CARD notice is shown and no request is made.
		if( this.disposeCardIds == null || this.disposeCardIds.Count == 0)
		{
			string comp_text = MasterDB.GetMessageCardSoldByCode( "NO_CARD");
			string button = MasterDB.GetMessageButtonByCode( "ACCEPT");
			StartCoroutine(coShowDialog1( comp_text, button));
			return;
		}

		ShowConfirmDialog();
	}

	/// <summary>
	/// 確認ダイアログ
	/// </summary>
	void ShowConfirmDialog()
	{
		// The CONFIRM message is formatted with the selection total as its first argument.
		string comp_text = string.Format( MasterDB.GetMessageCardSoldByCode( "CONFIRM"), this.addCurrecyNum);
		string buttonLeft = MasterDB.GetMessageButtonByCode( "NO");
		string buttonRight = MasterDB.GetMessageButtonByCode( "YES");
		
		// The left button is NO and does nothing; the right button is YES and continues to
		// OnButtonConfirmOK.
		StartCoroutine( coShowDialog2( comp_text, buttonLeft, buttonRight, OnButtonConfirmCancel, OnButtonConfirmOK));
	}

	/// <summary>
	/// 確認ダイアログOKボタン
	/// </summary>
	void OnButtonConfirmOK()
	{
		// レアリティが一つでも高いカードが含まれたら追加ダイアログ表示
		bool found = false;
		// Stops at the first selected card whose rarity, as an int, is 3 or more.
		foreach( var disposeCardId in disposeCardIds)
		{
			var card = MasterUtil.makeCardInfoFromUserCardID( disposeCardId);
			if ((int)card.rarity >= 3)
			{
				found = true;
				break;
			}
		}
		
		if( found)
		{
			string comp_text = MasterDB.GetMessageCardSoldByCode( "RARE");
			string buttonLeft = MasterDB.GetMessageButtonByCode( "NO");
			string buttonRight = MasterDB.GetMessageButtonByCode( "YES");
			
			// A rare card needs a second YES, via OnButtonRareConfirmOK, before the request
			// starts.
			StartCoroutine( coShowDialog2( comp_text, buttonLeft, buttonRight, OnButtonConfirmCancel, OnButtonRareConfirmOK));
			
			return;
		}
		
		// With no rare card, the request starts directly after the first confirmation.
		StartCoroutine(coRequestDispose());
	}
	
	/// <summary>
	/// （確認ダイアログ後の）レア確認ダイアログOKボタン
	/// </summary>
	void OnButtonRareConfirmOK()
	{
		StartCoroutine(coRequestDispose());
	}

	/// <summary>
	/// 確認ダイアログキャンセルボタン
	/// </summary>
	void OnButtonConfirmCancel()
	{

	}


	/// <summary>
	/// マイページに遷移
	/// </summary>
	void OnButtonTop()
	{
		// Each navigation handler resets the back button, hands off to the main object's matching
		// handler and destroys this screen.
		BackButtonController.Reset();
		main.mainObj.OnButtonTop();
		Destroy( this.gameObject);
	}
	
	/// <summary>
	/// クエストに遷移
	/// </summary>
	void OnButtonQuest()
	{
		BackButtonController.Reset();
		main.mainObj.OnButtonQuest();
		Destroy( this.gameObject);
	}

	/// <summary>
	/// デッキに遷移
	/// </summary>
	void OnButtonDeck()
	{
		// BackToCardTop resets the back button again and then sets the deck-back target.
		BackButtonController.Reset();
		BackToCardTop();
	}
	
	/// <summary>
	/// フレンドに遷移
	/// </summary>
	void OnButtonFriend()
	{
		BackButtonController.Reset();
		main.mainObj.OnButtonFriend();
		Destroy( this.gameObject);
	}
	
	/// <summary>
	/// 能力者狩りに遷移
	/// </summary>
	void OnButtonChallenge()
	{
		BackButtonController.Reset();
		main.mainObj.OnButtonChallenge();
		Destroy( this.gameObject);
	}
	
	/// <summary>
	/// バトルロードに遷移
	/// </summary>
	void OnButtonBattleRoad()
	{
		BackButtonController.Reset();
		main.mainObj.OnButtonBattleRoad();
		Destroy( this.gameObject);
	}
	
	/// <summary>
	/// ガチャに遷移
	/// </summary>
	void OnButtonGacha()
	{
		BackButtonController.Reset();
		main.mainObj.OnButtonGacha();
		Destroy( this.gameObject);
	}
	
	/// <summary>
	/// その他に遷移
	/// </summary>
	void OnButtonOther()
	{
		BackButtonController.Reset();
		main.mainObj.OnButtonOther();
		Destroy( this.gameObject);
	}
	
	
	#endregion

	#region 廃棄　パターン
	// 一覧
	// 素材選択
	
	public enum DISPOSE_STATE
	{
		//カードリスト表示
		LIST,
		//売却確認
		SOLD,
	}

	#endregion
}
