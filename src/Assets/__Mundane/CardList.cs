/*
 * Builds, sorts, filters and lays out a scrollable list of the user's cards for several screens,
 * with deck editing, compositing, disposal, plain viewing and cloning chosen by SELECT_CASE. Init
 * rebuilds cardList from the user data, then InitSortList picks a sort order (restored from player
 * prefs per case) and calls Sort, which orders cardList and calls DispReset. DispReset starts
 * coDispReset, which shows only the cards the case admits, spawning card objects on demand, and
 * ends with SetCardFilter marking each object as protected, copied, in use, selected or disabled.
 * Card objects are kept in CardObjects keyed by user card id, and selection state lives in
 * selectCardIds, which tap handlers toggle and report through the callbacks given to Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AppTypes;

/// <summary>
/// Card list.
/// </summary>
public class CardList : MonoBehaviour {
	/// <summary>
	/// Half-height, in world units, of the vertical band around y = 0 inside which Update keeps
	/// card colliders enabled.
	/// </summary>
	private static readonly float COLLIDER_RANGE = 1.2f;
	public GameObject prefab;

	private enum FILTER_TYPE{
		MIN	= -1,
		ALL	= 0,
		SPIRIT,
		TECHNIQUE,
		PHYSICAL,
		MAX,
	}

	/// <summary>
	/// The screen the list serves; it picks the default sort, which cards coDispReset shows and
	/// which filter SetCardFilter applies.
	/// </summary>
	public enum SELECT_CASE {
		DECK_MAIN_SINGLE,		//デッキ編集：マスター
		DECK_SUPPORT_SINGLE,	//デッキ編集：サポート
		DECK_SUPPORT_MULTI,		//デッキ編集：サポート

		DISPOSE,				//カード捨てる
		COMPOSITE_BASE,			//カード合成：ベース
		COMPOSITE_MATERIAL,		//カード合成：素材
		LIST,					//View:リスト
		CLONE,					//クローン専用
	}

	/// <summary>
	/// Values are used as indexes into sortList: OnSelectSortParam and InitSortList cast the popup
	/// position straight to this enum, so the popup entries must come in this order.
	/// </summary>
	private enum SORT_TYPE {
		MIN	= -1,
		NEW	= 0,
		FIGHTER,
		TYPE,
		HP,
		ATK,
		DEF,
		LV,
		RARILY,
		RANK,
		ZENY,
		/// <summary>
		/// EXP shares ZENY's value, so one sort branch covers both and picks sell value or
		/// composite experience from selectCase.
		/// </summary>
		EXP = ZENY,
		MAX,
	}

	SELECT_CASE		selectCase = SELECT_CASE.DECK_MAIN_SINGLE;
	SORT_TYPE		sortParam  = SORT_TYPE.MIN;
	/// <summary>
	/// Upper bound on selectCardIds.Count that SetSelectIds enforces; set by Init, which defaults
	/// it to 1.
	/// </summary>
	int 			selectMax = 0;

	/// <summary>
	/// When set, a tap goes only to this handler and SetSelectIds is not used.
	/// </summary>
	System.Action<int>					ActionSelectCard		= null;
	/// <summary>
	/// Told the current selectCardIds list after every change to the selection.
	/// </summary>
	System.Action<List<int> >			ActionSelectCardMulti	= null;

	public int						dontSelectFlag		= 0;//0で通常
	public Deck						editDeck			= null;
	public int						selectDeckId		= 0;
	public int						selectSetId			= 0;	//選択されたセットは0-2。
	public int						selectRowPos		= 0;	//選択された行は0-2。
	public int						selectColPos		= 0;	//選択された列は0-3。
	public List<int>				selectCardIds		= null;	//選択されたカード
	public int						selectCharacterType	= 0;	//選択されたキャラクタタイプ
	public int						baseUserCardId		= 0;	//合成するベースカードID
	public CardInfo					baseCardInfo		= null;	//合成するベースカード
	public CardType					baseCardType		= CardType.SPRIT;

	// リストの並び順選択
	List<string>	sortList   = null;
	int				filterParam= 0;
	List<string>	filterList = null;

	/// <summary>
	/// All of the user's cards in the current sort order, including ones coDispReset hides.
	/// </summary>
	List<CardListInfo> cardList = null;
	public class CardListInfo {
		public int			user_card_id;
		/// <summary>
		/// 1-based position of the card in UserData.userData.card at build time; NEW sorts on it
		/// and SortCheck uses it as the last tie-breaker.
		/// </summary>
		public int			index;
		public CardInfo		cardInfo;
		public CardListInfo(int id, int index, CardInfo info){
			user_card_id = id;
			this.index	 = index;
			this.cardInfo= info;
		}
	}
    /// <summary>
    /// Spawned list rows keyed by user_card_id; created lazily by coDispReset, so it may hold fewer
    /// cards than cardList.
    /// </summary>
    Dictionary<int, GameObject> CardObjects = null;

    static System.Comparison<CardList.CardListInfo> alz;

    // Use this for initialization
    void Start () {}

	/// <summary>
	/// Enables each active row's collider only while its world y is within ±COLLIDER_RANGE and
	/// disables it otherwise, so rows outside that band take no hits.
	/// </summary>
	void Update () {
        if (CardObjects == null) return;
        foreach (GameObject x in CardObjects.Values)
        {
            if (!x.activeSelf)
                continue;
            if (Mathf.Abs(x.transform.position.y) < COLLIDER_RANGE)
            {
				Collider collider = x.GetComponent<Collider>();
				if(collider!=null){
					collider.enabled = true;
				}
            }
			else{
				Collider collider = x.GetComponent<Collider>();
				if(collider!=null){
					collider.enabled = false;
				}
			}
        }
	}

	/// <summary>
	/// カードリスト呼びだし
	/// </summary>
	void OnEnable(){
	}

	/// <summary>
	/// カードリストをセットアップする。
	/// </summary>
	public void Init(SELECT_CASE selectCase, System.Action<int> selectCard = null,
					System.Action<List<int> > selectCardMulti = null, int max = 1) {
		// Order matters: the case and callbacks must be set before InitSortList, since it reads
		// selectCase and the redraw it triggers reads the selection.
		this.selectCase = selectCase;
		ActionSelectCard = selectCard;
		ActionSelectCardMulti = selectCardMulti;
		selectMax = max;

		if(selectCardIds==null){
			selectCardIds = new List<int>();
		}
		// Selection is emptied on every Init, so callers that want preselected cards call
		// InitSelectCardIds afterwards.
		selectCardIds.Clear();

		InitCardList();
		InitSortList();
	}

	/// <summary>
	/// 立ち絵カードリストをセットアップする。
	/// </summary>
	public void InitSelectCardIds(List<int> selectedIds) {

		// Copies the ids into a fresh list, so later changes to the caller's list do not affect
		// the selection.
		selectCardIds = new List<int>();
		foreach(int id in selectedIds){
			selectCardIds.Add(id);
		}
	}
	
	/// <summary>
	/// カードリストをセットアップする。
	/// </summary>
	private void InitCardList() {
		// Rows from a previous Init are destroyed and a new dictionary replaces the old one, so no
		// stale row survives a rebuild.
		sortParam = SORT_TYPE.MIN;
		
		cardList = new List<CardListInfo>();
		if(CardObjects!=null){
			foreach(var c in CardObjects.Values){
				c.SetActive(false);
				Object.Destroy(c);
			}
		}
		CardObjects = new Dictionary<int, GameObject>();

		int index = 1;
		// The prefab stays hidden; it serves only as the template and parent reference for
		// CreateCardObject.
		prefab.SetActive(false);
		// Index starts at 1 and follows the user-data order: for three cards A, B, C the indexes
		// are 1, 2, 3, and NEW then shows C, B, A.
		foreach( UserData.UserCard card in UserData.userData.card ){
			CardInfo info = MasterUtil.makeCardInfoFromUserCardID(card.user_card_id);
			CardListInfo c_info = new CardListInfo( card.user_card_id, index, info);
			cardList.Add( c_info );
			index ++;
		}
	}

	/// <summary>
	/// ソート用ボタンリストをセットアップする。
	/// </summary>
	private void InitSortList() {
		// The sort popup is found by scene path and gets a UIPopupList added if it has none.
		GameObject button = GameObject.Find("CardSet/Panel(Sort)/Button_CardParameter");
		UIPopupList list = button.GetComponent<UIPopupList>();
		if(list==null){
			list = button.AddComponent<UIPopupList>();
		}
		// The handler is detached while items and the selection are rewritten, so refilling does
		// not call OnSelectSortParam; it is attached again at the end.
		list.onSelectionChange = null;
		
		sortList = new List<string>();
		list.items.Clear();
		var messages = MasterMessage.GetMessageList(MasterMessage.Situation.CardSort);
		foreach(var message in messages){
			// ZENY and EXP are left out here; only DISPOSE and COMPOSITE_MATERIAL append one of
			// them last below.
			if(message.Key == "ZENY"){
				continue;
			}
			if(message.Key == "EXP"){
				continue;
			}
			sortList.Add(message.Value.message);
			list.items.Add(message.Value.message);
		}

		// 初期値
		string defaultStr;
		int		selectIndex;
		switch(selectCase){
		// Each case reads its own saved index, falling back to the position of its default label;
		// an out-of-range stored value (say 12 when sortList has 10 entries) is replaced by the
		// default and saved back.
		default:
			defaultStr	  = MasterDB.GetMessageCardSortByCode("TYPE");
			selectIndex   = PlayerPrefsManager.GetInt(this.prefsKey(selectCase), sortList.IndexOf(defaultStr));
			if(selectIndex >= sortList.Count || selectIndex < 0){
				selectIndex = sortList.IndexOf(defaultStr);
				PlayerPrefsManager.SetInt(this.prefsKey(selectCase), selectIndex);
			}
			list.selection= sortList[selectIndex];
			break;
		case SELECT_CASE.DECK_MAIN_SINGLE:
		case SELECT_CASE.DECK_SUPPORT_SINGLE:
		case SELECT_CASE.DECK_SUPPORT_MULTI:
		case SELECT_CASE.CLONE:
			defaultStr	  = MasterDB.GetMessageCardSortByCode("RARITY");
			selectIndex  = PlayerPrefsManager.GetInt(this.prefsKey(selectCase), sortList.IndexOf(defaultStr));
			if(selectIndex >= sortList.Count || selectIndex < 0){
				selectIndex = sortList.IndexOf(defaultStr);
				PlayerPrefsManager.SetInt(this.prefsKey(selectCase), selectIndex);
			}
			list.selection= sortList[selectIndex];
			break;
		case SELECT_CASE.LIST:
			defaultStr	  = MasterDB.GetMessageCardSortByCode("FIGHTER");
			selectIndex  = PlayerPrefsManager.GetInt(this.prefsKey(selectCase), sortList.IndexOf(defaultStr));
			if(selectIndex >= sortList.Count || selectIndex < 0){
				selectIndex = sortList.IndexOf(defaultStr);
				PlayerPrefsManager.SetInt(this.prefsKey(selectCase), selectIndex);
			}
			list.selection= sortList[selectIndex];
			break;
		case SELECT_CASE.COMPOSITE_MATERIAL:
			// The extra entry goes at the end of sortList, so when the other entries line up with
			// NEW through RANK its index equals SORT_TYPE.ZENY, which EXP shares.
			defaultStr	  = MasterDB.GetMessageCardSortByCode("EXP");
			sortList.Add(defaultStr);
			list.items.Add(defaultStr);
			selectIndex  = PlayerPrefsManager.GetInt(this.prefsKey(selectCase), sortList.IndexOf(defaultStr));
			if(selectIndex >= sortList.Count || selectIndex < 0){
				selectIndex = sortList.IndexOf(defaultStr);
				PlayerPrefsManager.SetInt(this.prefsKey(selectCase), selectIndex);
			}
			list.selection= sortList[selectIndex];
			break;
		case SELECT_CASE.DISPOSE:
			defaultStr	  = MasterDB.GetMessageCardSortByCode("ZENY");
			sortList.Add(defaultStr);
			list.items.Add(defaultStr);
			selectIndex  = PlayerPrefsManager.GetInt(this.prefsKey(selectCase), sortList.IndexOf(defaultStr));
			if(selectIndex >= sortList.Count || selectIndex < 0){
				selectIndex = sortList.IndexOf(defaultStr);
				PlayerPrefsManager.SetInt(this.prefsKey(selectCase), selectIndex);
			}
			list.selection= sortList[selectIndex];
			break;
		}

		list.onSelectionChange = new	UIPopupList.OnSelectionChange(this.OnSelectSortParam);
		// The chosen popup index doubles as the sort type, for example index 0 sorts by NEW.
		sortParam = (SORT_TYPE)selectIndex;
		Sort();
	}

    private string prefsKey(CardList.SELECT_CASE selCase)
    {
        // Zero-padded case number, so DISPOSE (3) gives SORT_SELECTION03; each screen keeps its
        // own saved sort order.
        return string.Format("SORT_SELECTION{0:00}", (int)selCase); //このまんまやとC#のint->stringがUniのstringと齟齬を生じるためstringに確定させる
    }
	/// <summary>
	/// カード フレームオブジェクトを生成します。
	/// </summary>
	private GameObject CreateCardObject(int index, int user_card_id){
		// The clone is placed as a sibling of the prefab with the same local position and scale,
		// then named by display position.
		GameObject obj = GameObject.Instantiate(prefab) as GameObject;
		obj.transform.parent = prefab.transform.parent;
		obj.transform.localPosition = prefab.transform.localPosition;
		obj.transform.localScale = prefab.transform.localScale;
		obj.name = string.Format("CardObject{0:000}", index);

		CardListObject cardObj = obj.GetComponent<CardListObject>();
		// The row gets a back reference to this list and its user card id, which it uses when
		// tapped.
		cardObj.list = this;
		cardObj.SetUserCardId(user_card_id);

		// A second object for the same user card id replaces the first, which is hidden and
		// destroyed, so one row exists per card.
		if(!CardObjects.ContainsKey(user_card_id)){
			CardObjects.Add(user_card_id, obj);
		}else{
			CardObjects[user_card_id].SetActive(false);
			GameObject.Destroy(CardObjects[user_card_id]);
			CardObjects[user_card_id] = obj;
		}

		obj.SetActive(true);
		return obj;
	}

	/// <summary>
	/// 選択カードを設定します。
	/// </summary>
	private void SetSelectIds(int id)
	{
		// Toggles a card: an unselected id is added only while fewer than selectMax are chosen, a
		// selected id is removed; with selectMax 2 and two chosen, a third tap changes nothing.
		if(selectCardIds==null){
			selectCardIds = new List<int>();
		}
		
		if(!selectCardIds.Contains(id)){
			if(selectCardIds.Count < selectMax ){
				selectCardIds.Add(id);
				var obj = CardObjects[id].GetComponent<CardListObject>();
				obj.IsSelected(true,true);
			}
		}else{
			selectCardIds.Remove(id);
			var obj = CardObjects[id].GetComponent<CardListObject>();
			obj.IsSelected(false,true);
		}
		// The multi callback is invoked even when the tap was ignored for reaching selectMax.
		if(ActionSelectCardMulti != null){
			ActionSelectCardMulti(selectCardIds);
		}
	}

	/// <summary>
	/// 同時設定上限数に達したので、残りは全部考慮しないといけない。
	/// ほんとは外部から渡してほしいんですけどねぇ。
	/// </summary>
	private void DeleteFromSelectIds(int id)
	{
		// Removes the id from the selection without touching its row or notifying the multi
		// callback.
		if(selectCardIds != null && selectCardIds.Contains(id)){
			selectCardIds.Remove(id);
		}
	}

	/// <summary>
	/// 選択カードをリセットします。
	/// </summary>
	public void SelectIdsClear()
	{
		// Each selected id must have a row in CardObjects, since its mark is cleared before the
		// list is emptied.
		foreach(int cardId in selectCardIds){
			var obj = CardObjects[cardId].GetComponent<CardListObject>();
			obj.IsSelected(false,true);
		}
		selectCardIds.Clear();
		// Listeners then receive the now empty list.
		if(ActionSelectCardMulti != null){
			ActionSelectCardMulti(selectCardIds);
		}
	}
	
	/// <summary>
	/// カード並替（保護後）
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void ChangeProtect(int id, bool flag)
	{
		CardListObject cardObj = CardObjects[id].GetComponent<CardListObject>();
		// 保護したカードが選択中の場合、解除せよ
		if(flag&&(selectCardIds != null && selectCardIds.Contains(id))){
			selectCardIds.Remove(id);
			if(ActionSelectCardMulti != null){
				ActionSelectCardMulti(selectCardIds);
			}
		}
		// The row's marks are reset before SetCardFilter reapplies them, so stale marks do not
		// remain.
		cardObj.EffectReset();	//リストの再構築にも関わるため
		SetCardFilter();			//フィルタはあたらためてかけな
	}

	/// <summary>
	/// 並替処理
	/// </summary>
	private void Sort()
	{
		// Nothing to sort or redraw when the user has no cards.
		if(cardList == null || cardList.Count == 0 ){
			return;
		}
		// リストをソートする
		switch(sortParam){
		case SORT_TYPE.NEW:
			// Higher index first, so the most recently listed cards lead.
			cardList.Sort(delegate(CardListInfo a, CardListInfo b){
				return b.index - a.index;
			});						
			break;
		case SORT_TYPE.FIGHTER:	// 格闘家
			cardList.Sort(delegate(CardListInfo a, CardListInfo b){
				// Ascending by character type of the card's character, with SortCheck breaking
				// ties.
				int ret = MasterDB.GetCharacterById((int)a.cardInfo.characterID).character_type -
					      MasterDB.GetCharacterById((int)b.cardInfo.characterID).character_type;
				return SortCheck(ret, a, b);
			});						
			break;
		case SORT_TYPE.TYPE:	// 人・技・霊
			cardList.Sort(delegate(CardListInfo a, CardListInfo b){
				int ret = (int)a.cardInfo.type - (int)b.cardInfo.type;
				return SortCheck(ret, a, b);
			});						
			break;
		case SORT_TYPE.HP:
			cardList.Sort(delegate(CardListInfo a, CardListInfo b){
				int ret = a.cardInfo.hp - b.cardInfo.hp;
				// Negating ret makes stats descending: hp 500 vs 300 gives ret 200, passed as
				// -200, so the 500 card comes first.
				return SortCheck(-ret, a, b);
			});						
			break;
		case SORT_TYPE.ATK:
			cardList.Sort(delegate(CardListInfo a, CardListInfo b){
				int ret = a.cardInfo.atk - b.cardInfo.atk;
				return SortCheck(-ret, a, b);
			});						
			break;
		case SORT_TYPE.DEF:
			cardList.Sort(delegate(CardListInfo a, CardListInfo b){
				int ret = a.cardInfo.def - b.cardInfo.def;
				return SortCheck(-ret, a, b);
			});	
			break;
		case SORT_TYPE.LV:
			cardList.Sort(delegate(CardListInfo a, CardListInfo b){
				int ret = a.cardInfo.level - b.cardInfo.level;
				return SortCheck(-ret, a, b);
			});	
			break;
		case SORT_TYPE.RARILY:
			cardList.Sort(delegate(CardListInfo a, CardListInfo b){
				int ret = (int)a.cardInfo.rarity - (int)b.cardInfo.rarity;
				return SortCheck(-ret, a, b);
			});
			break;
		case SORT_TYPE.RANK:
			cardList.Sort(delegate(CardListInfo a, CardListInfo b){
				int ret = a.cardInfo.rank - b.cardInfo.rank;
				return SortCheck(-ret, a, b);
			});
			break;
		case SORT_TYPE.ZENY:	// 捨て値
			cardList.Sort(delegate(CardListInfo a, CardListInfo b){
				int ret1 = 0;
				int ret2 = 0;
				// The value compared depends on the screen: composite experience for materials, or
				// sell value for disposal; in any other case both are 0 and SortCheck alone
				// decides.
				if(selectCase == SELECT_CASE.COMPOSITE_MATERIAL){
					ret1 = MasterDB.GetCardLevelById(a.cardInfo.rarity, a.cardInfo.cardMode, a.cardInfo.level).composite_exp;
					// A material of the same type as the base card counts with
					// Training.SAME_TYPE_BONUS applied, truncated to int.
					ret1 = (a.cardInfo.type == this.baseCardType) ? (int)(ret1 * Training.SAME_TYPE_BONUS) : ret1;
					ret2 = MasterDB.GetCardLevelById(b.cardInfo.rarity, b.cardInfo.cardMode, b.cardInfo.level).composite_exp;
					ret2 = (b.cardInfo.type == this.baseCardType) ? (int)(ret2 * Training.SAME_TYPE_BONUS) : ret2;
				}else if(selectCase == SELECT_CASE.DISPOSE){
					// A copied card is valued at 1 instead of its rarity-based sell price.
					ret1 = (a.cardInfo.isCopy == true) ? 1 : MasterDBCardRarity.GetSellCurrencyNum(a.cardInfo.rarity, a.cardInfo.cardMode, a.cardInfo.level);
					ret2 = (b.cardInfo.isCopy == true) ? 1 : MasterDBCardRarity.GetSellCurrencyNum(b.cardInfo.rarity, b.cardInfo.cardMode, b.cardInfo.level);
				}
				return SortCheck(-(ret1 - ret2), a, b);
			});
			break;
		}
		// Every sort ends in a full redraw of the visible rows.
		this.DispReset();
	}

	/// <summary>
	/// キャラ属性ソート　チェック用
	/// </summary>
	private int SortCheck(int ret, CardListInfo a, CardListInfo b)
	{
		// Tie-breakers in order: card mode ascending, rarity descending, level descending, card id
		// ascending, then list index descending.
		if(ret == 0){
			ret = a.cardInfo.cardMode - b.cardInfo.cardMode;
			if(ret == 0){
				ret = (int)b.cardInfo.rarity -  (int)a.cardInfo.rarity;
				if(ret == 0){
					ret = b.cardInfo.level - a.cardInfo.level;
					if(ret == 0){
						// Card ids are compared as a long and reduced to -1, 0 or 1, so the int
						// result stays in sign range whatever the id gap.
						long card_ret = a.cardInfo.cardID - b.cardInfo.cardID;
						ret = (card_ret > 0) ? 1 : ((card_ret < 0) ? -1 : 0);
						if(ret == 0){
							ret = b.index - a.index;
						}
					}
				}
			}
		}
		return ret;
	}
	
	/// <summary>
	/// ソート後のリスト表示再構築
	/// </summary>
	private void DispReset(){

		GameObject scrollBar = GameObject.Find("UIPanel (Scroll Bar)");
		if(scrollBar != null){
			UIScrollBar bar = scrollBar.GetComponent<UIScrollBar>();
			if(bar != null){
				// The scroll bar is returned to the top so the redrawn list starts at its first
				// card.
				bar.scrollValue = 0.0f;
			}
		}
		StartCoroutine(coDispReset());
	}
	IEnumerator coDispReset(){
		// The wait panel stays up until the coroutine's last step, across the frames it yields.
		WebUtil.SetWaitPanel(true);
		{//削除ボタン位置再構築
			GameObject removeObj = Util.Find(gameObject, "00_CardRemove", true);
			// The remove button appears only when editing a single support slot that already holds
			// a card (GetCardId returns nonzero).
			if(selectCase == SELECT_CASE.DECK_SUPPORT_SINGLE) {
				if(editDeck.GetCardId(selectSetId, selectRowPos, selectColPos) != 0) {
					removeObj.SetActive(true);
				} else {
					removeObj.SetActive (false);
				}
			}else{
				removeObj.SetActive (false);
			}
		}
		// Every row is hidden first; only cards that pass the checks below are shown again.
		foreach (var obj in CardObjects.Values) {
			obj.SetActive (false);
		}
		int index = 1;
		int initNum = 0;
		foreach ( CardListInfo info in cardList ) {

			// Non-normal cards appear only on the composite material, dispose and list screens.
			if(	selectCase != SELECT_CASE.COMPOSITE_MATERIAL &&
				selectCase != SELECT_CASE.DISPOSE &&
				selectCase != SELECT_CASE.LIST &&
				info.cardInfo.cardMode != CARD_MODE.NORMAL
				){
				continue;
			}
			// マスター：合成ベースリストだけ ランクマックス以下
			if(selectCase == SELECT_CASE.COMPOSITE_BASE && info.cardInfo.rank > Training.RANK_MAX){
				continue;
			}
			if(selectCase == SELECT_CASE.COMPOSITE_MATERIAL){
				if(info.cardInfo.isCopy){
					//コピー済みは素材として選択不可
					continue;
				}
				// A clone can be a material only with the same rarity and type as the base card in
				// baseCardInfo.
				if(info.cardInfo.cardMode == CARD_MODE.CLONE &&
				   (info.cardInfo.rarity != this.baseCardInfo.rarity ||
				    info.cardInfo.type   != this.baseCardInfo.type)){
					//ベースカードとレアリティが違えば、クローンは素材として選択不可
					continue;
				}
			}

			//デッキのマスターかサポートシングル
			if(	selectCase == SELECT_CASE.DECK_MAIN_SINGLE || 
			    selectCase == SELECT_CASE.DECK_SUPPORT_SINGLE || 
			    selectCase == SELECT_CASE.DECK_SUPPORT_MULTI
			){
				MasterDB.CardCharacter ch = MasterDB.GetCharacterById((int)info.cardInfo.characterID);
				// Deck screens show only cards whose character type equals selectCharacterType.
				if(selectCharacterType != ch.character_type){
					continue;
				}
			}
			bool isInit = false;
			GameObject obj;
			if(!this.CardObjects.TryGetValue(info.user_card_id, out obj)){
				obj = CreateCardObject(index, info.user_card_id);
			}
			isInit = true;
			initNum ++;
			obj.SetActive(true);
			// Rows are renamed with their running display number, so name order matches the sorted
			// order each redraw.
			obj.name = string.Format("CardObject{0:000}", index);

			// ソートパラメータを取得
			string paramTitle = string.Empty;
			string paramNum   = string.Empty;
			// The small status label shows the stat being sorted by; sorts with no stat of their
			// own show the level.
			switch(sortParam){
			case SORT_TYPE.NEW:
			case SORT_TYPE.FIGHTER:
			case SORT_TYPE.TYPE:
			case SORT_TYPE.LV:
			case SORT_TYPE.RARILY:
				paramTitle = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "LV");
				paramNum   = info.cardInfo.level.ToString();
				break;
			case SORT_TYPE.HP:
				paramTitle = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP");
				paramNum   = info.cardInfo.hp.ToString();
				break;
			case SORT_TYPE.ATK:
				paramTitle = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK");
				paramNum   = info.cardInfo.atk.ToString();
				break;
			case SORT_TYPE.DEF:
				paramTitle = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF");
				paramNum   = info.cardInfo.def.ToString();
				break;
			case SORT_TYPE.RANK:
				string tmp = string.Empty;
				string s = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "RANK");
				// Rank is drawn as the rank symbol repeated, capped at Training.RANK_MAX: rank 3
				// gives the symbol three times and no number.
				int iMax = Mathf.Min(Training.RANK_MAX, info.cardInfo.rank);
				for(int i=0;i<iMax;i++){
					tmp += s;
				}
				paramTitle = tmp;
				paramNum   = string.Empty;
				break;
			case SORT_TYPE.ZENY:
				if(selectCase == SELECT_CASE.DISPOSE){
					paramTitle  = string.Empty;
					paramNum    = (info.cardInfo.isCopy == true) ? "1" : MasterDBCardRarity.GetSellCurrencyNum(info.cardInfo.rarity, info.cardInfo.cardMode, info.cardInfo.level).ToString();
				}else if(selectCase == SELECT_CASE.COMPOSITE_MATERIAL){
					paramTitle  = string.Empty;
					int	num = MasterDB.GetCardLevelById(info.cardInfo.rarity, info.cardInfo.cardMode, info.cardInfo.level).composite_exp;
					num = (info.cardInfo.type == this.baseCardType) ? (int)(num * Training.SAME_TYPE_BONUS) : num;
					paramNum    = num.ToString();

				}
				break;
			}
			main.SetLabelText("CardStatus/01_Title", paramTitle, obj);
			main.SetLabelText("CardStatus/01_Num",   paramNum,   obj);

			index ++;
			// Every fifth shown card the table is repositioned and the coroutine yields a frame,
			// spreading layout over several frames.
			if(isInit && initNum % 5 == 0){  //５枚ごとにtableを再配置する。
				UITable t = Util.Find(this.gameObject,"UITable",true).GetComponent<UITable>();
				t.repositionNow = true;
				yield return 0;
			}
		}
		// Filter marks are applied after all rows exist, since each filter skips cards without a
		// row.
		SetCardFilter();

		GameObject table = Util.Find(gameObject, "UITable", true);
		UITable uitable = table.GetComponent<UITable>();
		uitable.Reposition();
		// A final frame is waited if the table still has a reposition pending.
		if(uitable.repositionNow){
			yield return 0;
		}
		BoxCollider col  = table.GetComponent<BoxCollider>();
		if(col==null){
			col = table.AddComponent<BoxCollider>();
		}
		
		// The table's collider is rebuilt to fit its widgets and its center moved to z = 0.
		col = NGUITools.AddWidgetCollider(table);
		Vector3 center = col.center;
		col.center = new Vector3(center.x,center.y,0);

		WebUtil.SetWaitPanel(false);
	}
	
	/// <summary>
	/// デッキモード、合成モードならフィルタする
	/// </summary>
	private void SetCardFilter(){
		// Dispatches to the filter for the current screen; each filter only adds marks to rows
		// that coDispReset already created.
		switch( this.selectCase ){
		case SELECT_CASE.DECK_MAIN_SINGLE:
		case SELECT_CASE.DECK_SUPPORT_SINGLE:
			SetDeckSingleCardFilter();
			break;
		case SELECT_CASE.DECK_SUPPORT_MULTI:
			SetDeckMultiCardFilter();
			break;
		case SELECT_CASE.COMPOSITE_BASE:
			SetCompositeBaseCardFilter();
			break;
		case SELECT_CASE.COMPOSITE_MATERIAL:
			SetCompositeMaterialCardFilter();
			break;
		case SELECT_CASE.DISPOSE:
			SetDisposeCardFilter();
			break;
		case SELECT_CASE.LIST:
			SetListCardFilter();
			break;
		case SELECT_CASE.CLONE:
			SetCloneCardFilter();
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Single deck slot: copied cards stay pickable only when selectRowPos equals
	/// Deck.DECK_ROW_MAX, otherwise they are disabled; non-normal cards are disabled.
	/// </summary>
	private void SetDeckSingleCardFilter(){
		Dictionary<int, UserData.Slot> allSlots = editDeck.GetAllDeckPos();
		foreach(CardListInfo info in cardList){
			if(!CardObjects.ContainsKey(info.user_card_id)){
				continue;
			}
			if(UserData.UserCardFromUserCardID(info.user_card_id).protect == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsProtected(true,true);
			}
			if(UserData.UserCardFromUserCardID(info.user_card_id).is_copy == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				if(selectRowPos == Deck.DECK_ROW_MAX){//クローンコピー済はマスターのみ
					obj.IsCopy(true,true);
				}else{
					obj.IsCopy(true,false);
					obj.Disable(true,false);
					continue;
				}
			}
			if(info.cardInfo.cardMode != CARD_MODE.NORMAL){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.Disable(true,false);
			}else{
				UserData.Slot slot = null;		//スロットにセットされているか？
				allSlots.TryGetValue(info.user_card_id, out slot);
				if(slot !=null){
					CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
					// A card already in a deck slot shows as selected when it sits in the slot
					// being edited, and as in use otherwise.
					if(slot.set_id == this.selectSetId && 
						slot.row_pos == this.selectRowPos &&
						slot.col_pos == this.selectColPos ){						//当該スロット以外はUse
						obj.IsSelected(true,false);		//カードリストに戻るときには当該スロットが再選択状態になっている
					}else{
						obj.IsUse(true,false);
						continue;
					}
				}
			}
		}
	}
	/// <summary>
	/// Multi support choice: normal cards placed in another set are marked in use, while cards of
	/// this set or in no slot show as selected when in selectCardIds.
	/// </summary>
	private void SetDeckMultiCardFilter(){
		Dictionary<int, UserData.Slot> allSlots = editDeck.GetAllDeckPos();
		foreach(CardListInfo info in cardList){
			if(!CardObjects.ContainsKey(info.user_card_id)){
				continue;
			}
			if(UserData.UserCardFromUserCardID(info.user_card_id).protect == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsProtected(true,true);
			}
			if(UserData.UserCardFromUserCardID(info.user_card_id).is_copy == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				if(selectRowPos == Deck.DECK_ROW_MAX){//クローンコピー済はマスターのみ
					obj.IsCopy(true,true);
				}else{
					obj.IsCopy(true,false);
					obj.Disable(true,false);
					continue;
				}
			}
			if(info.cardInfo.cardMode != CARD_MODE.NORMAL){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.Disable(true,false);
			}else{
				UserData.Slot slot = null;		//スロットにセットされているか？
				allSlots.TryGetValue(info.user_card_id, out slot);
				if(slot !=null && slot.set_id != this.selectSetId ){
					CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
					obj.IsUse(true,false);
				}else {							//当該サポートカードもしくは未使用カード
					if(this.selectCardIds != null && this.selectCardIds.Contains(info.user_card_id)){
						CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
						obj.IsSelected(true,true);
					}
				}
			}
		}
	}
	private void SetCompositeBaseCardFilter(){
		// Slot maps of all the user's decks keyed by deck id, so deck membership is checked across
		// every deck.
		Dictionary<int, Dictionary<int, UserData.Slot>> allSlots = new Dictionary<int, Dictionary<int, UserData.Slot>>();
		foreach(Deck deck in UserData.userData.deck.Values){
			allSlots.Add(deck.deck_id, deck.GetAllDeckPos());
		}
		foreach(CardListInfo info in cardList){
			if(!CardObjects.ContainsKey(info.user_card_id)){
				continue;
			}
			if(UserData.UserCardFromUserCardID(info.user_card_id).protect == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsProtected(true,true);
			}
			if(UserData.UserCardFromUserCardID(info.user_card_id).is_copy == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsCopy(true,true);
			}
			bool isUsing = false;
			foreach(Dictionary<int, UserData.Slot> allPoss in allSlots.Values){
				if(allPoss.ContainsKey(info.user_card_id)){
					CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
					// Cards in any deck are flagged as deck members but stay enabled as bases; the
					// loop stops at the first deck that holds the card.
					obj.IsDeck(true,true);
					isUsing = true;
				}
				if(isUsing){
					break;
				}
			}
			if(info.cardInfo.cardMode != CARD_MODE.NORMAL){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.Disable(true,false);
			}
		}
	}
	private void SetCompositeMaterialCardFilter(){
		Dictionary<int, Dictionary<int, UserData.Slot>> allSlots = new Dictionary<int, Dictionary<int, UserData.Slot>>();
		foreach(Deck deck in UserData.userData.deck.Values){
			allSlots.Add(deck.deck_id, deck.GetAllDeckPos());
		}
		// Material filter: the base card itself is marked in use, protected cards and cards in any
		// deck are blocked, and the rest show their selection state.
		MasterDBCardRarity.Row rarity 			= MasterDBCardRarity.ByCardRarity(this.baseCardInfo.rarity, this.baseCardInfo.cardMode);
		bool				   isLevelMax		= (this.baseCardInfo.level >= this.baseCardInfo.cardMaxLevel);
		foreach(CardListInfo info in cardList){
			if(!CardObjects.ContainsKey(info.user_card_id)){
				continue;
			}
			if(UserData.UserCardFromUserCardID(info.user_card_id).protect == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsProtected(true,true);
			}
			if(UserData.UserCardFromUserCardID(info.user_card_id).is_copy == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsCopy(true,true);
			}
			if(info.user_card_id == this.baseUserCardId){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsUse(true,false);
			}else if(UserData.UserCardFromUserCardID(info.user_card_id).protect == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsProtected(true,false);
			}else{
				bool isUsing = false;
				foreach(Dictionary<int, UserData.Slot> allPoss in allSlots.Values){
					if(allPoss.ContainsKey(info.user_card_id)){
						CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
						obj.IsUse(true,false);
						isUsing = true;
					}
					if(isUsing){
						break;
					}
				}
				if(isUsing){
					continue;
				}
				if(this.selectCardIds != null && this.selectCardIds.Contains(info.user_card_id) ){
					CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
					obj.IsSelected(true,true);
				}
			}
		}
	}
	/// <summary>
	/// Disposal: copies are marked, protected cards are blocked, and unprotected cards placed in
	/// any deck are marked in use.
	/// </summary>
	private void SetDisposeCardFilter(){
		Dictionary<int, Dictionary<int, UserData.Slot>> allSlots = new Dictionary<int, Dictionary<int, UserData.Slot>>();
		foreach(Deck deck in UserData.userData.deck.Values){
			allSlots.Add(deck.deck_id, deck.GetAllDeckPos());
		}
		foreach(CardListInfo info in cardList){
			if(!CardObjects.ContainsKey(info.user_card_id)){
				continue;
			}
			if(UserData.UserCardFromUserCardID(info.user_card_id).is_copy == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsCopy(true,true);
			}
			if(UserData.UserCardFromUserCardID(info.user_card_id).protect == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsProtected(true,false);
			}else{
				bool isUsing = false;
				foreach(Dictionary<int, UserData.Slot> allPoss in allSlots.Values){
					if(allPoss.ContainsKey(info.user_card_id)){
						CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
						obj.IsUse(true,false);
						isUsing = true;
					}
					if(isUsing){
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Plain view: only copy and protection markers, nothing is disabled.
	/// </summary>
	private void SetListCardFilter(){
		foreach(CardListInfo info in cardList){
			if(!CardObjects.ContainsKey(info.user_card_id)){
				continue;
			}
			if(UserData.UserCardFromUserCardID(info.user_card_id).is_copy == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsCopy(true,true);
			}
			if(UserData.UserCardFromUserCardID(info.user_card_id).protect == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsProtected(true,true);
			}
		}
	}
	/// <summary>
	/// Clone source: a card is disabled if it is already a copy, or its master card is non-normal
	/// or has can_copy off.
	/// </summary>
	private void SetCloneCardFilter(){
		foreach(CardListInfo info in cardList){
			if(!CardObjects.ContainsKey(info.user_card_id)){
				continue;
			}
			UserData.UserCard		card = UserData.UserCardFromUserCardID(info.user_card_id);
			MasterDBCardInfo.Row baseCard = MasterDBCardInfo.ByCardID(card.card_id);
			if(UserData.UserCardFromUserCardID(info.user_card_id).protect == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsProtected(true,true);
			}
			if(card.is_copy == true){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.IsCopy(true,false);
				obj.Disable(true,false);
			}
			if(baseCard.card_mode != (int)CARD_MODE.NORMAL || !baseCard.can_copy){
				CardListObject obj = CardObjects[info.user_card_id].GetComponent<CardListObject>();
				obj.Disable(true,false);
			}
		}
	}


	/// <summary>
	/// 現在選択中カードのステータスを計算する
	/// </summary>
	public int GetTotalHpBySelectIds(){
		// Sums hp of the selected cards by a linear search of cardList; an id not found there is
		// logged and adds nothing.
		int totalHp = 0;
		foreach(int card_id in selectCardIds){
			bool exist = false;
			foreach(CardListInfo info in cardList){
				if(info.user_card_id == card_id){
					totalHp += info.cardInfo.hp;
					exist = true;
				}
				if(exist){
					break;
				}
			}
			if(!exist){
				DebugTool.Log("存在しないcard_idが指定されています。");
			}
		}
		return totalHp;
	}
	
	/// <summary>
	/// Same lookup as GetTotalHpBySelectIds, summing attack instead.
	/// </summary>
	public int GetTotalAtkBySelectIds(){
		int totalAtk = 0;
		foreach(int card_id in selectCardIds){
			bool exist = false;
			foreach(CardListInfo info in cardList){
				if(info.user_card_id == card_id){
					totalAtk += info.cardInfo.atk;
					exist = true;
				}
				if(exist){
					break;
				}
			}
			if(!exist){
				DebugTool.Log("存在しないcard_idが指定されています。");
			}
		}
		return totalAtk;
	}

	/// <summary>
	/// リストのカードを選択した際の動作
	/// </summary>
	public void OnSelectCard(int id) {
		// A single-select handler, if given to Init, takes the tap; otherwise the tap toggles the
		// card in the multi selection.
		if(ActionSelectCard != null){
			ActionSelectCard(id);
		}else{
			// 選択したカードを追加する
			SetSelectIds(id);
		}
	}
	public void OnSelectCardMulti(){
		// Reports the current selection without changing it.
		if(ActionSelectCardMulti != null){
			ActionSelectCardMulti(selectCardIds);
		}
	}
	/// <summary>
	/// ソート条件選択時に、実行する
	/// </summary>
	/// <param name="item">Item.</param>
	private void OnSelectSortParam(string item)
	{
		int index = 0;
		// Finds the chosen label's position in sortList; a label not found leaves index equal to
		// Count and returns.
		foreach (string str in sortList) {
			if(str == item){
				break;
			}
			index ++;
		}

		if(index >= sortList.Count){
			return;
		}
		// Choosing the current order again does nothing, so no pref write or redraw happens.
		if(sortParam == (SORT_TYPE)index){
			return ;
		}

		// The new index is saved under this screen's key and used at once as the sort type.
		PlayerPrefsManager.SetInt(this.prefsKey(selectCase), index);
		PlayerPrefsManager.Save();
		sortParam = (SORT_TYPE)index;
		Sort();	
	}

	/// <summary>
	/// Destroies the object.
	/// </summary>
	public void DestroyObject(){
		// Destroys every spawned row.
		if(CardObjects == null){
			return;
		}
		foreach(var kvp in CardObjects){
			kvp.Value.SetActive(false);
			UnityEngine.Object.Destroy(kvp.Value);
		}
	}

	/// <summary>
	/// カードの中身を入れ込む（この為だけにCardListを継承とかないわなぁ
	/// </summary>
	public GameObject SetCardFace(GameObject cardbase, CardInfo info){
		GameObject cardFace = null;
		// Fills the CardFace child of cardbase with info and shows it, with automatic resource
		// control turned off; returns null without touching cardbase when info is null.
		if(info != null){
			cardFace = Util.Find(cardbase, "CardFace", true);
			CardFace cardInfo = cardFace.GetComponent<CardFace>();
			cardInfo.autoResourceControl = false;
			cardInfo.SetCardInfo(info, true);
			cardFace.SetActive(true);
		}
		return cardFace;
	}
}
