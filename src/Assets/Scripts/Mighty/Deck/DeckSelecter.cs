/*
 * Drives a deck selection window: the caller runs Init once, then SetUp or SetUpAndActive with
 * limit, quest and currency data, a deck dictionary keyed from 1 and an optional Mate, which picks
 * the normal or mate page list and fills one DeckObject page per deck. Swipes and the arrow
 * buttons move a zero-based _selectDeckId through the ScrollPage, and each move refreshes the
 * arrows, the deck number, the OK/disabled buttons (via the limit Checker) and the team rank
 * sprite. Boost item toggles and key item confirmation panels share the same object. OK saves the
 * chosen index to PlayerPrefs and passes the deck's deck_id and the three boost flags to the
 * OkAction callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sollavo.Lib.Battle;
using Sollavo.Lib.Limit.Deck;

public class DeckSelecter : MonoBehaviour 
{
	/// <summary>
	/// Name given to each added deck page, zero-padded to two digits: number 4 becomes "Deck_04".
	/// </summary>
	public const string DECK_OBJ_NAME = "Deck_{0:00}";
	/// <summary>
	/// Formats the deck total label, so 5 decks show as "/5".
	/// </summary>
	public const string DECK_NUM_ALL_FORMAT = "/{0}";
	
	/// <summary>
	/// PlayerPrefs key under which OnButtonOk stores the zero-based index of the last confirmed
	/// deck.
	/// </summary>
	private const string KEY_DEFAULT_SELECT_DECK_ID = "DeckSelecterDefaltDeckId";
	
	// PreFab.
	public GameObject deckPreFab;//!< デッキ
	/// <summary>
	/// Prefab cloned for mate pages; deckPreFab is cloned for normal pages.
	/// </summary>
	public GameObject deckPreFabMate;//!< メイトデッキー
	
	// Window.
	private GameObject _frameObj;
	/// <summary>
	/// Frame shown for limited decks; SwitchUseFrame currently always hides it and shows _frameObj.
	/// </summary>
	private GameObject _frameLimitObj;
	private UILabel _limitLabel;
	private GameObject _limitSelfObj;
	private UILabel _limitSelfLabel;
	private UILabel _limitSelfValueLabel;

	// DISP_NUM.
	private UILabel _deckSelNumLabel;
	private UILabel _deckAllNumLabel;

	// STATUS.
	private UILabel _hpLabel; //!< HP
	private GameObject _hpSkillObj; //!< HP(SKILL UP)
	private UILabel _hpUpLabel; //!< HP(SKILL UP)
	private UILabel _atkLabel; //!< ATK
	private GameObject _atkSkillObj; //!< ATK(SKILL UP)
	private UILabel _atkUpLabel; //!< ATK(SKILL UP)
	private UILabel _skillTextLabel; //!< SKILL LABEL

	// Button.
	private GameObject _btnSelectRight;
	private GameObject _btnSelectLeft;
	private GameObject _btnBack;
	private GameObject _btnOk;
	private GameObject _btnOff;

	// Deckリスト.
	private GameObject _deckListObj;
	private GameObject _deckListObjMate;
	private GameObject _offsetObj;
	private GameObject _offsetObjMate;
	private UIGrid _grid;
	private UIGrid _gridMate;
	private ScrollPage _scrollPage;
	private ScrollPage _scrollPageMate;

	// Back.
	private Action _backAction;
	// Ok.
	private OkAction _okAction;

	// Deck情報.
	private Dictionary<int, Deck> _deckDic;
	/// <summary>
	/// Zero-based deck index; SetUp derives it from the user's deck_id, OnButtonOk stores it.
	/// </summary>
	private int _defaultDeckId;
	/// <summary>
	/// Zero-based index of the shown page; the deck dictionary key for the same deck is this plus
	/// one.
	/// </summary>
	private int _selectDeckId;
	/// <summary>
	/// Stored with _limitValue for the Checker; IsUsableBoost also reads it.
	/// </summary>
	private int _limitType;
	private int _limitValue;
	private int _questType;
	/// <summary>
	/// Rebuilt in SetUp from the limit type and value; SetLimitDisp asks it whether the active deck
	/// passes.
	/// </summary>
	private Sollavo.Lib.Limit.Deck.Checker _Cheker;
	/// <summary>
	/// Reset to false in Init and not read again by this class.
	/// </summary>
	private bool _isUsePartner;

	/// <summary>
	/// Pages of the normal list, in transform order under Offset, with pages added later by
	/// CreateNotEnoughDeckObjects appended after them.
	/// </summary>
	private List<DeckObject> _deckObjects;
	private List<DeckObject> _deckObjectsMate;
	private List<GameObject> _cardErrorFaces;
	/// <summary>
	/// Points at either _deckObjects or _deckObjectsMate, as chosen by SwitchUseMate; the shared
	/// list for every index-based page lookup.
	/// </summary>
	private List<DeckObject> _activeDeckObjects;
	/// <summary>
	/// Page currently shown; valid only after SetUp has run SwitchUseMate and filled the list up to
	/// _selectDeckId.
	/// </summary>
	public DeckObject ActiveDeckObject{
		get{
			return _activeDeckObjects[_selectDeckId];
		}
	}
	/// <summary>
	/// Deck bound to the shown page by DeckObject.SetCharacters.
	/// </summary>
	private Deck ActiveDeck{
		get{
			return _activeDeckObjects[_selectDeckId].Deck;
		}
	}
	/// <summary>
	/// Scroll view of the active list; Update, Back and OK check its IsMove flag.
	/// </summary>
	private ScrollPage _activeScroll;
	
	public List<GameObject> ErrorFaces{
		get{ return _cardErrorFaces; }
	}
	public GameObject LimitSelfObject{
		get{ return _limitSelfObj; }
	}
	public UILabel LimitLabel{
		get{ return _limitLabel; }
	}

	// Error Root.
	private GameObject _errorRootObj;

	// スワイプ
	private Swipe _Swipe;

	// メイト
	private Mate _mate;
	/// <summary>
	/// True when SetUp received a non-null Mate; decides which list CreateNotEnoughDeckObjects
	/// grows.
	/// </summary>
	private bool _isMate;
	private bool _isLimited;
	/// <summary>
	/// Sum of ATK, DEF and HP of the last deck passed to ChangeRank, kept for the team rank popup.
	/// </summary>
	private int totalStatus;

	// ブースト選択
	// 無償状態=表示する　有償状態=表示しない
	/* On. 選択
	 * Off. 非選択
	 * Empty．所持0*/
	private bool _useBoostHp;
	/// <summary>
	/// Boost flags start false in SetUp, flip on a tap only when at least one item is owned, and
	/// are passed to OkAction.
	/// </summary>
	private bool _useBoostAp;
	private bool _useBoostSc;
	private int boostHpNum;
	private int boostApNum;
	private int boostScNum;

	/// <summary>
	/// False for limit type 900 and for quest type -1 or 11; this decides whether the boost buttons
	/// get handlers and how BoostItemDispReset draws them.
	/// </summary>
	private bool IsUsableBoost
	{
		get
		{
			if (_limitType == 900)
			{
				return false;
			}
			if (_questType == -1 || _questType == 11)
			{
				return false;
			}
			return true;
		}
	}

	// 条件等の後ソートのためのデータ
	private int _UseCurrencyId;
	/// <summary>
	/// Key item cost shown in the confirmation text and subtracted from the owned count for the
	/// "after" value.
	/// </summary>
	private int _UseCurrencyNum;
	private string _AreaName;

	/// <summary>
	/// Looked up lazily on the first BoostItemSetUp and reused after that.
	/// </summary>
	private GameObject _BoostItemPanel;

	/// <summary>
	/// Callback saved by ShowKeyItemConfirm and run only when Yes is pressed.
	/// </summary>
	private Action ConfirmEndAction;

	// チームレートポップアップ
	private GameObject _panelTeamRank;

	#region Event.
	public void Start()
	{
	}
	
	/// <summary>
	/// Registers this object with the back button controller so the device back key calls
	/// OnButtonBack; OnButtonBack and OnButtonOk remove it again.
	/// </summary>
	private void OnEnable()
	{
		BackButtonController.SetTarget(this.gameObject, "OnButtonBack");
	}
	
	/// <summary>
	/// Runs every frame: error faces are hidden while the page scrolls and shown when it stops,
	/// then any swipe is turned into a page step.
	/// </summary>
	public void Update()
	{
		// エラー処理
		if( _activeScroll != null && _errorRootObj != null ){
			if( _activeScroll.IsMove ){
				_errorRootObj.SetActive(false);
			}else{
				_errorRootObj.SetActive(true);
			}
		}

		// スワイプ処理
		if (_Swipe == null)
		{
			// Swipe is created in Init, so this exits until Init has run.
			return;
		}
		// A rightward swipe shows the previous deck and a leftward swipe shows the next one,
		// matching how the content moves under the finger.
		if (_Swipe.isSwipe())
		{
			// 横方向
			if (_Swipe.isSwipeRight())
			{
				OnButtonDeckLeft();
			}
			else if (_Swipe.isSwipeLeft())
			{
				OnButtonDeckRight();
			}
			// Clears the stored direction so a single swipe moves at most one page.
			_Swipe.ResetDirection();
		}
	}
	#endregion

	#region Init.
	/// <summary>
	/// Must run before SetUp: it caches the UI children by path, wraps each existing child of
	/// DeckList/Offset in a DeckObject, and collects the CardError children for error animations.
	/// </summary>
	public void Init()
	{
		// オブジェクトの取得.
		GameObject windowObj = gameObject.transform.Find("Window").gameObject;
		// Frame.
		_frameObj = windowObj.transform.Find("Frame").gameObject;
		// The limited frame and its condition labels are cached here; LimitLabel and
		// LimitSelfObject expose them to other code.
		_frameLimitObj = windowObj.transform.Find("Frame_Limited").gameObject;
		_limitLabel = _frameLimitObj.transform.Find("Conditions/LabelLeft").gameObject.GetComponent<UILabel>();
		_limitSelfObj = _frameLimitObj.transform.Find("Conditions/LabelRight").gameObject;
		_limitSelfLabel = _frameLimitObj.transform.Find("Conditions/LabelRight/Case02").gameObject.GetComponent<UILabel>();
		_limitSelfValueLabel = _frameLimitObj.transform.Find("Conditions/LabelRight/Case02Num").gameObject.GetComponent<UILabel>();
		// DISP_NUM.
		_deckSelNumLabel = windowObj.transform.Find("DeckNum/LabelDeckNum").gameObject.GetComponent<UILabel>();
		_deckAllNumLabel = windowObj.transform.Find("DeckNum/LabelDeckNumAll").gameObject.GetComponent<UILabel>();
		// Button.
		_btnSelectRight = windowObj.transform.Find("Bg_Selecter/btn_right").gameObject;
		_btnSelectLeft = windowObj.transform.Find("Bg_Selecter/btn_left").gameObject;
		_btnBack = windowObj.transform.Find("Button_Back").gameObject;
		_btnOk = windowObj.transform.Find("Button_Ok").gameObject;
		_btnOff = windowObj.transform.Find("Button_Off").gameObject;
		
		_deckListObj = windowObj.transform.Find("DeckList").gameObject;
		_offsetObj = _deckListObj.transform.Find("Offset").gameObject;
		_grid = _offsetObj.GetComponent<UIGrid>();
		_scrollPage = _offsetObj.GetComponent<ScrollPage>();

		// Swipe is added on demand so Update always has a component to poll.
		_Swipe = _offsetObj.GetComponent<Swipe>();
		if (_Swipe == null)
		{
			_Swipe = _offsetObj.AddComponent<Swipe>();
		}

		SetConstLabels();
		
		// 初期化.
		_defaultDeckId = PlayerPrefsManager.GetInt(KEY_DEFAULT_SELECT_DECK_ID);
		// Callbacks and limits are cleared so nothing from an earlier session fires before SetUp
		// supplies new values.
		_backAction = null;
		_okAction = null;
		_limitType = 0;
		_limitValue = 0;
		_isUsePartner = false;

		_UseCurrencyId = 0;
		_UseCurrencyNum = 0;
		_AreaName = string.Empty;

		// Pages already in the scene are wrapped in hierarchy order, so index 0 is the first
		// child; this order must match the deck order.
		_deckObjects = new List<DeckObject>();
		foreach(Transform trans in _offsetObj.transform){
			DeckObject deckObj = new DeckObject();
			deckObj.Init(trans.gameObject, false);
			_deckObjects.Add(deckObj);
		}
		// The children of CardError become the error faces that ErrorFaces exposes and
		// AnimationReset rewinds.
		_errorRootObj = Util.Find(windowObj, "CardError");
		_cardErrorFaces = new List<GameObject>();
		foreach(Transform trans in _errorRootObj.transform){
			_cardErrorFaces.Add(trans.gameObject);
		}

		// Placeholder checker with limit 0/0; SetUp replaces it before any deck is checked.
		_Cheker = new Checker(0, 0, this);

		// Team rank detail popup starts hidden and opens only through OnButtonTeamRank.
		_panelTeamRank = Util.Find(this.gameObject, "Panel(TeanRankDetail)");
		_panelTeamRank.SetActive(false);
		main.SetButtonMessage( Util.Find(this.gameObject, "TeamRank"),	"OnButtonTeamRank", this.gameObject );

	}
	/// <summary>
	/// Fills the fixed title, number and button captions from MasterDB message codes; the disabled
	/// OK button shows the same "OK" text as the active one.
	/// </summary>
	private void SetConstLabels()
	{
		// フレーム
		this.GetComponent<DeckSelecter>().gameObject.FindAndGetComponent<UILabel>("Window/Frame/LabelTitle").text = 
			MasterDB.GetMessageDeckByCode("TITLE_DECK_SELECT");

		// タイトル
		this.GetComponent<DeckSelecter>().gameObject.FindAndGetComponent<UILabel>("Window/Frame/LabelTitle").text = 
			MasterDB.GetMessageDeckByCode("TITLE_DECK_SELECT");
		
		// 数字
		this.GetComponent<DeckSelecter>().gameObject.FindAndGetComponent<UILabel>("Window/DeckNum/LabelDeck").text = 
			MasterDB.GetMessageDeckByCode("DECK_SELECT_LABEL_NUMBER");
		
		// キャンセルボタン
		this.GetComponent<DeckSelecter>().gameObject.FindAndGetComponent<UILabel>("Window/Button_Back/label").text = 
			MasterDB.GetMessageButtonByCode("BACK");

		// 決定ボタン
		this.GetComponent<DeckSelecter>().gameObject.FindAndGetComponent<UILabel>("Window/Button_Ok/label").text = 
			MasterDB.GetMessageButtonByCode("OK");

		// 決定不可ボタン
		this.GetComponent<DeckSelecter>().gameObject.FindAndGetComponent<UILabel>("Window/Button_Off/label").text = 
			MasterDB.GetMessageButtonByCode("OK");
	}
	#endregion

	#region Method.
	/// <summary>
	/// Chooses the mate or normal scroll view and page list from whether a Mate was given and hides
	/// the normal DeckList in mate mode; every later page lookup goes through the chosen list.
	/// </summary>
	private void SwitchUseMate()
	{
		_isMate = (_mate != null);
		if(_isMate){
			_activeScroll = _scrollPageMate;
			_activeDeckObjects = _deckObjectsMate;
			_deckListObj.SetActive(false);
		}else{
			_activeScroll = _scrollPage;
			_activeDeckObjects = _deckObjects;
			_deckListObj.SetActive(true);
		}
	}
	/// <summary>
	/// Always shows the plain frame and hides the limited frame.
	/// </summary>
	private void SwitchUseFrame()
	{
		_frameObj.SetActive(true);
		_frameLimitObj.SetActive(false);

	}
	/// <summary>
	/// Order matters: the checker and mate mode are set first, the deck dictionary next, then pages
	/// are created and filled, and only after that is the default deck selected and the display
	/// refreshed.
	/// </summary>
	public void SetUp(int limitType, int limitValue, int questType, int useCurrencyId = 0, int useCurrencyNum = 0, string areaName = "", 
			Dictionary<int, Deck> deck = null, Mate mate = null, OkAction okAction = null, Action backAction = null)
	{
		// Stored before the Checker is built and before BoostItemSetUp reads them through
		// IsUsableBoost.
		_limitType = limitType;
		_limitValue = limitValue;
		_questType = questType;

		// 制限条件を満たしているかチェック

		SwitchUseFrame();
		// The Checker receives this selecter so it can use the exposed labels and error faces.
		_Cheker = new Checker(limitType, limitValue, this);

		_UseCurrencyId = useCurrencyId;
		_UseCurrencyNum = useCurrencyNum;
		_AreaName = areaName;

		// Mate mode must be decided before SetCardFaces, which grows and fills whichever list
		// SwitchUseMate chose.
		_mate = mate;
		SwitchUseMate();

		_okAction = okAction;
		_backAction = backAction;
		// With no dictionary passed, the user's own decks are used.
		if(deck == null){
			_deckDic = UserData.userData.deck;
		}
		else{
			_deckDic = deck;
		}
		// Adds missing pages and binds each deck to its page, so _activeDeckObjects holds at least
		// _deckDic.Count entries before any indexing below.
		SetCardFaces( questType );
		
		// The user's deck_id is one-based and the index is zero-based: deck_id 3 gives index 2; an
		// index past the end falls back to 0.
		_defaultDeckId = UserData.userData.info.deck_id - 1;
		if(_defaultDeckId >= _deckDic.Count){
			_defaultDeckId = 0;
		}
		// The scroll view gets one page per deck and jumps straight to the default page with no
		// animation.
		_activeScroll.SetBannerNum(_deckDic.Count);
		_activeScroll.SetPosSuddenly(_defaultDeckId);
		// ChangeRank uses key index+1, so with index 2 it shows deck 3's rank.
		_selectDeckId = _defaultDeckId;

		// チームランクの表示
		ChangeRank( _deckDic[ _selectDeckId + 1]);

		// ブースト選択(2016.10.04)
		_useBoostHp = false;
		// Boost choices never carry over from an earlier session.
		_useBoostAp = false;
		_useBoostSc = false;
		BoostItemSetUp();

		// Only the selected page is switched on here; page steps later decide which neighbours
		// stay active.
		_activeDeckObjects[_selectDeckId].SetActive(true);
		SetDeckAllNumDisp();
		SetSelectArrowDisp();
		SetDeckInfoDisp();
	}
	/// <summary>
	/// Same as SetUp, then shows the window with the key item panels hidden and rewinds the error
	/// face tweens.
	/// </summary>
	public void SetUpAndActive(int limitType, int limitValue, int questType, int useCurrecyId = 0, int useCurrencyNum = 0, string areaName = "",
			Dictionary<int, Deck> deck = null, Mate mate = null, OkAction okAction = null, Action backAction = null)
	{
		SetUp(limitType, limitValue, questType, useCurrecyId, useCurrencyNum, areaName, deck, mate, okAction, backAction);
		gameObject.SetActive(true);
		Util.Find(this.gameObject, "Window").SetActive(true);
		Util.Find(this.gameObject, "Panel(KeyMessage)").SetActive(false);
		Util.Find(this.gameObject, "MessagePlay").SetActive(false);
		Util.Find(this.gameObject, "MessageBuy").SetActive(false);

		// エラー面.
		AnimationReset();
	}
	/// <summary>
	/// The selected deck decides which of the two OK buttons shows: the working one when
	/// SetLimitDisp passes, the disabled one otherwise.
	/// </summary>
	private void SetDeckInfoDisp()
	{
		if( SetLimitDisp() ){
			_btnOk.SetActive(true);
			_btnOff.SetActive(false);
		}else{
			_btnOk.SetActive(false);
			_btnOff.SetActive(true);
		}
		SetDeckNumberDisp();
	}
	/// <summary>
	/// Fails when the deck has no main card at position 1 or when the Checker rejects the deck with
	/// the current mate; both checks always run.
	/// </summary>
	private bool SetLimitDisp()
	{
		bool doneFlag = true;
		Deck deck = ActiveDeck;
		CardInfo cInfo = deck.GetMainCardInfo(1);
		if( cInfo == null ){
			doneFlag = false;
		}
		if( _Cheker.Done(ActiveDeck, _mate) ){
		}else{
			doneFlag = false;
		}
		return doneFlag;
	}
	/// <summary>
	/// With 5 decks the label reads "/5".
	/// </summary>
	private void SetDeckAllNumDisp()
	{
		_deckAllNumLabel.text = string.Format(DECK_NUM_ALL_FORMAT, _deckDic.Count);
	}
	private void SetDeckNumberDisp()
	{
		// Shown one-based: index 0 displays as "1".
		_deckSelNumLabel.text = (_selectDeckId+1).ToString();
	}
	private void SetDeckStatusDisp()
	{
		Deck deck = ActiveDeck;
		_hpLabel.text = deck.GetTotalHp().ToString();
		int hpSkillValue = 0;
		if(hpSkillValue < 1 ){
			_hpSkillObj.SetActive(false);
		}else{
			_hpSkillObj.SetActive(true);
			_hpUpLabel.text = hpSkillValue.ToString();
		}
		_atkLabel.text = deck.GetTotalAtk().ToString();
		int atkSkillValue = 0;
		if(atkSkillValue < 1 ){
			_atkSkillObj.SetActive(false);
		}else{
			_atkSkillObj.SetActive(true);
			_atkUpLabel.text = atkSkillValue.ToString();
		}
		CardInfo cInfo = deck.GetCardInfo(1, 1, 1);
		if( cInfo != null ){
		}
	}
	/// <summary>
	/// With 5 decks, index 0 hides the left arrow and index 4 hides the right one; both show in
	/// between.
	/// </summary>
	private void SetSelectArrowDisp()
	{
		// 表示/非表示.
		_btnSelectLeft.SetActive(_selectDeckId > 0);
		_btnSelectRight.SetActive(_selectDeckId < _deckDic.Count-1);
	}
	/// <summary>
	/// Page index i shows the deck under key i+1; when a key is missing its page keeps whatever it
	/// showed before.
	/// </summary>
	private void SetCardFaces(int questType)
	{
		CreateNotEnoughDeckObjects();
		for(int index=0,max= _deckDic.Count;index<max;index++){
			Deck deck = null;
			// The loop runs over the dictionary count, so keys are expected to run from 1 to
			// Count.
			if( _deckDic.TryGetValue(index + 1, out deck) ){
				_activeDeckObjects[index].SetCharacters( questType, deck, _mate);
			}
		}
	}
	/// <summary>
	/// Grows the active list until it has one page per deck and never removes pages; a list already
	/// as long as the dictionary is left alone.
	/// </summary>
	private void CreateNotEnoughDeckObjects()
	{
		if (_isMate){
			int currentMax = _deckObjectsMate.Count;
			// With 3 pages and 5 decks, ii runs 1..2, creating "Deck_04" and "Deck_05" at x =
			// cellWidth*3 and cellWidth*4, right after the existing pages.
			for(int ii=1,max= _deckDic.Count-currentMax;ii<=max;ii++)
			{
				GameObject deckObj = AddDeckPrefab(deckPreFabMate, _deckObjectsMate, currentMax + ii, true);
				deckObj.transform.parent = _offsetObjMate.transform;
				deckObj.transform.localPosition = new Vector3( _gridMate.cellWidth * (currentMax + ii-1), 0f, 0f);
				deckObj.transform.localScale = Vector3.one;
			}
		}else{
			// Same growth for the normal list, placed under Offset using the normal grid's cell
			// width.
			int currentMax = _deckObjects.Count;
			for(int ii=1,max= _deckDic.Count-currentMax;ii<=max;ii++){
				GameObject deckObj = AddDeckPrefab(deckPreFab, _deckObjects, currentMax + ii, false);
				deckObj.transform.parent = _offsetObj.transform;
				deckObj.transform.localPosition = new Vector3( _grid.cellWidth * (currentMax + ii-1), 0f, 0f);
				deckObj.transform.localScale = Vector3.one;
			}
		}
	}
	/// <summary>
	/// Clones the prefab, names it by page number, wraps it in a DeckObject and appends it to the
	/// given list; the caller parents and places the clone.
	/// </summary>
	private GameObject AddDeckPrefab(GameObject prefab, List<DeckObject> list, int number, bool isMate = false)
	{
		GameObject deckObj = Instantiate(prefab) as GameObject;
		deckObj.name = string.Format(DECK_OBJ_NAME, number);
		DeckObject deckObject = new DeckObject();
		deckObject.Init(deckObj, isMate);
		list.Add(deckObject);
		return deckObj;
	}
	/// <summary>
	/// Rewinds the TweenColor on every error face so the next error animation starts from the
	/// beginning; each face is expected to carry that component.
	/// </summary>
	private void AnimationReset()
	{
		foreach(GameObject cardFace in _cardErrorFaces){
			TweenColor tween = cardFace.GetComponent<TweenColor>();
			tween.Reset();
		}
	}

	// left.
	public void OnButtonDeckLeft() {
		// Stops at the first deck; the page only changes if the scroll view accepts the step.
		if(_selectDeckId <= 0){
			return;
		}
		// After the step the new page and the one just left (index+1) stay active while every
		// other page is switched off.
		if(_activeScroll.SetBeforePos()){
			_selectDeckId--;
			SetSelectArrowDisp();
			SetDeckInfoDisp();
			for(var idx=0;idx<_activeDeckObjects.Count;idx++)
			{
				// Example: moving from 3 to 2 keeps pages 2 and 3 on during the scroll.
				bool isActive = (_selectDeckId == idx || (_selectDeckId+1) == idx);
				_activeDeckObjects[idx].SetActive(isActive);
			}
		}
		// チームランクの表示
		ChangeRank( _deckDic[ _selectDeckId + 1] );
	}

	// right.
	public void OnButtonDeckRight() {
		// Stops at the last deck, index Count-1.
		if(_selectDeckId >= _deckDic.Count-1){
			return;
		}
		// Mirror of the left step: the new page and the one just left (index-1) stay active.
		if(_activeScroll.SetNextPos()){
			_selectDeckId++;
			SetSelectArrowDisp();
			SetDeckInfoDisp();
			for(var idx=0;idx<_activeDeckObjects.Count;idx++)
			{
				bool isActive = (_selectDeckId == idx || (_selectDeckId-1) == idx);
				_activeDeckObjects[idx].SetActive(isActive);
			}
		}
		// チームランクの表示
		ChangeRank( _deckDic[ _selectDeckId + 1] );
	}

	// Back.
	public void OnButtonBack() {
		// Input is ignored while a page is still scrolling.
		if( _activeScroll != null && _activeScroll.IsMove ){
			return;
		}
		// Unregisters the back key target before hiding, then runs the caller's back callback, if
		// any.
		BackButtonController.Remove();

		this.gameObject.SetActive(false);
		if(_backAction != null){
			_backAction();
		}
	}
	
	// Ok.
	public void OnButtonOk() {
		// Input is ignored while scrolling, so the chosen deck always matches the page that has
		// settled.
		if( _activeScroll != null && _activeScroll.IsMove ){
			return;
		}
		// The index is stored so a later Init reads it back from PlayerPrefs.
		_defaultDeckId = _selectDeckId;
		PlayerPrefsManager.SetInt(KEY_DEFAULT_SELECT_DECK_ID, _defaultDeckId);
		PlayerPrefsManager.Save();

		// The window is not hidden here; that is left to the OK callback.
		BackButtonController.Remove();

		// Passes the shown deck's deck_id, not the page index, along with the three boost choices.
		if(_okAction != null){
			_okAction(_activeDeckObjects[_selectDeckId].DeckId,
					  _useBoostHp, _useBoostAp, _useBoostSc);
		}
	}
	
	// TeamRank詳細.
	private void OnButtonTeamRank()
	{
		// The popup gets the totalStatus computed by the most recent ChangeRank.
		_panelTeamRank.GetComponent<TeamRankPopup>().Init(totalStatus);
		_panelTeamRank.GetComponent<TeamRankPopup>().Show();
	}
	
	// TeamRank画像の変更
	private void ChangeRank(Deck deck)
	{
		// チームランク取得
		totalStatus = deck.GetTotalAtk() + deck.GetTotalDef() + deck.GetTotalHp();

		// 他の友達デッキ画面を開いた時にランクが表示されるように
		MasterDB.UserBattleRank userRank = MasterDB.GetUserBattleRank(totalStatus);

		// テキスト及びランク画像をtotalStatusの値から取得したgetTotalAtkの値によって変更
		GameObject patternObj = Util.Find( this.gameObject, "Frame/TeamRank/Teamrank" );
		 
		// コンポーネントを取得
		UISprite patternObjSprite = patternObj.GetComponent<UISprite>();

		// A total of zero hides the rank sprite; otherwise the name comes from rank_id, so rank 5
		// gives "Teamrank05".
		if( totalStatus == 0 ) {
			patternObjSprite.gameObject.SetActive(false);
		} else {
			// テキスト及びランク画像をtotalStatusの値から取得したgetTotalAtkの値によって変更
			patternObjSprite.gameObject.SetActive(true);

			// レアに合わせてスプライト名を変更
			patternObjSprite.spriteName = string.Format("Teamrank{0:00}", userRank.rank_id);
		}
	}
	
	// BoostItem(2016.10.05)
	private void BoostItemSetUp()
	{
		// The panel is looked up once and cached for later setups.
		if( _BoostItemPanel == null ){
			_BoostItemPanel = Util.Find(this.gameObject, "Window/Boost");
		}

		// ブーストアイテムの所持数を取得
		boostHpNum = 0;
		// Counts start at zero, so they stay zero when the user has no boost item table.
		boostApNum = 0;
		boostScNum = 0;
		// Item 9001 goes to the HP count, 9003 to AP and 9002 to SC.
		if (UserData.userData.info.boostItem != null) {
			UserData.userData.info.boostItem.TryGetValue(9001, out boostHpNum);
			UserData.userData.info.boostItem.TryGetValue(9003, out boostApNum);
			UserData.userData.info.boostItem.TryGetValue(9002, out boostScNum);
		}

		// 有効時のみ、ボタン処理を登録
		if( IsUsableBoost ){
			// Tap handlers are bound only when boosts are usable; otherwise the three buttons get
			// empty handlers.
			main.SetButtonMessage( Util.Find(this.gameObject, "Boost/ItemHp"), "OnSelectBoostHp", this.gameObject );
			main.SetButtonMessage( Util.Find(this.gameObject, "Boost/ItemAp"), "OnSelectBoostAp", this.gameObject );
			main.SetButtonMessage( Util.Find(this.gameObject, "Boost/ItemSc"), "OnSelectBoostSc", this.gameObject );
		}
		else{
			// With empty handlers the items still show but do nothing when tapped.
			main.SetButtonMessage( Util.Find(this.gameObject, "Boost/ItemHp"), String.Empty, null);
			main.SetButtonMessage( Util.Find(this.gameObject, "Boost/ItemAp"), String.Empty, null);
			main.SetButtonMessage( Util.Find(this.gameObject, "Boost/ItemSc"), String.Empty, null);
		}

		// 表示更新
		BoostItemDispReset();
		// The panel is drawn from the current counts and choices before it is shown.
		_BoostItemPanel.SetActive(true);
	}

	/// <summary>
	/// With none owned, a tap opens the boost shop and redraws after the shop closes through the
	/// BoostItemDispReset callback; otherwise it toggles the HP choice with a different sound for
	/// on and off.
	/// </summary>
	private void OnSelectBoostHp()
	{
		// The choice is not toggled on this path, so a zero count cannot be selected.
		if( boostHpNum == 0 ){
			// ショップ開く
			ShopMenu shopMenu = main.mainObj.GetComponent<ShopMenu>();
			shopMenu.BoostShopOpen(BoostItemDispReset);
			AudioToolkitRequest.PlaySE("se_tap_01");
			return;
		}

		// 選択状態へ
		_useBoostHp = !_useBoostHp;
		// se_tap_13 plays when the item becomes selected and se_tap_01 when it is cleared.
		if( _useBoostHp ){
			AudioToolkitRequest.PlaySE("se_tap_13");
		}else{
			AudioToolkitRequest.PlaySE("se_tap_01");
		}

		// 表示更新
		BoostItemDispReset();
	}

	/// <summary>
	/// Same flow as the HP handler, using the AP count and flag.
	/// </summary>
	private void OnSelectBoostAp()
	{
		if( boostApNum == 0 ){
			// ショップ開く
			ShopMenu shopMenu = main.mainObj.GetComponent<ShopMenu>();
			shopMenu.BoostShopOpen(BoostItemDispReset);
			AudioToolkitRequest.PlaySE("se_tap_01");
			return;
		}

		// 選択状態へ
		_useBoostAp = !_useBoostAp;
		if( _useBoostAp ){
			AudioToolkitRequest.PlaySE("se_tap_13");
		}else{
			AudioToolkitRequest.PlaySE("se_tap_01");
		}

		// 表示更新
		BoostItemDispReset();
	}

	/// <summary>
	/// Same flow as the HP handler, using the SC count and flag.
	/// </summary>
	private void OnSelectBoostSc()
	{
		if( boostScNum == 0 ){
			// ショップ開く
			ShopMenu shopMenu = main.mainObj.GetComponent<ShopMenu>();
			shopMenu.BoostShopOpen(BoostItemDispReset);
			AudioToolkitRequest.PlaySE("se_tap_01");
			return;
		}

		// 選択状態へ
		_useBoostSc = !_useBoostSc;
		if( _useBoostSc ){
			AudioToolkitRequest.PlaySE("se_tap_13");
		}else{
			AudioToolkitRequest.PlaySE("se_tap_01");
		}

		// 表示更新
		BoostItemDispReset();
	}
	
	/// <summary>
	/// Re-reads the owned counts, then draws each of the three items in one of four states:
	/// unusable (Off plus label), none owned (Off plus plus icon), selected (Off plus check icon),
	/// or plain with Off hidden.
	/// </summary>
	private void BoostItemDispReset()
	{
		GameObject obj = null;
		GameObject OffObj = null;
		GameObject arrowObj = null;
		GameObject okObj = null;
		GameObject plusObj = null;

		// ブーストアイテムの所持数を取得
		if (UserData.userData.info.boostItem != null) {
			// Counts are refreshed here because this also runs as the shop-close callback, when
			// purchases may have changed them.
			UserData.userData.info.boostItem.TryGetValue(9001, out boostHpNum);
			UserData.userData.info.boostItem.TryGetValue(9003, out boostApNum);
			UserData.userData.info.boostItem.TryGetValue(9002, out boostScNum);
		}

		// HP
		obj	= Util.Find( this.gameObject, "ItemHp");
		// Each item's Off overlay holds the label, check icon and plus icon; the checks run in
		// order, so an unusable item shows the label even when the count is zero.
		OffObj	= Util.Find( obj, "Off");
		arrowObj = Util.Find( OffObj, "Label");
		okObj	= Util.Find( OffObj, "CheckIcon");
		plusObj	= Util.Find( OffObj, "PlusIcon");

		// The count is shown as "x" plus the number: 3 items give "x3".
		main.SetLabelText("num",	string.Format("x{0}", boostHpNum), obj );

		// The unusable state wins over the count and the choice, so a flag left on still draws as
		// unusable.
		if( IsUsableBoost == false ){
			OffObj.SetActive(true);
			arrowObj.SetActive(true);
			okObj.SetActive(false);
			plusObj.SetActive(false);
		}
		else if( boostHpNum == 0 ){
			// Zero owned shows the plus icon, which matches the tap handler opening the shop.
			OffObj.SetActive(true);
			arrowObj.SetActive(false);
			okObj.SetActive(false);
			plusObj.SetActive(true);
		}
		else if( _useBoostHp ){
			// Selected and owned shows the check icon.
			OffObj.SetActive(true);
			arrowObj.SetActive(false);
			okObj.SetActive(true);
			plusObj.SetActive(false);
		}
		else{
			// Owned but not selected hides the whole overlay.
			OffObj.SetActive(false);
		}
		
		// AP
		obj = Util.Find( this.gameObject, "ItemAp");
		// The AP item follows the same four states using the AP count and flag.
		OffObj	= Util.Find( obj, "Off");
		arrowObj = Util.Find( OffObj, "Label");
		okObj	= Util.Find( OffObj, "CheckIcon");
		plusObj	= Util.Find( OffObj, "PlusIcon");

		main.SetLabelText("num",	string.Format("x{0}", boostApNum), obj );

		if( IsUsableBoost == false ){
			OffObj.SetActive(true);
			arrowObj.SetActive(true);
			okObj.SetActive(false);
			plusObj.SetActive(false);
		}
		else if( boostApNum == 0 ){
			OffObj.SetActive(true);
			arrowObj.SetActive(false);
			okObj.SetActive(false);
			plusObj.SetActive(true);			
		}
		else if( _useBoostAp ){
			OffObj.SetActive(true);
			arrowObj.SetActive(false);
			okObj.SetActive(true);
			plusObj.SetActive(false);			
		}
		else{
			OffObj.SetActive(false);
		}
		
		// SC
		obj = Util.Find( this.gameObject, "ItemSc");
		// The SC item follows the same four states using the SC count and flag.
		OffObj	= Util.Find( obj, "Off");
		arrowObj = Util.Find( OffObj, "Label");
		okObj	= Util.Find( OffObj, "CheckIcon");
		plusObj	= Util.Find( OffObj, "PlusIcon");

		main.SetLabelText("num",	string.Format("x{0}", boostScNum), obj );

		if( IsUsableBoost == false ){
			OffObj.SetActive(true);
			arrowObj.SetActive(true);
			okObj.SetActive(false);
			plusObj.SetActive(false);
		}
		else if( boostScNum == 0 ){
			OffObj.SetActive(true);
			arrowObj.SetActive(false);
			okObj.SetActive(false);
			plusObj.SetActive(true);			
		}
		else if( _useBoostSc ){
			OffObj.SetActive(true);
			arrowObj.SetActive(false);
			okObj.SetActive(true);
			plusObj.SetActive(false);			
		}
		else{
			OffObj.SetActive(false);
		}

	}

	/// <summary>
	/// Replaces the deck window with the key item play prompt, fills its text from the currency
	/// amount and area name, binds the Yes/No buttons, and keeps endAction for Yes.
	/// </summary>
	public void ShowKeyItemConfirm(Action endAction = null)
	{
		GameObject maindeckObj = Util.Find( this.gameObject, "Window");
		GameObject panelObj = Util.Find( this.gameObject, "Panel(KeyMessage)");
		GameObject messagePlayObj = Util.Find( this.gameObject, "MessagePlay");
		GameObject messageBuyObj = Util.Find( this.gameObject, "MessageBuy");
		
		// Window and key message panel swap visibility; the play message shows and the buy message
		// is hidden.
		maindeckObj.SetActive(false);
		panelObj.SetActive(true);
		messagePlayObj.SetActive(true);
		messageBuyObj.SetActive(false);

		// メッセージ
		string message1 = MasterDB.GetMessageQuestByCode("KEY_CONFIRM_1");
		string message2 = MasterDB.GetMessageQuestByCode("KEY_CONFIRM_2");
		string message3 = MasterDB.GetMessageQuestByCode("KEY_CONFIRM_3");

		// message1 receives the key cost and message2 the area name through string.Format
		// placeholders.
		main.SetLabelText("message1", string.Format(message1, _UseCurrencyNum), messagePlayObj);
		main.SetLabelText("message2", string.Format(message2, _AreaName), messagePlayObj);
		main.SetLabelText("message3", message3, messagePlayObj);

		// Item 10001 in keyItem gives the owned count shown before and after paying.
		int ownKey = 0;
		UserData.userData.info.keyItem.TryGetValue(10001, out ownKey);
		main.SetLabelText("NumNow", ownKey.ToString(), messagePlayObj);
		// Owning 5 with a cost of 2 shows 3 afterwards.
		main.SetLabelText("NumAfter", (ownKey - _UseCurrencyNum).ToString(), messagePlayObj);

		// ボタン表示
		GameObject buttonObj = null;

		// はい
		buttonObj = Util.Find( messagePlayObj, "Button_Yes");
		// Each button's text and tap handler are set again every time the prompt opens.
		main.SetLabelText("button_txt",	MasterMessage.GetMessage(MasterMessage.Situation.Button, "YES"), buttonObj );
		main.SetButtonMessage( buttonObj,	"OnButtonKeyItemConfirmYes", this.gameObject );
		
		// いいえ
		buttonObj = Util.Find( messagePlayObj, "Button_Back");
		main.SetLabelText("button_txt",	MasterMessage.GetMessage(MasterMessage.Situation.Button, "NO"), buttonObj );
		main.SetButtonMessage( buttonObj,	"OnButtonKeyItemConfirmNo", this.gameObject );

		// Stored last and run only by the Yes handler.
		ConfirmEndAction = endAction;
	}
	
	// 確認でOKを押したとき
	private void OnButtonKeyItemConfirmYes()
	{
		// Yes hides the whole selecter before running the saved callback.
		this.gameObject.SetActive(false);
		if( ConfirmEndAction != null ){
			ConfirmEndAction();
		}
	}
	
	// 確認でキャンセルを押したとき
	private void OnButtonKeyItemConfirmNo()
	{
		// No restores the deck window and hides the key panel without running the callback.
		GameObject maindeckObj = Util.Find( this.gameObject, "Window");
		GameObject panelObj = Util.Find( this.gameObject, "Panel(KeyMessage)");

		maindeckObj.SetActive(true);
		panelObj.SetActive(false);
	}

	/// <summary>
	/// Shows the not-enough-keys prompt in place of the deck window, with the cost, shortage text,
	/// owned count and Yes/No buttons.
	/// </summary>
	public void ShowKeyItemShort()
	{
		GameObject maindeckObj = Util.Find( this.gameObject, "Window");
		GameObject panelObj = Util.Find( this.gameObject, "Panel(KeyMessage)");
		GameObject messagePlayObj = Util.Find( this.gameObject, "MessagePlay");
		GameObject messageBuyObj = Util.Find( this.gameObject, "MessageBuy");

		// The buy message is shown here and the play message is hidden.
		maindeckObj.SetActive(false);
		panelObj.SetActive(true);
		messagePlayObj.SetActive(false);
		messageBuyObj.SetActive(true);

		// メッセージ
		string message1 = MasterDB.GetMessageQuestByCode("KEY_CONFIRM_1");
		// No "after" value is shown on this prompt, only the count owned now.
		string message2 = MasterDB.GetMessageQuestByCode("KEY_SHORT");

		main.SetLabelText("message1", string.Format(message1, _UseCurrencyNum), messageBuyObj);
		main.SetLabelText("message2", message2, messageBuyObj);

		// The owned count also comes from keyItem entry 10001.
		int ownKey = 0;
		UserData.userData.info.keyItem.TryGetValue(10001, out ownKey);
		main.SetLabelText("NumNow", ownKey.ToString(), messageBuyObj);

		// ボタン表示
		GameObject buttonObj = null;

		// はい
		buttonObj = Util.Find( messageBuyObj, "Button_Yes");
		main.SetLabelText("button_txt",	MasterMessage.GetMessage(MasterMessage.Situation.Button, "YES"), buttonObj );
		main.SetButtonMessage( buttonObj,	"OnButtonKeyItemShortYes", this.gameObject );
		
		// いいえ
		buttonObj = Util.Find( messageBuyObj, "Button_Back");
		main.SetLabelText("button_txt",	MasterMessage.GetMessage(MasterMessage.Situation.Button, "NO"), buttonObj );
		main.SetButtonMessage( buttonObj,	"OnButtonKeyItemShortNo", this.gameObject );
	}

	/// <summary>
	/// Opens the key shop; when it closes, the deck window comes back through the No handler.
	/// </summary>
	private void OnButtonKeyItemShortYes()
	{
		// ショップ開く
		ShopMenu shopMenu = main.mainObj.GetComponent<ShopMenu>();
		// The callback runs after the shop is closed and reuses the No handler to restore the
		// window.
		shopMenu.KeyShopOpen( () => {
				// 終了時に確認画面に戻る
				OnButtonKeyItemShortNo();
		});
	}

	/// <summary>
	/// Shows the deck window again and hides the key panel.
	/// </summary>
	private void OnButtonKeyItemShortNo()
	{
		GameObject maindeckObj = Util.Find( this.gameObject, "Window");
		GameObject panelObj = Util.Find( this.gameObject, "Panel(KeyMessage)");
		
		maindeckObj.SetActive(true);
		panelObj.SetActive(false);
	}
	#endregion

	#region Class.
	/// <summary>
	/// デッキオブジェクト。
	/// </summary>
	public class DeckObject
	{
		/// <summary>
		/// Card faces are children "Card_00", "Card_01", and so on, of the page root.
		/// </summary>
		private const string CARD_FACE_NAME = "Card_{0:00}";
		public const string MSG_CHARA_TYPE = "CHARA_TYPE_{0}";
		/// <summary>
		/// NGUI colour prefix that makes boosted stat values show in yellow.
		/// </summary>
		private const string BONUS_LABEL_COLOR = @"[ffff00]";
		
		/// <summary>
		/// Page root; SetActive toggles it and every lookup below searches under it.
		/// </summary>
		private GameObject _parent;
		private List<GameObject> _cardObjects;
		private List<GameObject> _CharaStandObjects;
		private Deck _deck;
		private MelbeRex.BattleInfoPlayer _BattleInfoPlayer;

		public List<GameObject> CardObjects{
			get { return _cardObjects; }
		}
		
		/// <summary>
		/// Collects per row i the card face "Card_i" and "Team{i+1}/CharaStand", so both lists
		/// share one index for each of the Deck.DECK_ROW_MAX rows; any missing child stops Init.
		/// </summary>
		public void Init(GameObject parent, bool isMate=false)
		{
			_cardObjects = new List<GameObject>();
			_CharaStandObjects = new List<GameObject>();
			_parent = parent;

			// Row index idx maps to card face idx and team idx+1.
			for(var idx=0;idx<Deck.DECK_ROW_MAX;idx++)
			{
				GameObject cardFaceObj = _parent.transform.Find( string.Format(CARD_FACE_NAME, idx) ).gameObject;
				_cardObjects.Add(cardFaceObj);
				_CharaStandObjects.Add(_parent.transform.Find(string.Format("Team{0}/CharaStand", (idx+1))).gameObject);
			}
			// SwipeContents is added when missing.
			SwipeContents swipeContents = parent.GetComponent<SwipeContents>();
			if (swipeContents == null)
			{
				swipeContents = parent.AddComponent<SwipeContents>();
			}

			// Up to three team blocks get their fixed stat captions; missing blocks are skipped.
			SetConstLabelsPerSet( Util.Find( _parent, "Team1", false) );
			SetConstLabelsPerSet( Util.Find( _parent, "Team2", false) );
			SetConstLabelsPerSet( Util.Find( _parent, "Team3", false) );
		}

		/// <summary>
		/// Sets the ATK, HP and DEF captions under the team block's BG node.
		/// </summary>
		private void SetConstLabelsPerSet(GameObject setRoot)
		{
			// A null root means the page has no such team block.
			if( setRoot == null ){
				return;
			}

			// 猫力
			setRoot.FindAndGetComponent<UILabel>("BG/LabelATK").text = 
				MasterDB.GetMessageDeckByCode("DECK_SELECT_PARAM_ATK");
			
			// HP
			setRoot.FindAndGetComponent<UILabel>("BG/LabelHP").text = 
				MasterDB.GetMessageDeckByCode("DECK_SELECT_PARAM_HP");
			
			// DEF
			setRoot.FindAndGetComponent<UILabel>("BG/LabelDEF").text = 
				MasterDB.GetMessageDeckByCode("DECK_SELECT_PARAM_DEF");
		}

		/// <summary>
		/// Binds a deck to this page and fills every row from set 1, table 1, position idx+1; empty
		/// rows hide their card and stand but still get "-" stats from SetParameter.
		/// </summary>
		public void SetCharacters(int questType, Deck deck, Mate mate=null)
		{
			_deck = deck;
			// Battle values built from the deck supply the per-row HP, ATK and DEF shown by
			// SetParameter.
			_BattleInfoPlayer = Sollavo.Lib.Battle.Util.MakeBattleInfoPlayer(deck);
			int setID = 1;
			int tableID = 1;
			for(int idx=0;idx<Deck.DECK_ROW_MAX;idx++){
				int Pos = idx + 1;
				CardInfo cardInfo = deck.GetCardInfo(setID, Pos, tableID);
				int userCardID = deck.GetCardId(setID, Pos, tableID);
				// Rows with no card are hidden; rows with a card are redrawn and shown through the
				// helper.
				if( cardInfo == null ){
					_cardObjects[idx].SetActive(false);
					_CharaStandObjects[idx].SetActive(false);
				}else{
					SetCardAndCharacterStand( _cardObjects[idx], cardInfo, userCardID, _CharaStandObjects[idx] );
				}
				// 状態枠表示
				SetParameter( cardInfo, setID, Pos, questType);
			}
		}

		/// <summary>
		/// Draws the card face, adds a long-touch detail handler, and stores the user card id and
		/// CardInfo on a DeckSelectCard component that is added when missing.
		/// </summary>
		protected void SetCardAndCharacterStand(GameObject CardFace, CardInfo CardInfo, int UserCardId, GameObject CharaStand)
		{
			// カード
			main.SetCardFaceDirect(CardFace, CardInfo,  true, null);

			// Old child objects are cleared from the reused face before it is shown with new
			// content.
			main.DestroyDicardsFromCardFace(CardFace);
			main.SetLongTouchEvent(CardFace, "ShowUserCardDetail", CardFace);
			DeckSelectCard deckSelectCard = CardFace.GetComponent<DeckSelectCard>();
			if(deckSelectCard == null){
				deckSelectCard = CardFace.AddComponent<DeckSelectCard>();
			}
			// These values are what the long-touch detail handler reads.
			deckSelectCard.UserCardId = UserCardId;
			deckSelectCard.CardInfo = CardInfo;

			// Atlas
			if (CharaStand != null)
			{
				// The stand sprite atlas follows the card; the controller is added when missing.
				MascotCharaController controller = CharaStand.GetComponent<MascotCharaController>();
				if (controller == null)
				{
					controller = CharaStand.AddComponent<MascotCharaController>();
				}
				controller.SetAtlas(CardInfo);
			}
		}

		/// <summary>
		/// Fills the Team{rowPos} block with the character type and HP, ATK and DEF, applying any
		/// active strength campaign rate in thousandths and showing the bonus tag when any stat is
		/// boosted.
		/// </summary>
		protected void SetParameter(CardInfo CardInfo, int setId, int rowPos, int questType)
		{
			// Rows without a team block are left unchanged.
			GameObject TeamObject = Util.Find( _parent, string.Format("Team{0}", rowPos), false);
			if(TeamObject == null){
				return;
			}
			
			// 猫タイプ表示
			int charaType = -1;
			// Both stay -1 when the card or its master data is missing, which shows "-" for the
			// type and skips the campaign lookup.
			int characterType = -1;
			if(CardInfo != null){
				MasterDB.CardCharacter card = MasterDB.GetCharacterById((int)CardInfo.characterID);
				if(card != null){
					characterType = card.character_type;
					MasterDB.CardCharacterName charaTypeData = MasterDB.GetCharacterTypeById( card.character_type );
					if(charaTypeData != null){
						charaType = charaTypeData.chara_type;
					}
				}
			}
			GameObject typeObject = Util.Find( TeamObject, "Type");
			if(typeObject != null){
				UILabel label = typeObject.GetComponent<UILabel>();
				if(label != null){
					// Known types show a localised name built from CHARA_TYPE_ and the type
					// number.
					if(charaType < 0){
						label.text = "-";
					}else{
						label.text = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, string.Format(MSG_CHARA_TYPE, charaType));
					}
				}
			}
			
			// ボーナス情報
			bool showBonus = false;
			// -1 means no bonus; only rates above 0 change a value.
			int powerupRateHp = -1;
			int powerupRateAtk = -1;
			int powerupRateDef = -1;
			// Campaign rates are looked up only for a real character type, by quest type and
			// character type.
			if(characterType > 0){
				SfsCharacterStrongCampaign.CharacterStrongCampaignManager manager = SfsCharacterStrongCampaign.CharacterStrongCampaignManager.GetInstance();
				// InGameデータなので、楽曲等のクエスト情報を設定する
				Dictionary<int, int> values = manager.GetOpenCampaignValues(questType, characterType);
				// Keys 1, 2 and 3 hold the HP, ATK and DEF rates.
				powerupRateHp = values[1];
				powerupRateAtk = values[2];
				powerupRateDef = values[3];
			}

			// HP.
			GameObject AreaHp = Util.Find( TeamObject, "NumHP", true);
			// Stat labels look up the battle character at rowPos-1, so row 1 reads Characters[0].
			if(AreaHp != null){
				UILabel HpLabel = AreaHp.GetComponent<UILabel>();
				if(HpLabel != null){
					if(CardInfo == null){
						HpLabel.text = "-";
					}else{
						if( powerupRateHp > 0 ){
							// A rate of 1500 on MaxHp 1200 gives 1200*1500/1000 = 1800, rounded to
							// the nearest integer and shown in yellow.
							int inGameHp = Mathf.RoundToInt( (float)_BattleInfoPlayer.Characters[rowPos-1].MaxHp * powerupRateHp / 1000 );
							HpLabel.text = BONUS_LABEL_COLOR + inGameHp.ToString();
							showBonus = true;
						}else{
							HpLabel.text = _BattleInfoPlayer.Characters[rowPos-1].MaxHp.ToString();
						}
					}
				}
			}
			
			// ATK.
			GameObject AreaAtk = Util.Find( TeamObject, "NumATK", true);
			if(AreaAtk != null){
				UILabel AtkLabel = AreaAtk.GetComponent<UILabel>();
				if(AtkLabel != null){
					if(CardInfo == null){
						AtkLabel.text = "-";
					}else{
						if( powerupRateAtk > 0 ){
							int inGameAtk = Mathf.RoundToInt( (float)_BattleInfoPlayer.Characters[rowPos-1].Atk * powerupRateAtk / 1000 );
							AtkLabel.text = BONUS_LABEL_COLOR + inGameAtk.ToString();
							showBonus = true;
						}else{
							AtkLabel.text = _BattleInfoPlayer.Characters[rowPos-1].Atk.ToString();
						}
					}
				}
			}
			
			// DEF.
			GameObject AreaDef = Util.Find( TeamObject, "NumDEF", true);
			if(AreaDef != null){
				UILabel DefLabel = AreaDef.GetComponent<UILabel>();
				if(DefLabel != null){
					if(CardInfo == null){
						DefLabel.text = "-";
					}else{
						if( powerupRateDef > 0 ){
							int inGameDef = Mathf.RoundToInt( (float)_BattleInfoPlayer.Characters[rowPos-1].Def * powerupRateDef / 1000 );
							DefLabel.text = BONUS_LABEL_COLOR + inGameDef.ToString();
							showBonus = true;
						}else{
							DefLabel.text = _BattleInfoPlayer.Characters[rowPos-1].Def.ToString();
						}
					}
				}
			}

			// ボーナス装備アイコン
			GameObject AreaBonus = Util.Find( TeamObject, "Sprite (TagCharaBonus)", true);
			// The bonus tag shows when at least one of the three stats used a campaign rate.
			if(AreaBonus != null){
				AreaBonus.SetActive(showBonus);
			}

		}

		/// <summary>
		/// Turns the whole page on or off; deck steps use this to keep only nearby pages active.
		/// </summary>
		public void SetActive(bool active)
		{
			_parent.SetActive(active);
		}
		/// <summary>
		/// deck_id of the bound deck, which is what OnButtonOk reports; it needs SetCharacters to
		/// have run first.
		/// </summary>
		public int DeckId{
			get{ return _deck.deck_id; }
		}
		public Deck Deck{
			get{ return _deck; }
		}
	}
	#endregion


	#region Public delegate.
	/// <summary>
	/// Called by OnButtonOk with the chosen deck's deck_id and whether the HP, AP and SC boosts are
	/// selected.
	/// </summary>
	public delegate void OkAction(int deckId, bool useBoostHp, bool useBoostAp, bool useBoostSc);
	#endregion
}
