/*
 * Runs the versus mode from its top screen through target selection, battles and settlement, by
 * loading the Versus, CharacterEvent, Background and Battle scenes additively and calling the
 * Versus web APIs. The flow runs from InitTop to OnButtonVsStart and OnButtonDeckSelectOk, then
 * VsStartPre, LoadVsScene and SetVsSelect; a chosen target goes through OnButtonDuel,
 * LoadVsBattleScene, EndBattleScene and Resolve, which either returns to the list, plays the
 * completion path or goes back to the top. Retiring or completing runs End, then ShowRankUp,
 * ShowHighScore and finally BackTopScreen. Progress is held in _VsStatus and in the static WebUtil
 * responses (_vsList, _vsDuel, _vsResolve, _vsEnd), which later steps read back. Restore re-enters
 * the flow midway from a server status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Sollavo.Lib.Battle;
using MelbeRex;
using Sollavo.Lib.Web.Api.Ranking;

namespace EvleRex
{
	/// <summary>
	/// Buttons and the hardware back key reach this component by method name through
	/// UIButtonMessage and BackButtonController, so renaming any handler here breaks that wiring
	/// without a compile error.
	/// </summary>
	public class Vs : MonoBehaviour
	{
		
		//----------------------------------------
		//UI情報
		const string ONE_BTN        = "1btn";
		/// <summary>
		/// OnButtonVsStart compares the pressed button's GameObject name with these three values;
		/// any other name makes it return without choosing a stage.
		/// </summary>
		const string TWO_BTN_RIGHT  = "2btn01";
		const string TWO_BTN_LEFT   = "2btn02";
		/// <summary>
		/// Looked up with MasterDB.GetMessageVersusByCode for the confirmation shown before the
		/// start request.
		/// </summary>
		const string CODE_CONFIRM_START = "CONFIRM_VS_START";
		const string CODE_CONFIRM_DUEL  = "CONFIRM_DUEL";
		const string CODE_POSTER_DEFAULT= "POSTER_DEFAULT";
		
		//定数
		public const double RECOVER_HP_RATE = 0.1;
		
		public const int COIN_ID_NORMAL     = 5001;
		public const int COIN_ID_RARE       = 5002;
		public AudioClip _AudioClip;
		
		//外部情報
		VsStatus _VsStatus;
		/// <summary>
		/// Created in Start, so it is null until Start has run; every flow method below
		/// dereferences it.
		/// </summary>
		public VsStatus Status
		{
			get{return _VsStatus;}
		}
		
		
		//---------------------------------
		public enum CoinType
		{
			Normal,
			Rare,
			SuperRare
		}
		
		/// <summary>
		/// SetVsSelectDisp and a won Resolve set SELECT, OnButtonDuel and LoadVsBattleScene set
		/// BATTLE, and BackTopScreen sets TOP.
		/// </summary>
		public enum STATE
		{
			TOP=0,
			SELECT,
			BATTLE,
			RESULT
		}
		
		/// <summary>
		/// Passed as the last argument of Versus.Start.Request in VsStartPre.
		/// </summary>
		const int IS_FORCE_PLAY = 1;

		//セレクトシーンのオブジェクト情報
		GameObject _ObjBgSelect;			//projectColor
		/// <summary>
		/// These panel references are filled by LoadVsScene from the Versus scene and destroyed by
		/// DestroyVsScene; they are only valid between those two calls.
		/// </summary>
		GameObject _ObjMenuSelect;			//Menu_VS_Select.prefab
		/// <summary>
		/// Set by LoadTopScreen, or taken from VsTopPanel.GameObj by LoadVsScene when still null.
		/// </summary>
		GameObject _ObjMenuTop;				//Menu_top(IAPButtonContainer.prefab)
		
		GameObject _ObjDialogDeckDetail;	//Dialog_Deck_Detail
		GameObject _ObjDialogConfirm;		//reward_item_no_btn(retire)
		GameObject _ObjDialogHighScore;  //ハイスコア表示ダイアログ
		GameObject _ObjDialogRankUp;        //表彰的なやつの表示ダイアログ
        GameObject _ObjDialogReward;        //報酬一覧表示ダイアログ

        
		/// <summary>
		/// Replaced by a fresh instance on every SetVsSelectDisp call.
		/// </summary>
		VsSelectPanel       _VsSelectPanel;	//Panel(Menu_VS_Select)の制御を行う
		VsRetireConfirmPanel    _RetirePanel;
		VsRewardPanel       _RewardPanel;

		VsHighScorePanel    _HighscorePanel;
		public GameObject MenuSelectPanel
		{
			get{return _ObjMenuSelect;}
		}
		
		
		/// <summary>
		/// EndReward invokes this after the reward dialog closes, only when it is not null.
		/// </summary>
		System.Action _RewardEndAction;
		int _SelectDeckId;
		/// <summary>
		/// Set by OnButtonPlayerBox and read by OnSelectTarget; LoadVsScene and LoadVsBattleScene
		/// reset it to null.
		/// </summary>
		ResVersusList.VersusTarget     _SelectedTarget;
		
		UseDeckConfirm      _UseDeckConfirm;
		
		/// <summary>
		/// The rest positions of the retire and deck buttons, captured at the end of LoadVsScene
		/// and handed to the ListDisp, ReSelected and RetireCancel animations so the buttons return
		/// to the same place.
		/// </summary>
		Vector3 _RetireBtnPos;
		Vector3 _DeckBtnPos;
		Vector3 _ReloadBtnPos;
		/// <summary>
		/// The copy of the chosen player box made in OnButtonPlayerBox; LoadVsBattleScene destroys
		/// it and sets it back to null.
		/// </summary>
		GameObject _CloneBox;
		
		//イベント再生に必要な参照
		CharacterEventSceneTop _CharaEventTop;
		public CharacterEventSceneTop CharaEvent
		{
			get{return _CharaEventTop;}
		}
		/// <summary>
		/// Found by LoadEventScene and destroyed and nulled by DestroyEventScene.
		/// </summary>
		GameObject _BackgroundTop;
		public GameObject Background
		{
			get{return _BackgroundTop;}
		}
		
		
		#region 初期化まわり
		
		/// <summary>
		/// Must run before any other entry point, since they all read or write _VsStatus.
		/// </summary>
		public void Start()
		{
			_VsStatus = new VsStatus();
		}
		
		
		
		#region シーン制御系
		/// <summary>
		/// VS用のバトルシーンで必要なものを読み込む
		/// </summary>
		/// <param name="isTargetList">yieldでこいつ待ちしたくないときはfalse</param>
		/// <returns></returns>
		IEnumerator LoadVsScene( bool isTargetList = true )
		{	main.mainObj.disableMutiTouch();
			
			//■ ∴指定│specification
			GameObject bgRoot   = main.Find( "Anchor",     "UI Root (2D)" );
			// These roots already exist before the Versus scene loads; the panels found under
			// VersusRoot are moved beneath them so they outlive VersusRoot.
			GameObject menuRoot = main.Find( "Anchor(Menu)", "UI Root (2D)" );
			GameObject dialogRoot = main.Find( "DialogCamera", "UI Root (2D)" );
			
			//■ ∴シーン「読込」│Scene Load
			var async = Application.LoadLevelAdditiveAsync( "Versus" );
			yield return async;
			// One extra frame is waited after the additive load completes before VersusRoot is
			// searched.
			yield return 0;
			
			//■ ∴指定「アクティブool」│specification active
			GameObject vsRoot = Util.FindActive( "VersusRoot", true );
			
			//■ ∴指定「パネル(背景)」　　[_ObjBgSelect]	　派生親は指定　「Anchor」
			_ObjBgSelect= Util.Find( vsRoot, "Panel(Bg_VS_Select)", true );
			//■ ∴指定「パネル(メニュー)」[_ObjMenuSelect]	派生親は指定　「Anchor(Menu)」
			_ObjMenuSelect = Util.Find( vsRoot, "Panel(Menu_VS_Select)", true );
			
			//■ ∴指定「パネルデッキ詳細」[_ObjDialogDeckDetail]
			_ObjDialogDeckDetail = Util.Find( vsRoot, "Panel(Dialog_Deck_Detail)", true );
			//■ ∴指定「パネルConfirm」　 [_ObjDialogConfirm]
			_ObjDialogConfirm = Util.Find( vsRoot, "Panel(Dialog_VS_Confirmation)", true );

			// Every panel is looked up under vsRoot, so each of these names must exist in the
			// Versus scene.
			_ObjDialogHighScore = Util.Find( vsRoot, "Panel(Dialog_VS_HighScore)", true );

			_ObjDialogRankUp = Util.Find(vsRoot, "Panel(Dialog_VS_RankUP)", true);
			//■ ∴指定「パネル報酬」　 [_ObjDialogReward]
			_ObjDialogReward = Util.Find( vsRoot, "Panel(Dialog_VS_Reward)", true );
			
			//■ ∴移動│Move
			_ObjBgSelect.transform.parent   = bgRoot.transform;
			// Background and menu go to their own anchors, while all dialogs go under the dialog
			// camera root.
			_ObjMenuSelect.transform.parent = menuRoot.transform;
			
			_ObjDialogDeckDetail.transform.parent = dialogRoot.transform;
			_ObjDialogConfirm.transform.parent    = dialogRoot.transform;
			_ObjDialogHighScore.transform.parent = dialogRoot.transform;
			_ObjDialogRankUp.transform.parent = dialogRoot.transform;
			// All reparenting has to finish before vsRoot is destroyed below, because destroying a
			// GameObject also destroys the children still under it.
			_ObjDialogReward.transform.parent = dialogRoot.transform;
			//■ ∴delete│Delete
			Destroy( vsRoot );
			
			
			//▼-----------------------------------
			//■ ∴呼出設定│Call Setting
			SetButtonMessage( _ObjMenuSelect, "Reload/button_Reload",       "OnButtonReload" );
			// Each path is resolved relative to the given parent, and the named method is called
			// on this GameObject when the button is pressed.
			SetButtonMessage( _ObjMenuSelect, "ButtonAnim/Button_Back/Background", "OnButtonRetire" );
			
			_RetirePanel = new VsRetireConfirmPanel();
			_RetirePanel.Init( _ObjDialogConfirm );
			// On the retire dialog, Button_Back confirms the retire and Button_PvPChallenge
			// cancels it.
			SetButtonMessage( _ObjDialogConfirm, "offset_Panel/Button_Back/Background",         "OnButtonRetireDone" );
			SetButtonMessage( _ObjDialogConfirm, "offset_Panel/Button_PvPChallenge/Background",	"OnButtonRetireCancel" );
			
			
			// The reward and high score panels are wired first and then initialised on their
			// dialog roots.
			SetButtonMessage( _ObjDialogReward,  "ItemAll/offset_Panel/Button_Back/Background",      	"OnButtonRewardEnd" );
			_RewardPanel = new VsRewardPanel();
			_RewardPanel.Init( _ObjDialogReward );
			
			SetButtonMessage( _ObjDialogHighScore, "HighScoreAnim/offset_Panel/Button_Back/Background", "OnButtonHighScore" );
			_HighscorePanel = new VsHighScorePanel();
			_HighscorePanel.Init( _ObjDialogHighScore );
			
			
			// Reselect and select both live under ButtonConf on the select menu; the rank-up
			// dialog's back button returns to the top through OnButtonRankUp.
			SetButtonMessage( _ObjMenuSelect,   "ButtonConf/ButtonReselect",	"OnReselectTarget" );
			SetButtonMessage( _ObjMenuSelect,   "ButtonConf/ButtonSelect",	    "OnSelectTarget" );
			SetButtonMessage( _ObjDialogRankUp, "RunkUpAnim/offset_Panel/Button_Back/Background", "OnButtonRankUp" );
			//コンポ持ってこなかったら新しくコンポして持たせる
			_UseDeckConfirm = _ObjDialogDeckDetail.GetComponent<UseDeckConfirm>();
			// Adding the component when it is missing guarantees _UseDeckConfirm is non-null for
			// SetVsSelect and the later Setup and Show calls.
			if( _UseDeckConfirm == null ) {
				_UseDeckConfirm= _ObjDialogDeckDetail.AddComponent<UseDeckConfirm>();
			}
			//確認画面のボタンにメソッド登録
			SetButtonMessage( _ObjMenuSelect, "ButtonAnim/Button", "OnShowSelectedDeck" );
			
			// Cleared so a target picked in an earlier session is not carried into this one.
			_SelectedTarget = null;
			//▲-----------------------------------
			
			
			//イベント再生に必要なシーンのロード
			yield return StartCoroutine( LoadEventScene() );
			
			//■ ∴シーン（下）を無効｜アクティブに
			main.objectPanelBack11Street.SetActive( false );
			// The select background is loaded but left inactive here.
			_ObjBgSelect.SetActive( false );
			
			//■ ∴アクティブset(INSTANCE_PROPERTIES: false│active;)
			main.objectPanelMenu00Menu.SetActive( false );
			// The common menu panels are hidden while versus mode is shown; BackTopScreen turns
			// them back on.
			main.objectPanelMenu00Common.SetActive( false );
			
			//トップメニューの参照が無ければ取得する
			if( _ObjMenuTop == null ) {
				// LoadTopScreen normally sets this; when the coroutine enters another way
				// (Restore), the reference comes from VsTopPanel instead.
				_ObjMenuTop = VsTopPanel.GameObj;
			}
			
			//■ ∴アクティブset(INSTANCE_PROPERTIES: false│active;)
			_ObjMenuTop.SetActive( false );
			// Both top-screen panels are hidden while the select screen is up.
			VsTopBackPanel.GameObj.SetActive( false );
			
			// SetVsSelect sends _VsStatus.Info.id, so Info must already be set, either by
			// OnButtonVsStart or by Restore's _VsStatus.Init.
			yield return StartCoroutine( SetVsSelect( isTargetList ) );
			
			//アニメーション用にターゲットのPos情報を記録
			GameObject   ButtonObj = Util.Find( _ObjMenuSelect, "ButtonAnim", true );
			// Positions are read after SetVsSelect has built the select display, and each is
			// stored as a new Vector3.
			Vector3 temp = Util.Find( ButtonObj, "Button_Back", true ).transform.localPosition;
			_RetireBtnPos = new Vector3( temp.x, temp.y, temp.z );
			temp = Util.Find( ButtonObj, "Button", true ).transform.localPosition;
			_DeckBtnPos   = new Vector3( temp.x, temp.y, temp.z );
			
		}
		
		
		/// <summary>
		/// Destroys each panel with a frame between them and then tears down the event scene; the
		/// fields are not nulled, since the next LoadVsScene assigns them again.
		/// </summary>
		public IEnumerator DestroyVsScene()
		{	
			//■ ∴delete｜Delete
			Destroy( _ObjBgSelect );    yield return 0;
			Destroy( _ObjMenuSelect );  yield return 0;
			
			yield return 0;
			
			//■ ∴delete｜Delete
			Destroy( _ObjDialogDeckDetail );    yield return 0;
			Destroy( _ObjDialogConfirm );       yield return 0;
			Destroy( _ObjDialogHighScore );     yield return 0;
			Destroy( _ObjDialogRankUp );        yield return 0;
			Destroy( _ObjDialogReward );        yield return 0;
			
			
			yield return StartCoroutine( DestroyEventScene() );
		}
		
		
		
		/// <summary>
		/// The path must exist under the parent, because Transform.Find returns null for a missing
		/// child and .gameObject is read right away; an existing UIButtonMessage is reused so that
		/// repeated loads do not stack components.
		/// </summary>
		void SetButtonMessage( GameObject parent, string name, string funcName, GameObject target = null )
		{	if ( target == null ) {
				target = this.gameObject;
			}
			GameObject obj = parent.transform.Find( name ).gameObject;
			UIButtonMessage btnMsg = obj.GetComponent<UIButtonMessage>();
			if ( btnMsg == null ) {
				btnMsg = obj.AddComponent<UIButtonMessage>();
			}
			btnMsg.target     = target;
			btnMsg.functionName = funcName;
		}
		#endregion
		
		#endregion
		
		/// <summary>
		/// Sets TOP, tears the versus scenes down, restores the home menu and top panels, then
		/// restarts InitTop with loadInfo true and the stored VsSeq; InitTop is started but not
		/// awaited.
		/// </summary>
		public IEnumerator BackTopScreen()
		{	main.SetNowLodingPanel( true );
			
			//■ ∴set「State」　│state
			_VsStatus.State = STATE.TOP;
			
			
			//■ ∴delete｜Delete
			yield return StartCoroutine( DestroyVsScene() );
			
			
			//■ ∴アクティブset（INSTANCE_PROPERTIES: true│active;)
			main.objectPanelMenu00Menu.SetActive( true );
			main.objectPanelMenu00Common.SetActive( true );
			
			VsTopPanel.GameObj.SetActive( true );
			VsTopBackPanel.GameObj.SetActive( true );
			StartCoroutine( InitTop( _VsStatus.VsSeq, true ) );
		}
		
		/// <summary>
		/// Entry from the top menu: InitTop runs with loadInfo false, so it relies on
		/// Versus.Info.Received already being filled, and it is started through WebUtil rather than
		/// this component.
		/// </summary>
		public void LoadTopScreen( GameObject topMenu, int vsSeq )
		{
			_ObjMenuTop = topMenu;
			WebUtil.StartCorutine( InitTop( vsSeq, false ) );
		}
		
		/// <summary>
		/// Resets the status, optionally refreshes Info, checks that the period is still valid,
		/// copies seq and period into the status, sets up the top display and deck selector, logs
		/// the visit and binds the back key.
		/// </summary>
		IEnumerator InitTop( int vsSeq, bool loadInfo )
		{	
			//■ ∴init「vs status」
			_VsStatus.Init();
			
			// Only BackTopScreen asks for a fresh Info request here; LoadTopScreen reuses the data
			// already received.
			if( loadInfo ) {
				//■ ∴Info取得API実行
				Sollavo.Lib.Web.Api.Versus.Info.Request();
				// WaitCheck polls the pending request once per frame; the same wait loop guards
				// every API call in this class.
				while( WebUtil.WaitCheck( true ) ) {
					yield return null;
				}
				int code = Sollavo.Lib.Web.Api.Versus.Info.Receive();
				// A non-zero code closes both panels, shows the error dialog, waits until it is
				// dismissed and then leaves for home.
				if( code != 0 ) {
					WebUtil.SetWaitPanel( false );
					main.SetNowLodingPanel( false );
					main.SetErrorDialog( code );
					while( main.ErrorDialogState ) {
						yield return null;
					}
					main.GoToHome();
					yield break;
				}
				main.SetWaitPanel( false );
			}
			//■ ∴VS対象が無い場合はバトルできない
			if( Sollavo.Lib.Web.Api.Versus.Info.Received.datas.Count <= 0 ) {
				// Reached when Info lists no entries: without a stage to fight, the screen goes
				// home.
				main.mainObj.goHome();
				main.SetNowLodingPanel( false );
				main.GoToHome();
				yield break;
			}
			//■ ∴VS情報古い場合はバトルできない
			if( vsSeq != Sollavo.Lib.Web.Api.Versus.Info.Received.vsSeq ) {
				// A sequence that differs from the server's, for example vsSeq 5 against a
				// received vsSeq 6, means the period has moved on, so the screen goes home instead
				// of showing stale data.
				main.mainObj.goHome();
				main.SetNowLodingPanel( false );
				main.GoToHome();
				yield break;
			}
			
			//▼----------------------------------------
			_VsStatus.VsSeq		 = Sollavo.Lib.Web.Api.Versus.Info.Received.vsSeq;
			_VsStatus.VsBegin    = Sollavo.Lib.Web.Api.Versus.Info.Received.vsBegin;
			_VsStatus.VsEnd      = Sollavo.Lib.Web.Api.Versus.Info.Received.vsEnd;
			VsTopPanel.Instance.SetTopDisp( _VsStatus );
			// OnButtonDeckSelectOk is the callback the deck selector will invoke when a deck is
			// confirmed.
			main.DeckSelecter.SetUp( 0, 0, -1, 0, 0, string.Empty, null, null, OnButtonDeckSelectOk, null );
			
			//■ ∴Send│Send
			yield return StartCoroutine(Sollavo.Lib.Web.Api.Logging.Call(               //ログ収集
					LoggingType.GameEventVSTop, //ログ種別：VS対戦ステージ選択画面
			    		_VsStatus.VsSeq.ToString()         //詳細１：VS対戦のSEQ
				));
			// Menu is reset and one frame passes before the loading panel is hidden.
			main.mainObj.MenuReset( true, false );
			yield return null;
			main.SetNowLodingPanel( false );
			
			// The back key now leads to BackHome.
			BackButtonController.SetTarget( this.gameObject, "BackHome" );
		}
		
		
		/// <summary>
		/// Drops the back-key binding first so it does not stay aimed at this object after leaving.
		/// </summary>
		void BackHome()
		{
			BackButtonController.Remove();
			main.GoToHome();
		}
		#region UI軍団
		/// <summary>
		/// トップ画面のボタンから開始ボタン押した
		/// </summary>
		/// <param name="btn"></param>
		public void OnButtonVsStart( GameObject btn )
		{	
			//■ ∴init「Info」｜inital information
			_VsStatus.Info = null;
			// Info is cleared and then filled from whichever top button matches the pressed name;
			// an unknown name returns with Info left null.
			if( btn.name == ONE_BTN ) {//　　　if( ∴btnはONE_BTN        )
				_VsStatus.Info = VsTopPanel.Instance.BtnOne.GetInfo();
			}
			else if( btn.name == TWO_BTN_RIGHT ) {//　if( ∴btnはTWO_BTN_RIGHT       )
					_VsStatus.Info = VsTopPanel.Instance.BtnTwoRight.GetInfo();
			}
			else if( btn.name == TWO_BTN_LEFT ) {//　if( ∴btnはTWO_BTN_LEFT        )
				_VsStatus.Info = VsTopPanel.Instance.BtnTwoLeft.GetInfo();
			}
			else {
				//■ :戻り値は　□（returnから抜けよう）
				return ;
			}
			
			//■ ∴set「userInformation(プレイヤーの情報)」｜player information
			UserData.UserInfo userInfo = UserData.userData.info;
			
			//■ if( ∴プレイヤー．view_battle_point < ∴vs状態.bp )
			if( userInfo.view_battle_point  < _VsStatus.Info.bp ) {//　if( ∴userInformation.view_battle_point  < ∴Info.bp                        )
				// With view_battle_point 3 and a stage bp of 5 the not-enough-BP message appears
				// and nothing else happens; otherwise the deck selector opens.
				main.mainObj.MessageNotEnoughBP();
				return ;
			}else {
				
				//■ ∴アクティブ化── [~(^-^)~]　
				main.objectPanelDeckSelecter.SetActive(true);

	            
			}
			
			
			
			//▲-------------------------
			
		}
		
		/// <summary>
		/// Stores the chosen deck id on the user info and asks for confirmation; cancel reopens the
		/// deck selector and OK starts VsStartPre with that deck.
		/// </summary>
		public void OnButtonDeckSelectOk( int selectDeckId, bool useBoostHp, bool useBoostAp, bool useBoostSc)
		{
			main.DeckSelecter.gameObject.SetActive(false);
			//■ ∴set「deckid」　　　　　　　　　　　　│select deckid
			UserData.userData.info.deck_id = selectDeckId;
			//確認ダイアログ表示
			DialogPanel2.ShowConfirmDialog( this
					, MasterDB.GetMessageVersusByCode( CODE_CONFIRM_START )	// ∴確認コードが「CONFIRM_VS_START」にマッチするリストを返却┃Versus│message list │message code list match.
					//INSTANCE_METHODS_NOPARAM.OnCancel
					, delegate() {
						// Cancel returns the player to the deck selector closed at the top of this
						// method.
						main.objectPanelDeckSelecter.SetActive(true);
					}
					//INSTANCE_METHODS_NOPARAM.OnOk
					, delegate() {
						// The deck id is captured by the delegate, so VsStartPre gets the deck
						// chosen in this call.
						StartCoroutine( VsStartPre( selectDeckId ) );
					}
					, null
					, "se_tap_04" );
		}
		
		
		
		/// <summary>
		/// ボタン押下したので、ダイアログ閉じてVs開始してバトルシーン開始
		/// </summary>
		IEnumerator VsStartPre( int selectDeckId )
		{	
			// The back key is disabled while the start request is running.
			BackButtonController.SetTarget( null, string.Empty );
			
			//■ ∴set「mst_vs_id」　　　　　  　　　│mst vs id
			int mstVsId = _VsStatus.Info.id;
			
			//■ ∴Versus START API 実行
			Sollavo.Lib.Web.Api.Versus.Start.Request( _VsStatus.VsSeq, mstVsId, selectDeckId, IS_FORCE_PLAY );
			// Waits for the start request; then the response code is read from the common response
			// data.
			while( WebUtil.WaitCheck( true ) ) {
				yield return null;
			}
			
			int code = WebUtil.ResponseData( WebUtil.GetComData );
			if( code != 0 ) {
				main.SetWaitPanel( false );
				main.SetErrorDialog( code );
				while( main.ErrorDialogState ) {
					yield return null;
				}
				// On an error the back binding is removed and the coroutine stops before BP is
				// deducted or any scene is loaded.
				BackButtonController.Remove();
				
				yield break;
			}
			
			//▼-------------
			WebUtil.SetWaitPanel( false );
			
			//▲-------------
			yield return StartCoroutine( main.StartDecraseBP( _VsStatus.Info.bp, VsTopPanel.GameObj.transform.FindChild("BP").gameObject ) );
			
			// The loading panel goes up before LoadVsScene, which also fetches detail, user data
			// and the target list.
			WebUtil.SetNowLodingPanel( true );
			yield return StartCoroutine( LoadVsScene( true ) );
			
			// Animations chain through callbacks: Start, then RoundStart, then ListDisp, and only
			// at the end of the list animation does the back key become OnButtonRetire.
			Anime.Start startAnime = new Anime.Start( this );
			StartCoroutine( startAnime.Play( _ObjMenuSelect,
								delegate()
								{	Anime.RoundStart a = new Anime.RoundStart( this );
									StartCoroutine( a.Play( delegate()
																{	Anime.ListDisp b = new Anime.ListDisp( this );
																	StartCoroutine(
																		b.Play(
																			  _RetireBtnPos
																			, _DeckBtnPos
																			, delegate()
																			 {	//リスト表示アニメ終了時にバックボタン設定
																				BackButtonController.Reset();
																				BackButtonController.SetTarget( this.gameObject, "OnButtonRetire" );
																			 }
																		)
																	);
																}
													)
									);
								}
			) );
		}
		#endregion
		
		
		#region イベントシーン制御
		//イベントシーンのシーン制御----------------------
		IEnumerator LoadEventScene()
		{	//■ ∴シーン「読込」│Scene Load
			// Additive load of the event scene, again followed by one extra frame before its root
			// is searched.
			var async = Application.LoadLevelAdditiveAsync( "CharacterEvent" );
			yield return async;
			yield return 0;
			
			//■ ∴インスタンスset(指定「UIルート」　　　　,　★アクティブ)│（new）Instance Set
			_CharaEventTop = Util.GetComponent<CharacterEventSceneTop>( Util.FindActive( "CharacterEventSceneTop", true ), true );
			
			//ヒカリにアニメーション再生してもらう
			//------------------------------▲
			CharacterEventInfo info = new CharacterEventInfo();
			// ReadyAnimation reports completion through the callback, which clears Loading; the
			// loop below yields each frame until then.
			bool Loading = true;
			_CharaEventTop.ReadyAnimation( info,
											delegate()
											{	Loading = false;
											},false,null
			);

			

			while( Loading )
			{
				yield return 0;
			}
			//背景シーンを作る
			async = Application.LoadLevelAdditiveAsync( "Background" );
			// The background scene is loaded only after the character animation is ready.
			yield return async;
			yield return 0;

			// BackgroundTop must exist after the load; its texture is set from the versus
			// background archive path.
			_BackgroundTop = Util.FindActive( "BackgroundTop", true );
			
			// LoadEventScene finishes only after the background texture coroutine has finished.
			Sollavo.Game.Background.Loader loader = new Sollavo.Game.Background.Loader();
			yield return StartCoroutine(
				 loader.SetBackgroundTexture( _BackgroundTop, "/Archive/Versus/Background/main" )
			);
		}
		
		
		
		
		/// <summary>
		/// Each part is torn down only if present, so a part that was never loaded or was already
		/// destroyed is skipped.
		/// </summary>
		IEnumerator DestroyEventScene()
		{
			if( _CharaEventTop != null )
			{
				// EndAnimation calls back once it ends; the callback clears the character scene
				// and releases the wait loop, and only after that is the object destroyed.
				bool Waiting = true;
				_CharaEventTop.EndAnimation( delegate()
				                           {	_CharaEventTop.Clear();
				                           		Waiting = false;
				                           }
				                           );
				while( Waiting )
				{
					yield return 0;
				}
				
				Destroy( _CharaEventTop.gameObject );
				_CharaEventTop = null;
				yield return 0;
			}
			
			if( _BackgroundTop != null )
			{	
				// The background root is destroyed and its reference dropped.
				Destroy( _BackgroundTop );
				_BackgroundTop = null;
				yield return 0;
			}
		}
		//-------------
		#endregion



		

		#region セット後名前で呼ばれるやつ
		
		
		void OnSelectTarget()
		{
			// Relies on OnButtonPlayerBox having stored _SelectedTarget, whose number and
			// challenger flag are sent with the duel request.
			BackButtonController.Remove();
			StartCoroutine( OnButtonDuel( _SelectedTarget.targetNumber, _SelectedTarget.isChallenger ) );
			
		}
		
		void OnReselectTarget()
		{
			//複製した相手箱が残っていたら中途半端な相手箱がプレイヤー側に設定されたまま残ることがあるので、
			//確実に破棄しなきゃ駄目
			GameObject obj = Util.Find( _ObjMenuSelect, "PlayerBoxClone", true );
			if( obj != null ) {
				Destroy( obj );
			}
			
			// ReSelected moves the buttons back to the positions recorded in LoadVsScene; the back
			// key stays disabled until it finishes.
			Anime.ReSelected anime = new Anime.ReSelected( this );
			
			BackButtonController.SetTarget( null, string.Empty );
			
			StartCoroutine( anime.Play( _RetireBtnPos, _DeckBtnPos
											, delegate()
											{	BackButtonController.Remove();
												BackButtonController.Remove();
											}
							)
			);
		}
		
		#endregion
		
		
		#region 戦闘パートに行く前に必要なアニメーション
		/// <summary>
		/// バトル開始するとき、セレクトで不必要になるパーツを消す
		/// </summary>
		protected void HideSelecePanel()
		{
			// Every name must exist under the select menu; HideSelecePanel is called both before a
			// battle and after a won battle.
			Util.Find( _ObjMenuSelect, "BattleCount", true ).SetActive( false );
			Util.Find( _ObjMenuSelect, "bk", true ).SetActive( false );
			Util.Find( _ObjMenuSelect, "btn_talk_ok", true ).SetActive( false );
			Util.Find( _ObjMenuSelect, "ButtonAnim", true ).SetActive( false );
			Util.Find( _ObjMenuSelect, "ButtonConf", true ).SetActive( false );
			Util.Find( _ObjMenuSelect, "CompAnimTitle", true ).SetActive( false );
			Util.Find( _ObjMenuSelect, "GameOverAnim", true ).SetActive( false );
			Util.Find( _ObjMenuSelect, "ListAnim", true ).SetActive( false );
			Util.Find( _ObjMenuSelect, "ProgBox", true ).SetActive( false );
			Util.Find( _ObjMenuSelect, "Reload", true ).SetActive( false );
			Util.Find( _ObjMenuSelect, "TextAnim", true ).SetActive( false );
			
		}
		
		
		/// <summary>
		/// Requests an instant exit for character slots 0 and 1 and waits until the event scene
		/// reports that the animation is done.
		/// </summary>
		protected IEnumerator HideCharacter()
		{	//キャラ引っ込み
			bool Waiting = true;
			List<CharacterEventRequest> req = new List<CharacterEventRequest>();
			req.Add( new CharacterEventRequestCharacterOutInstant( 0 ) );
			req.Add( new CharacterEventRequestCharacterOutInstant( 1 ) );
			_CharaEventTop.StartAnimation( req,
			                               delegate() {	Waiting = false;	}
			                               );
			while( Waiting )
			{
				yield return null;
			}
		}
		#endregion

		
		#region 闘技場 詳細情報 取得 三点セット 
		
		/// <summary>
		/// バトルシーンの精算が終わった後に戻ってくる　
		/// データ取得して表示情報のデータを更新と画面オブジェクト制御
		/// </summary>
		/// <param name="isTargetList">yieldで相手リスト読み込み待ちしたくない時はfalse指定する</param>
		/// <returns></returns>
		IEnumerator SetVsSelect(bool isTargetList=true)
		{
			//■ ∴VS「情報取得」API実行│ Versus request info acquisition API execution
			Sollavo.Lib.Web.Api.Versus.Detail.Request( _VsStatus.Info.id );
			// Detail is requested for the stage chosen on the top screen.
			while( WebUtil.WaitCheck( true ) ) {
				yield return null;
			}
			//■ ∴VS「情報取得」レスポンス検査 VS get information.
			int code = Sollavo.Lib.Web.Api.Versus.Detail.Receive();
			// On an error this returns without user data or the list, but LoadVsScene still
			// continues after it.
			if( code != 0 ) {
				main.SetWaitPanel( false );
				main.SetNowLodingPanel( false );
				main.SetErrorDialog( code );
				while( main.ErrorDialogState ) {
					yield return null;
				}
				yield break;
			}
			
			//■ ∴ステータス情報（set（「レスポンス」Json│Versus│Detail）１）　　│ Status information (set (Json | Versus | Detail)
			_VsStatus.SetDetail( Sollavo.Lib.Web.Api.Versus.Detail.Received );
			
			
			//■ ∴「プレイヤーデータ」取得API実行│player data acquisition API execution
			Sollavo.Lib.Web.Api.User.Request.GetUserData( Sollavo.Lib.Web.Api.User.Data.Type.Self );
			// User data is refreshed after the detail has been stored in the status.
			while( WebUtil.WaitCheck( true ) ) {
				yield return null;
			}
			
			//■ ∴「プレイヤーデータ」レスポンス│response
			code = WebUtil.ResponseData( Sollavo.Lib.Web.Api.User.Response.GetUserData );
			// A user data failure shows the forced-move-to-title dialog rather than the plain
			// error dialog.
			if( code != 0 ) {
				WebUtil.SetWaitPanel( false );
				main.SetForseMoveToTitleDialog();
				while( main.ErrorDialogState ) {
					yield return null;
				}
				yield break;
			}
			
			//■ ∴状態更新│StatusUpdate
			main.StatusUpdate( true );
			
			// The deck view is then built from the current deck and the stored battle result.
			WebUtil.SetWaitPanel( false );
			
			//▲-------------
			//ステータス、情報を基に表示更新
			_UseDeckConfirm.Setup( UserData.getUseDeck(), _VsStatus.BattleResult );
			// Builds a new select panel bound to the current status.
			SetVsSelectDisp();
			
			// Passing false skips the list request; Restore does this for status 3, where the
			// opponent is already decided.
			if( isTargetList ) {
				yield return StartCoroutine( SetVsSelectList() );
			}
		}
		
		
		
		/// <summary>
		/// Sets SELECT and rebuilds the select panel from the menu object and the current status.
		/// </summary>
		void SetVsSelectDisp()
		{	_VsStatus.State = STATE.SELECT;
			
			_VsSelectPanel = new VsSelectPanel();
			_VsSelectPanel.Init( _ObjMenuSelect, _VsStatus, this );
			_VsSelectPanel.SetDisp( false );
		}
		
		
		
		/// <summary>
		/// Requests the target list into WebUtil._vsList, shows it, and waits until the panel
		/// reports that the list has finished loading.
		/// </summary>
		IEnumerator SetVsSelectList()
		{	
			//■ ∴リクエスト送信　　　　　　　　　　　　｜request send
			WebFunc.VersusList();
			while( WebUtil.WaitCheck( true ) ) {
				yield return null;
			}
			
			//■ ∴レスポンスJson処理　　　　　　　　　　│Response Json process
			int code = WebUtil.ResponseDataJson<ResVersusList>( ref WebUtil._vsList );
			// On a failure the player list is hidden before the error dialog is shown.
			if( code != 0 ) {
				_VsSelectPanel.SetActivePlayerList( false );
				
				main.SetWaitPanel( false );
				main.SetNowLodingPanel( false );
				main.SetErrorDialog( code );
				while( main.ErrorDialogState ) {
					yield return null;
				}
				yield break;
			}
			_VsSelectPanel.SetListDisp( WebUtil._vsList );
			while( !_VsSelectPanel.IsListLoadEnd ) {
				yield return null;
			}
		}
		/// <summary>
		/// Redraws the last received list without a new request; does nothing before any list has
		/// arrived.
		/// </summary>
		public void OnButtonReload()
		{	if( WebUtil._vsList != null ) {
				_VsSelectPanel.SetListDisp( WebUtil._vsList );
			}
		}
		
		
		/// <summary>
		/// Stores the chosen target and makes a copy of its box for the selection animation;
		/// removing the copy's BoxCollider keeps it from acting as a second button.
		/// </summary>
		public void OnButtonPlayerBox( ResVersusList.VersusTarget target, GameObject obj )
		{
			_SelectedTarget = target;
			
			//--------------------------
			_CloneBox = Instantiate( obj ) as GameObject;
			
			BoxCollider box = _CloneBox.GetComponent<BoxCollider>();
			if( box != null ) {
				Destroy( box );
			}
			
			Anime.Selected anime = new Anime.Selected( this );
			
			// The back key is disabled during the selection animation and rebound to
			// OnReselectTarget when it ends.
			BackButtonController.SetTarget( null, string.Empty );
			
			anime.Play( obj,
						_CloneBox,
						delegate() {
							BackButtonController.Remove();
							BackButtonController.SetTarget( this.gameObject, "OnReselectTarget" );
						}
						
			);
		}
		
		#endregion
		
		
		/// <summary>
		/// Opens the deck detail dialog prepared by SetVsSelect or Resolve.
		/// </summary>
		void OnShowSelectedDeck()
		{
			_UseDeckConfirm.Show();
		}
		
		
		#region 表示後ボタン押下後の動き
		/// <summary>
		/// 報酬受け取り画面のクリアボタン押したとき
		/// </summary>
		public void OnButtonRewardEnd()
		{
			// Starts the reward dialog's exit animation; the dialog closes when the animation
			// finishes.
			StartCoroutine( EndReward() );
		}
		
		/// <summary>
		/// リタイアボタンをクリックされたときの処理
		/// </summary>
		public void OnButtonRetire()
		{	
			// After the RetirePre animation the confirm panel is filled from the status and shown,
			// and the back key then means cancel.
			Anime.RetirePre retirePreAnim = new Anime.RetirePre( this );
			StartCoroutine( retirePreAnim.Play(
										delegate()
										{
											//確認画面のセット
											_RetirePanel.Set( _VsStatus );
											_ObjDialogConfirm.SetActive( true );
											
											BackButtonController.SetTarget( this.gameObject, "OnButtonRetireCancel" );
										}
									)
			);
			
		}
		
		public void OnButtonRetireDone()
		{	
			// Clears the back binding and then settles the run through End.
			BackButtonController.Remove();
			BackButtonController.Remove();
			
			//エンド処理
			StartCoroutine( End() );
		}
		
		/// <summary>
		/// リタイアボタンのクリック後、はい/いいえのキャンセルが押されたときの処理
		/// </summary>
		public void OnButtonRetireCancel()
		{	BackButtonController.SetTarget( null, string.Empty );
			
			//確認ダイアログクローズ
			_ObjDialogConfirm.SetActive( false );
			
			//閉じるアニメーション終ってから、確認ダイアログ閉じて戦闘継続
			Anime.RetireCancel retireCancelAnim = new Anime.RetireCancel( this );
			StartCoroutine( retireCancelAnim.Play( _RetireBtnPos, _DeckBtnPos
													, delegate()
													{	BackButtonController.Remove();
														BackButtonController.Remove();
													}
								)
			);
		}
		#endregion
		
		#region リタイアした場合の精算処理
		/// <summary>
		/// 敗北またはリタイア時の処理
		/// </summary>
		/// <returns></returns>
		IEnumerator End( bool isCompleted = false )
		{	//確認ダイアログクローズ
			// Settles a run: the End request first, then user data with currencies, then the
			// reward dialog.
			_ObjDialogConfirm.SetActive( false );
			
			//■ ∴「報酬受けとり」API実行：Retire。
			WebFunc.VersusEnd();
			// Waits for the end request; its JSON is parsed into WebUtil._vsEnd, which ShowRankUp
			// and ShowHighScore read later.
			while( WebUtil.WaitCheck( true ) ) {
				yield return null;
			}
			
			int code = WebUtil.ResponseDataJson<ResVersusEnd>( ref WebUtil._vsEnd );
			if( code != 0 ) {
				main.SetWaitPanel( false );
				main.SetNowLodingPanel( false );
				main.SetErrorDialog( code );
				while( main.ErrorDialogState ) {
					yield return null;
				}
				yield break;
			}
			
			
			//■ ∴「プレイヤーデータ」取得API実行
			Sollavo.Lib.Web.Api.User.Request.GetUserData( Sollavo.Lib.Web.Api.User.Data.Type.Self, 
													Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList );
			// Currency data is requested along with the user's own data.
			while( WebUtil.WaitCheck( true ) ) {
				yield return null;
			}
			//■ ∴「プレイヤーデータ」レスポンス
			code = WebUtil.ResponseData( Sollavo.Lib.Web.Api.User.Response.GetUserData );
			// A user data failure here also forces the title dialog.
			if( code != 0 ) {
				WebUtil.SetWaitPanel( false );
				main.SetNowLodingPanel( false );
				main.SetForseMoveToTitleDialog();
				while( main.ErrorDialogState ) {
					yield return null;
				}
				yield break;
			}
			
			
			
			//■ ∴報酬結果情報にデータ詰める
			RewardResultInfo info = new RewardResultInfo();
			// zenny and fp are filed under fixed currency ids 2 and 3, and each returned coin
			// under its own coinId.
			info.SetBeforeExp( WebUtil._vsEnd.beforeExp );
			info.SetExp( WebUtil._vsEnd.exp );
			info.AddCurrency( 2, WebUtil._vsEnd.zenny );
			info.AddCurrency( 3, WebUtil._vsEnd.fp );
			foreach( ResVersusEnd.VersusCoin coin in WebUtil._vsEnd.coins ) {
				info.AddCurrency( coin.coinId, coin.getAmount );
			}
			//▲------------
			
			//■ ∴生成「結果ダイアログ」
			RewardResult dialog = RewardResult.ShowResultDialog( null );
			dialog.SetRewardInfo( info );
			// The end action runs when the reward dialog finishes: a completed run goes straight
			// to ShowRankUp, otherwise the Retire animation plays first.
			dialog.SetEndAction( delegate() {
				main.SetWaitPanel( false );
				//ダイアログのアニメーションが終了してから行く
				if( isCompleted ) {
					ShowRankUp();
				} else {
					
					Anime.Retire retireAnim = new Anime.Retire( this );
					StartCoroutine( retireAnim.Play( delegate() {
														ShowRankUp();	
												} )
					);
				}
			} );
			
			// The wait panel is cleared once the animation starts, and again inside the end
			// action.
			dialog.StartAnimation();
			main.SetWaitPanel( false );
		}
		#endregion

		#region ハイスコア一覧画面表示

		/// <summary>
		/// ハイスコア情報を初期化・情報が無かったらトップ画面に戻ります
		/// </summary>
		void ShowHighScore()
		{
			// Set returns false when there is nothing to show, and the screen goes straight back
			// to the top.
			if ( !_HighscorePanel.Set( WebUtil._vsEnd ) ) {
				StartCoroutine( BackTopScreen() );
				return;
			}

			_ObjDialogHighScore.SetActive( true );
		}

		/// <summary>
		/// ハイスコア表示画像が押されたので最初の画面に戻る
		/// </summary>
		void OnButtonHighScore()
		{
			// Hides the high score dialog and returns to the top.
			_ObjDialogHighScore.SetActive( false );
			StartCoroutine( BackTopScreen() );
		}

		#endregion
		#region 更新ランキング確認画面表示
		/// <summary>
		/// ランキング見て順位変動を表示
		/// </summary>

		public void ShowRankUp()
		{	 
			// rankingPlayers[0] is never read here; index 1 fills the Rank2 slot and index 2 the
			// Rank1 slot, so fewer than two entries go straight to the top.
			if(WebUtil._vsEnd.rankingPlayers.Count <= 1) {
				StartCoroutine(BackTopScreen());
				return;
			}	
			// When index 1 is not ranked in, the flow skips this dialog and goes to the high score
			// view.
			if(WebUtil._vsEnd.rankingPlayers[1].IsRankin()) {
				RankingPlayerInfo rankinplayer1 = WebUtil._vsEnd.rankingPlayers[1];
				// Rank, name, location from the zip master, level, points and the ranking's point
				// name are written to labels.
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/01_rank02").GetComponent<UILabel>().text = rankinplayer1.Rank.ToString();
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank2/PvPuser2/offset/username").GetComponent<UILabel>().text = rankinplayer1.UserName;
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank2/PvPuser2/offset/userLocation").GetComponent<UILabel>().text = MasterDB.GetZipDataByID(rankinplayer1.ZipId).zip_name;
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank2/PvPuser2/offset/numLv").GetComponent<UILabel>().text = rankinplayer1.UserLevel.ToString();
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank2/PvPuser2/offset/numPP").GetComponent<UILabel>().text = rankinplayer1.RankingPoint.ToString() ;
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank2/PvPuser2/offset/pt").GetComponent<UILabel>().text = MasterDBRanking.GetByRankingId(rankinplayer1.RankingId).ranking_point_name ;
				// Each of the three title slots is hidden when its entry is empty and otherwise
				// shows the title's sprite.
				if ( rankinplayer1.RankingTitles[0].IsEmpty() ) {
					_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank2/PvPuser2/offset/Sprite (vsIcondegree1)" ).gameObject.SetActive( false );
				} else {
					_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank2/PvPuser2/offset/Sprite (vsIcondegree1)" ).GetComponent<UISprite>().spriteName 
						= rankinplayer1.RankingTitles[0].RankingTitleImage;
			
				}
				if ( rankinplayer1.RankingTitles[1].IsEmpty() ) {
					_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank2/PvPuser2/offset/Sprite (vsIcondegree2)" ).gameObject.SetActive( false );
				} else {
					_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank2/PvPuser2/offset/Sprite (vsIcondegree2)" ).GetComponent<UISprite>().spriteName 
						= rankinplayer1.RankingTitles[1].RankingTitleImage;
				}
				if ( rankinplayer1.RankingTitles[2].IsEmpty() ) {
					_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank2/PvPuser2/offset/Sprite (vsIcondegree3)" ).gameObject.SetActive( false );
				} else {
					_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank2/PvPuser2/offset/Sprite (vsIcondegree3)" ).GetComponent<UISprite>().spriteName 
						= rankinplayer1.RankingTitles[2].RankingTitleImage;
				}


			}
			else {
				//順位変動が無いからハイスコアへ行く
				ShowHighScore();
				return;
			}
			// Count is checked before index 2 is read; with Count 2 and index 1 ranked in, the
			// Rank1 slot falls through to the placeholders below.
			if(WebUtil._vsEnd.rankingPlayers.Count > 2 && WebUtil._vsEnd.rankingPlayers[2].IsRankin()) {
				RankingPlayerInfo rankinplayer2 = WebUtil._vsEnd.rankingPlayers[2];
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/01_rank01").GetComponent<UILabel>().text = rankinplayer2.Rank.ToString();
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/username").GetComponent<UILabel>().text = rankinplayer2.UserName;
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/userLocation").GetComponent<UILabel>().text = MasterDB.GetZipDataByID(rankinplayer2.ZipId).zip_name;
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/numLv").GetComponent<UILabel>().text = rankinplayer2.UserLevel.ToString();
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/numPP").GetComponent<UILabel>().text = rankinplayer2.RankingPoint.ToString();
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/pt").GetComponent<UILabel>().text = MasterDBRanking.GetByRankingId(rankinplayer2.RankingId).ranking_point_name ;
				
				if ( rankinplayer2.RankingTitles[0].IsEmpty() ) {
					_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/Sprite (vsIcondegree1)" ).gameObject.SetActive( false );
				} else {
					_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/Sprite (vsIcondegree1)" ).GetComponent<UISprite>().spriteName 
						= rankinplayer2.RankingTitles[0].RankingTitleImage;
					
				}
				if ( rankinplayer2.RankingTitles[1].IsEmpty() ) {
					_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/Sprite (vsIcondegree2)" ).gameObject.SetActive( false );
				} else {
					_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/Sprite (vsIcondegree2)" ).GetComponent<UISprite>().spriteName 
						= rankinplayer2.RankingTitles[1].RankingTitleImage;
				}
				if ( rankinplayer2.RankingTitles[2].IsEmpty() ) {
					_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/Sprite (vsIcondegree3)" ).gameObject.SetActive( false );
				} else {
					_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/Sprite (vsIcondegree3)" ).GetComponent<UISprite>().spriteName 
						= rankinplayer2.RankingTitles[2].RankingTitleImage;
				}
				
			}
			else {
				// Placeholders: "-" for rank and level, empty name and location, "0" points and
				// all title sprites hidden.
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/01_rank01").GetComponent<UILabel>().text = "-";
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/username").GetComponent<UILabel>().text = "";
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/userLocation").GetComponent<UILabel>().text = "";
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/numLv").GetComponent<UILabel>().text = "-";
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/numPP").GetComponent<UILabel>().text = "0";
				// The point name is taken from index 1's ranking id, since index 2 may not exist.
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/pt").GetComponent<UILabel>().text = 
					MasterDBRanking.GetByRankingId(WebUtil._vsEnd.rankingPlayers[1].RankingId).ranking_point_name ;
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/Sprite (vsIcondegree1)" ).gameObject.SetActive( false );
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/Sprite (vsIcondegree2)" ).gameObject.SetActive( false );
				_ObjDialogRankUp.transform.FindChild( "RunkUpAnim/Rank1/PvPuser1/offset/Sprite (vsIcondegree3)" ).gameObject.SetActive( false );
			}
			// Shown with the rank-up sound; OnButtonRankUp closes it and returns to the top.
			_ObjDialogRankUp.SetActive( true );
			AudioToolkitRequest.PlaySE("se_lkup");
		}
		public void OnButtonRankUp()
		{	
			_ObjDialogRankUp.SetActive( false );
			// Rank-up always leads back to the top screen, without the high score view.
			StartCoroutine( BackTopScreen() );
		}
		#endregion
		
		#region 戦闘開始
		/// <summary>
		/// 戦闘開始
		/// </summary>
		/// <param name="targetNumber">v|s対象実行したボタンのindxe</param>
		/// <param name="isChallenger">v|s対象実行したボタンが敵ならfalse</param>
		/// <returns></returns>
		IEnumerator OnButtonDuel( int targetNumber, bool isChallenger )
		{	BackButtonController.SetTarget( null, string.Empty );
			
			// Disables the back key, sends the duel request with the chosen target and waits.
			main.SetWaitPanel( true );
			
			//▼--------------------------
			//トレーナー戦リクエスト
			WebFunc.VersusDuel( targetNumber, isChallenger );
			// Parsed into WebUtil._vsDuel; an error clears the back binding and stays on the
			// select screen.
			while( WebUtil.WaitCheck( true ) ) {
				yield return null;
			}
			//トレーナー戦リクエスト　→　バトル画面表示直前
			int code = WebUtil.ResponseDataJson<ResVersusDuel>( ref WebUtil._vsDuel );
			if( code != 0 ) {
				main.SetWaitPanel( false );
				main.SetErrorDialog( code );
				while( main.ErrorDialogState ) {
					yield return null;
				}
				BackButtonController.Remove();
				yield break;
			}
			
			// The server's duel result becomes BattleResult, which LoadVsBattleScene turns into
			// BattleInfo.
			_VsStatus.State    = STATE.BATTLE;
			_VsStatus.BattleResult = WebUtil._vsDuel.result;
			
			
			main.SetWaitPanel( false );
			
			//バトルシーン開始
			StartCoroutine( LoadVsBattleScene() );
			
		}
		#endregion
		
		
		
		
		#region vs スキル者と戦ってみたぉ バトルシーンを召喚してみたぉ系列
		
		
		/// <summary>
		/// Loads the Battle scene additively, clears select-only parts and the copied box, hides
		/// characters, builds BattleInfo, and starts the battle once ReadyAnimation reports back.
		/// </summary>
		IEnumerator LoadVsBattleScene()
		{	BackButtonController.Reset(); 
			WebUtil.SetNowLodingPanel( true );
			
			var async = Application.LoadLevelAdditiveAsync( "Battle" );
			yield return async;
			yield return 0;
			
			//ボタンが残ったりしてるので消す
			HideSelecePanel();
			
			
			//生成している複製プレイヤー箱を消す
			if( _CloneBox != null ) {
				Destroy( _CloneBox );
				_CloneBox = null;
			}
			//イベントシーンのキャラクター消す
			yield return StartCoroutine( HideCharacter() );
			// The target is cleared once the battle scene is being prepared.
			_SelectedTarget = null;
			
			//■ ∴set「バトル情報」
			_VsStatus.State = STATE.BATTLE;
			// BattleInfo is built from the result held in the status, so OnButtonDuel must have
			// set it.
			_VsStatus.BattleInfo = Sollavo.Lib.Battle.Util.MakeBattleInfo( _VsStatus.BattleResult, 0, 0 );
			
			// When the battle scene is ready, the loading panel closes, the menu UI is hidden and
			// the battle plays with EndBattleScene as its finish callback.
			BattleSceneTop2 top = Util.GetComponent<BattleSceneTop2>( Util.FindActive( "BattleSceneTop2", true ), true );
			top.ReadyAnimation( _VsStatus.BattleInfo
								, delegate() {
												main.SetNowLodingPanel( false );
												StartVsBattleScene();
												top.StartAnimation( EndBattleScene );
											}
			);
			
			
			
			
			
		}
		
		/// <summary>
		/// Returns four entries: a blank CharacterInfo at index 0, then one entry for each of the
		/// three card positions read from the deck.
		/// </summary>
		public List<CharacterInfo> GetEnemyCharacterInfoList( Deck deck )
		{
			
			List<CharacterInfo> CharactorInfo = new List<CharacterInfo> ();
			
			CharactorInfo.Add( new CharacterInfo() );
			

			//前中後ユニットから入れていく
			CardInfo cardInfo =  deck.GetCardInfo( 1, 1, 1 );
			CharactorInfo.Add(GetEnemyCharacterInfo(cardInfo));
			cardInfo =  deck.GetCardInfo( 1, 2, 1 );
			CharactorInfo.Add(GetEnemyCharacterInfo(cardInfo));
			cardInfo =  deck.GetCardInfo( 1, 3, 1 );
			CharactorInfo.Add(GetEnemyCharacterInfo(cardInfo));
			
			return CharactorInfo;
			
		}
		
		/// <summary>
		/// Never returns null: a missing card or an unknown character id yields a blank
		/// CharacterInfo, and only a known character sets characterType.
		/// </summary>
		public CharacterInfo GetEnemyCharacterInfo ( CardInfo cardInfo )
		{
			
			CharacterInfo characterInfo = null;
			
			if ( cardInfo != null ) {
				
				MasterDB.CardCharacter cardCharacter  = MasterDB.GetCharacterById( (int)cardInfo.characterID );
				if ( cardCharacter != null ) {
					
					characterInfo = new CharacterInfo () {
						
						characterType = cardCharacter.character_type,
						
					};
					
				} else {
					characterInfo = new CharacterInfo ();
				}
				
			} else {
				characterInfo = new CharacterInfo ();
			}
			
			return characterInfo;
			
		}
		
		
		
		
		/// <summary>
		/// Hides the 2D UI root and touch effect camera and fades out all audio over 0.1 seconds
		/// for the battle.
		/// </summary>
		void StartVsBattleScene()
		{	main.objectUIRoot2D.SetActive( false );
			main.objectTouchEffectCamera.SetActive( false );
			AudioToolkitRequest.StopAll( 0.1f );
		}
		
		/// <summary>
		/// Destroys the battle scene, restores the UI and BGM, applies HP recovery to the stored
		/// damage, and sends the result to Resolve.
		/// </summary>
		void EndBattleScene()
		{	
			
			//出した　BattleSceneを破壊
			BattleSceneTop2 bst = Util.GetComponent<BattleSceneTop2>( Util.FindActive("BattleSceneTop2", true ), true );
			bst.Clear();
			Destroy(bst.gameObject);
			
			main.objectUIRoot2D.SetActive( true );
			main.objectTouchEffectCamera.SetActive( true );
			
			//▼-------------------------------------------------
			
			AudioToolkitRequest.PlayBGM( "mm_04", false );
			
			//■ ∴set「勝ち」　　　　　　　　│win
			bool isWin = (_VsStatus.BattleInfo.Result.ResultType == BATTLE_RESULT_TYPE.WIN);
			
			//■ ∴勝敗に関わらず、リクエストして
			_VsStatus.BattleResult = _VsStatus.BattleInfo.Result;
			// The deck view receives the result before recovery is applied.
			_UseDeckConfirm.SetPlaneResult( _VsStatus.BattleResult );
            
			// Max HP per row comes from a battle player built from the deck in use.
			BattleInfoPlayer battlePlayer = Sollavo.Lib.Battle.Util.MakeBattleInfoPlayer( UserData.getUseDeck() );
			int i;
			// For hp 1000 and damage 400, recovery subtracts 100 and leaves 300; damage 50 would
			// go to -50 and is clamped to 0; damage 1000 or more is not reduced at all.
			for( i = 0; i < Deck.DECK_ROW_MAX; ++i ) {
				int hp     = battlePlayer.Characters[i].MaxHp;			//　∴(∴varable)参加者│partcipant	βattle
				int damage = _VsStatus.BattleResult.Users[0].Damage[i];	//　∴(∴varable)参加者│partcipant	βattle
				
				if( hp - damage > 0 ) {//　　　if( ∴hpminus倍率             > 0 )
					_VsStatus.BattleResult.Users[0].Damage[i] = damage - (int)( hp * RECOVER_HP_RATE );
					if( _VsStatus.BattleResult.Users[0].Damage[i] < 0 ) {//　if( ∴ダメージ（インデックス：１）　        < 0 )
						_VsStatus.BattleResult.Users[0].Damage[i] = 0;
					}
				}
			}
			
			// Result and record are serialized with LitJson after the recovery loop, and the
			// record's HighDamage is sent as the maximum damage.
			string battleResultStr = JsonMapper.ToJson( _VsStatus.BattleInfo.Result );
			string battleRecordStr = JsonMapper.ToJson( _VsStatus.BattleInfo.Record );
			int    highDamage = _VsStatus.BattleInfo.Record.HighDamage;
			
			StartCoroutine( Resolve( isWin, battleResultStr, battleRecordStr, highDamage ) );
		}
		
		
		
		/// <summary>
		/// バトル結果をサーバーに送信して、勝敗に応じて次の処理を行う
		/// </summary>
		IEnumerator Resolve( bool isWin, string result, string record, int maxDamage )
		{	WebFunc.VersusResolve( isWin ? 1 : 0, result, record, maxDamage );
			// Win is sent as 1 and loss as 0; the response is parsed into WebUtil._vsResolve and
			// stored in the status.
			while( WebUtil.WaitCheck( true ) ) {
				yield return null;
			}
			int code = WebUtil.ResponseDataJson<ResVersusResolve>( ref WebUtil._vsResolve );
			if( code != 0 ) {
				WebUtil.SetWaitPanel( false );
				main.SetErrorDialog( code );
				while( main.ErrorDialogState ) {
					yield return null;
				}
				yield break;
			}
			
			
			// A failed resolve shows the error dialog and stops, leaving the screen as it is.
			_VsStatus.SetResolve( WebUtil._vsResolve );
			
			WebUtil.SetWaitPanel( false );
			
			
			
			// A win returns to SELECT and hides select parts; a loss plays BattleLose and then
			// goes back to the top.
			if( isWin ) {//　　　if( ∴isWin              )
				_VsStatus.State = STATE.SELECT;
				HideSelecePanel();
				
				// When the server reports the run finished, the Complete animation leads into
				// End(true), skipping the retire animation.
				if( WebUtil._vsResolve.end ) {//　　　if( ∴res.end                          )
					_VsSelectPanel.SetDisp( false );
					//コンプリート演出
					Anime.Complete anime = new Anime.Complete( this );
					
					StartCoroutine( anime.Play( delegate() {
						StartCoroutine(  End( true ) );
					} ) );
				}else {
					//使ってるデッキの表示を変更
					//カードにあるデータにプレイヤーから送られたデータをmergeしてsetし直し
					_UseDeckConfirm.Setup( UserData.getUseDeck(), _VsStatus.BattleResult );
					// Otherwise the round advances, the deck view is refreshed and shown, and the
					// HP recovery animation leads into WinAndNextBattle.
					_VsStatus.StepUpRound();
					_VsSelectPanel.SetDisp( false );
					_UseDeckConfirm.Show();
					_UseDeckConfirm.HpRecoverAnimeStart( _VsStatus.BattleInfo.Users[0].Character,
					                                   delegate()
					                                   {
															//アニメーション終われば次のターゲットリストを
															StartCoroutine( WinAndNextBattle() );
					                                   }, null
					);
				}
			} else {
				//負けたら演出後トップ画面に戻る
				Anime.BattleLose anime = new Anime.BattleLose( this );
				// The top screen is reached only after the lose animation ends.
				StartCoroutine( anime.Play( delegate() {
					StartCoroutine( BackTopScreen() );
				} ) );
			}
		}
		
		/// <summary>
		/// 戦闘に勝ったときに行われる一連の流れ
		/// </summary>
		/// <returns>The and next battle.</returns>
		IEnumerator WinAndNextBattle()
		{
			//相手リスト再取得
			WebFunc.VersusList();
			// Fetches a fresh target list after a win, with the same error handling as
			// SetVsSelectList.
			while( WebUtil.WaitCheck( true ) ) {
				yield return null;
			}
			
			int code = WebUtil.ResponseDataJson<ResVersusList>( ref WebUtil._vsList );
			if( code != 0 ) {
				_VsSelectPanel.SetActivePlayerList( false );
				
				main.SetWaitPanel( false );
				main.SetNowLodingPanel( false );
				main.SetErrorDialog( code );
				while( main.ErrorDialogState ) {
					yield return null;
				}
				yield break;
			}
			//相手リスト表示
			_VsSelectPanel.SetListDisp( WebUtil._vsList );
			while( !_VsSelectPanel.IsListLoadEnd ) {
				yield return null;
			}

			
			
			//カメラ演出して　終わったらリストアニメ
			Anime.BattleWin anime = new Anime.BattleWin( this );
			
			// BattleWin receives the high score flag from the resolve response; afterwards the
			// list animation runs and rebinds the back key to retire.
			StartCoroutine(
				anime.Play( WebUtil._vsResolve.isHighscore , 
					delegate() {
						//対戦相手リストを表示するアニメーションをする
						
						
						Anime.ListDisp listDispAnim = new Anime.ListDisp( this );
						StartCoroutine(
							listDispAnim.Play(
								_RetireBtnPos
								, _DeckBtnPos
								, delegate() {
									BackButtonController.Reset();
									BackButtonController.SetTarget( this.gameObject, "OnButtonRetire" );
								}
							)
						);	
						
					} 
				)
			);
			
		}
		
		
		/// <summary>
		/// 報酬ダイアログを表示する
		/// </summary>
		/// <param name="resolve">Resolve APIの応答</param>
		public void ShowRewardResultDialog( ResVersusResolve resolve )
		{	
			// Fills the reward panel from a resolve response, shows it and plays WinRewardAnim.
			main.SetWaitPanel( false );
			
			//後は見えるようにするだけ
			_RewardPanel.Set( resolve );
			_ObjDialogReward.SetActive( true );
			Animation anime = _ObjDialogReward.GetComponent<Animation>();
			anime.Play( "WinRewardAnim" );
		}
		
		/// <summary>
		/// Plays the exit clip, waits a frame, then polls until it stops before hiding the dialog
		/// and calling _RewardEndAction.
		/// </summary>
		IEnumerator EndReward()
		{
			//■ ∴set「抜けるとき再生されるアニメーション」
			Animation anime = _ObjDialogReward.GetComponent<Animation>();
			anime.Play( "WinRewardAnimOut" );
			
			yield return 0;
			
			while( anime.IsPlaying( "WinRewardAnimOut" ) ) {
				yield return 0;
			}
			
			_ObjDialogReward.SetActive( false );
			
			if( _RewardEndAction != null ) {
				_RewardEndAction();
			}
		}
		
		#endregion
		
		
		
		
		/// <summary>
		/// Sends the retire request, waits on Base.WaitCheck, reads the response and closes the
		/// wait panel.
		/// </summary>
		public IEnumerator Retire()
		{	Sollavo.Lib.Web.Api.Versus.Retire.Request();
			while( Sollavo.Lib.Web.Api.Base.WaitCheck( true ) ) {
				yield return null;
			}
			
			int code = Sollavo.Lib.Web.Api.Versus.Retire.Receive();
			
			main.SetWaitPanel( false );
		}
		
		
		
		
		
		
		
		
		#region サーバー控置　サーバー処理                              ＊
			/// <summary>
			///
			/// </summary>
			/// <param name="statusResponse">vs取得値。</param>
			public IEnumerator Restore( Sollavo.Lib.Web.Api.Versus.Status.ResponseJson statusResponse )
			{
				//status.status 1:対戦相手未決+verusActive	3:対戦相手決定
				if( statusResponse.status == 1 || statusResponse.status == 3) //　　　if( ∴ステータス．ステータス == 1||ステータス．ステータス == 3)
					;else
						yield break;
				

				// Any other status leaves before this point; from here the back key is disabled
				// and the loading panel shown.
				BackButtonController.SetTarget( null, string.Empty );
				
				main.SetNowLodingPanel( true );
				
				yield return null;
				
				//■ ∴VSステータスで、vs「ステータス」」初期化
				_VsStatus.Init( statusResponse );
				
				// Menu state is set before the menu reset.
				main.state = 8;
				main.mainObj.MenuReset( true, false );
				
				// Status 1 does the full load, target list included, and then plays the same
				// Start, RoundStart and ListDisp chain as VsStartPre.
				if( statusResponse.status == 1 ) {
					//VsシーンのfindActiveが動作しないとメニューパネルのUIサイズが0になって操作できなくなる
					//VsシーンのinitでVsステータスのアクセスが入るのが原因
					yield return StartCoroutine( LoadVsScene() );
					// Runs after LoadVsScene has built _VsSelectPanel in SetVsSelectDisp.
					_VsSelectPanel.SetDisp( true );
					
					Anime.Start startAnime = new Anime.Start( this );
					StartCoroutine( startAnime.Play( _ObjMenuSelect,
						delegate()
						{
							Anime.RoundStart roundStartAnim = new Anime.RoundStart( this );
							StartCoroutine(
							 roundStartAnim.Play( delegate()
							 {
								Anime.ListDisp listDispAnim = new Anime.ListDisp( this );
								StartCoroutine(
									listDispAnim.Play( _RetireBtnPos
													, _DeckBtnPos
													, delegate()
													 {	//リスト表示アニメ終了時にバックボタン設定
														BackButtonController.Reset();
														BackButtonController.SetTarget( this.gameObject, "OnButtonRetire" );
													 }
									)
								);
							 } )
							);
						}
					) );
				} else if( statusResponse.status == 3 ) {
					// Status 3 loads without the list, hides the player list, closes both panels
					// and, after the Start animation, settles the run through End with isCompleted
					// false.
					yield return StartCoroutine( LoadVsScene( false ) );
					_VsSelectPanel.SetDisp( true );
					_VsSelectPanel.SetActivePlayerList( false );
					main.SetNowLodingPanel( false );
					main.SetWaitPanel( false );
					Anime.Start startAnime = new Anime.Start( this );
					StartCoroutine( startAnime.Play( _ObjMenuSelect, delegate()
					{	StartCoroutine( End() );
					} ) );
				}
			}
		#endregion
		
		
	}
}
