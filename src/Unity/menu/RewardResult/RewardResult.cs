/*
 * Runs the post-battle reward sequence on a dialog built from a prefab: an experience gauge with
 * level-up details, then a currency and medal panel, then the cards gained, then the material
 * items, and finally an OK button that destroys the dialog. A caller gets the component from
 * ShowResultDialog, passes in a RewardResultInfo and an optional end callback, and then calls
 * StartAnimation or StartTutorialAnimation. coShowResult steps through the RewardResultState
 * values in order, and each stage moves the shared state field forward through ChangeMainState.
 * The currency, card and item panels are built off-screen while the experience stage plays. Their
 * skip flags decide which panel comes next, a left click jumps animations to their end, and
 * tutorial mode pauses between stages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// バトル終了後のリザルト結果報酬
/// </summary>
public class RewardResult : MonoBehaviour {
	/// <summary>
	/// タイマー単位
	/// </summary>
	public float ExpGaugeSpan = 0.5f;
	/// <summary>
	/// 報酬カウントアップ時間
	/// </summary>
	public float BonusCountUpSpan = 1.0f;
	/// <summary>
	/// Seconds that coWaitTimer holds a finished panel on screen before the next panel replaces it,
	/// unless a click ends the wait sooner.
	/// </summary>
	public float AutoPanelChangeSpan = 3.0f;
	/// <summary>
	/// 本体
	/// </summary>
	private GameObject parent;
	/// <summary>
	/// 経験値欄
	/// </summary>
	private GameObject panelExp;
	// ゼニー欄
	private GameObject panelCoin;
	// カード欄
	private GameObject panelGetCard;
	/// <summary>
	/// Panel that lists material items, found by the child name "offset_getitem" in Init.
	/// </summary>
	private GameObject panelGetItem;
	// 大きく表示されるレベルアップ表記
	private GameObject expLevelUp;
	//経験値獲得表記
	private GameObject expStatus;
	// レベルアップしたときの偉大なった表示
	private GameObject expComment;
	//ゲージ
	private GameObject expGauge;
	//レベルマックス表記
	private GameObject levelMax;
	// ゲージ
	private UISlider expGaugeSlider;
	//カウントスキップフラグ
	private bool isExpSkip;
	/// <summary>
	/// Each skip flag has two jobs. The matching coInit routine sets it when there is nothing to
	/// show, and the End routines read it to choose the next panel. The panel's own Init routine
	/// then resets it to false and reuses it as the click-to-skip flag for that panel's animations.
	/// </summary>
	private bool isZennySkip;
	/// <summary>
	/// Set by coInitCard when rewardInfo has no cards. Reset by coShowCardInit and then reused as
	/// the click-skip flag for card opening.
	/// </summary>
	private bool isCardSkip;
	/// <summary>
	/// Set by coInitItem when no currency of type 4 or 12 was rewarded. Reset by coShowItemInit for
	/// click skipping.
	/// </summary>
	private bool isItemSkip;
	/// <summary>
	/// OKボタン
	/// </summary>
	private GameObject confirmButton;
	/// <summary>
	/// Set only by OnButtonConfirm. coShowEnd polls it every frame.
	/// </summary>
	private bool isConfirm;
	/// <summary>
	/// メインステート
	/// </summary>
	public enum RewardResultState {
		/// <summary>
		/// The field state is never assigned before coShowResult runs, so it starts here as the
		/// default enum value.
		/// </summary>
		Init,
		Exp,
		Zenny,
		Card,
		Item,
		End,
		/// <summary>
		/// No loop in coShowResult handles this value, so reaching it lets the loops fall through
		/// to Destroy.
		/// </summary>
		Delete
	}
	
	// メイン
	private RewardResultState state;
	// バトルリザルト
	private RewardResultInfo rewardInfo;
	// 終了コールバック
	private System.Action EndAction;
	
	/// <summary>
	/// Level-up rows in display order, with the status background first. coSetLevelUpStatus fills
	/// it and hides the rows, and coShowExpShowResult reveals them one at a time.
	/// </summary>
	private List<GameObject> LvUpObjList;
	//入手したレアリティ
	private List<GameObject> CardObjList;
	/// <summary>
	/// Medal rows built by coInitZenny, at most two, in descending currency-key order.
	/// </summary>
	private List<GameObject> BattleCoinObjList;
	/// <summary>
	/// Cloned item rows built by coInitItem, in the sorted order coShowItemStart reveals them.
	/// </summary>
	private List<GameObject> EvoMaterialObjList;
	private int beforeExp;
	/// <summary>
	/// Computed in coSetLevelUpStatus as beforeExp plus the experience gained in this battle.
	/// </summary>
	private int afterExp;
	/// <summary>
	/// Levels looked up from beforeExp and afterExp. The gauge, the level-up rows and the skip path
	/// all compare their user_level values.
	/// </summary>
	private MasterDB.UserLevel beforeLevel;
	private MasterDB.UserLevel afterLevel;
	/// <summary>
	/// Holds the ClearAnim child of the last two-medal row that has one. isCoinFlush records
	/// whether that row's currency key matches the key tested in coInitZenny. The effect plays only
	/// when both are set.
	/// </summary>
	private GameObject FlushCoinObj;
	private bool isCoinFlush;
	/// <summary>
	/// Item rows that play their ClearAnim or ClearAnimArousal child after their main animation,
	/// chosen by currency key in coInitItem and emptied at the end of coShowItemStart.
	/// </summary>
	private List<GameObject> FlushItemList;
	private List<GameObject> FlushArousalItemList;

	/// <summary>
	/// Set by StartAnimation (false) or StartTutorialAnimation (true). WaitTutorial reads it
	/// between stages.
	/// </summary>
	public bool IsTutorial;
	/// <summary>
	/// WaitTutorial sets this true and then blocks until it becomes false again. Nothing in this
	/// class clears it.
	/// </summary>
	public bool IsTutorialWait;
	/// <summary>
	/// Raised by WaitTutorial to the int value of the stage being waited on: 1 for Exp, 2 for
	/// Zenny, 3 for Card, 4 for Item. It is never lowered here.
	/// </summary>
	public int TutorialStep;

	/// <summary>
	/// Empty. All of the behaviour runs in the coroutines that StartAnimation starts.
	/// </summary>
	void Start()
	{
	
	}

	void Update()
	{

	}

	/// <summary>
	/// Finds the four panels and the OK button under this object by child name, leaves only the
	/// experience panel active, and routes the button to OnButtonConfirm. It must run before any
	/// other stage, because every later coroutine reads these fields.
	/// </summary>
	private void Init()
	{
		parent = gameObject;



		// Util.Find results are used without a null check, so the prefab must contain each of
		// these child names.
		panelExp = Util.Find(parent, "offset_exp");
		panelExp.SetActive(true);

		panelCoin = Util.Find(parent, "offset_getMedal");
		panelCoin.SetActive(false);

		panelGetCard = Util.Find(parent, "offset_getCard");
		panelGetCard.SetActive(false);

		panelGetItem = Util.Find(parent, "offset_getitem");
		panelGetItem.SetActive(false);

		confirmButton = Util.Find(parent, "Button_Back");
		main.SetButtonMessage(confirmButton, "OnButtonConfirm", gameObject);
		confirmButton.SetActive(false);
		isConfirm = false;

		// These lists are created here because coInitItem adds to them while the experience stage
		// is still running.
		FlushItemList = new List<GameObject>();
		FlushArousalItemList = new List<GameObject>();

		//Title
		main.SetLabelText("Background/LabelTitle",  MasterMessage.GetMessage(MasterMessage.Situation.BattleResult, "TITLE"), gameObject);
		//Ok
		main.SetLabelText("label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "ACCEPT"), confirmButton);
	}

	/// <summary>
	/// Finishes after AutoPanelChangeSpan seconds of accumulated frame time, or on the first frame
	/// a left click is pressed. For example, with a span of 3 at 60 frames per second it waits
	/// about 180 frames.
	/// </summary>
	private IEnumerator coWaitTimer()
	{
		float time = 0.0f;
		do{
			time += Time.deltaTime;
			if( time >= AutoPanelChangeSpan){
				break;
			}
			if(Input.GetMouseButtonDown(0)){
				break;
			}
			yield return 0;
		}while(true);
	}

	/// <summary>
	/// Must be called before StartAnimation, because coInitExp and the currency, card and item
	/// setup all read rewardInfo.
	/// </summary>
	public void SetRewardInfo(RewardResultInfo info)
	{
		rewardInfo = info;
	}

	/// <summary>
	/// Optional callback. coShowEnd calls it only when it is not null, after the OK press and
	/// before the object is destroyed.
	/// </summary>
	public void SetEndAction(System.Action endAction)
	{
		EndAction = endAction;
	}

	/// <summary>
	/// Differs from StartTutorialAnimation only in clearing IsTutorial, which makes WaitTutorial
	/// return at once.
	/// </summary>
	public void StartAnimation()
	{
		IsTutorial = false;

		AudioToolkitRequest.PlaySE("se_ttl_03");
		StartCoroutine(coShowResult());
	}

	public void StartTutorialAnimation()
	{
		IsTutorial = true;

		AudioToolkitRequest.PlaySE("se_ttl_03");
		StartCoroutine(coShowResult());
	}

	/// <summary>
	/// Jumps the first clip found playing on the target to its full length, so the Animation
	/// component finishes it on its next update. If no clip is playing it does nothing. Only that
	/// first playing clip is advanced.
	/// </summary>
	private void SkipAnimation(GameObject target)
	{
		string playName = string.Empty;
		foreach (AnimationState state in target.animation) {
			if (target.animation.IsPlaying(state.name)) {
				playName = state.name;
				break;
			}
		}
		if (string.IsNullOrEmpty(playName)) {
			return;
		}
		target.animation[playName].time = target.animation.GetClip(playName).length;
	}

	/// <summary>
	/// Drives the whole sequence. Each stage ends by calling ChangeMainState, so each while loop
	/// runs its body once. Because the loops come in a fixed order, a jump such as Exp straight to
	/// Item makes the Zenny and Card loops see a different state and fall through.
	/// </summary>
	private IEnumerator coShowResult()
	{
		// The controller is given a null target for the duration of the dialog. Remove is called
		// after Destroy, which Unity defers to the end of the frame, so that line still runs.
		BackButtonController.SetTarget(null, string.Empty);

		//状態遷移
		while (state == RewardResultState.Init) {
			yield return StartCoroutine(coInit());
		}
		//経験値表示中
		while (state == RewardResultState.Exp) {
			yield return StartCoroutine(coShowExp());
		}
		//ゼニー表示中
		while (state == RewardResultState.Zenny) {
			yield return StartCoroutine(coShowZenny());
		}
		//カード表示中
		while (state == RewardResultState.Card) {
			yield return StartCoroutine(coShowCard());
		}
		//アイテム表示中
		while (state == RewardResultState.Item) {
			yield return StartCoroutine(coShowItem());
		}
		//終了
		while (state == RewardResultState.End) {
			yield return StartCoroutine(coShowEnd());
		}
		Destroy(gameObject);
		BackButtonController.Remove();
	}
	
	/// <summary>
	/// In tutorial mode this raises TutorialStep to the given stage's enum value and then waits
	/// frame by frame while IsTutorialWait is true. Otherwise it ends immediately.
	/// </summary>
	private IEnumerator WaitTutorial( RewardResultState state ){
		if( IsTutorial){
			int waitState = (int)state;
			if(TutorialStep < waitState){
				TutorialStep = waitState;
			}
			IsTutorialWait = true;
			while(IsTutorialWait){
				yield return 0;
			}
		}
		yield break;
	}

	/// <summary>
	/// Finds the experience panel's parts, hides the level-up overlay, comment and level-max label,
	/// writes the gained experience and fixed labels, and then waits for coSetLevelUpStatus to lay
	/// out the level-up rows.
	/// </summary>
	private IEnumerator coInitExp()
	{
		//コメントとか
		expLevelUp = Util.Find(panelExp, "levelup");
		expLevelUp.SetActive(false);
		//Statusとか
		expStatus = Util.Find(panelExp, "Status");
		expComment = Util.Find(panelExp, "LabelComment");
		expComment.SetActive(false);
		//経験値ゲージ下
		expGauge = Util.Find(panelExp, "EXP");
		//レベルマックス
		levelMax = Util.Find(panelExp, "LabelLevelmax");
		levelMax.SetActive(false);

		main.SetLabelText("LabelNum", rewardInfo.exp.ToString(), expGauge);
		expGaugeSlider = Util.Find(expGauge.gameObject, "Bar_BattleEXP").GetComponent<UISlider>();
		main.SetLabelText("LabelComment", MasterMessage.GetMessage(MasterMessage.Situation.BattleResult, "LV_UP"),panelExp);
		main.SetLabelText("LabelLevelmax",  MasterMessage.GetMessage(MasterMessage.Situation.BattleResult, "LV_MAX"),panelExp);
		//経験値ゲージ下ここまで


		yield return StartCoroutine(coSetLevelUpStatus());
	}

    /// <summary>
    /// レベルの上がる必要経験値　ゲージなどの設定
    /// </summary>
    /// <returns>The set level up status.</returns>
	IEnumerator coSetLevelUpStatus()
	{
		// The panel is moved 5000 units aside so the grid can lay out while active without being
		// seen. It goes back to the origin at the end. The other coInit routines use the same
		// offset.
		panelExp.transform.localPosition = new Vector3(5000, 0, 0);
		// レベルアップを聞いたりする。
		beforeExp = rewardInfo.beforeExp;
		afterExp = beforeExp + rewardInfo.exp;
		beforeLevel = MasterDB.GetUserLevelByExp(beforeExp);
		afterLevel = MasterDB.GetUserLevelByExp(afterExp);
		
		// 経験値Bar
		MasterDB.UserLevel nextLevel = MasterDB.GetUserLevelById(beforeLevel.user_level + 1);
		// Fraction of the current level already earned. For example, with requirements of 100 for
		// this level and 200 for the next and beforeExp 150: (150-100)/(200-100) = 0.5. It stays 0
		// when the next requirement is not higher.
		float scale = 0;
		if (nextLevel.require_exp > beforeLevel.require_exp) {
			scale = (float)(beforeExp - beforeLevel.require_exp) / (float)(nextLevel.require_exp - beforeLevel.require_exp);
		}
		expGaugeSlider.sliderValue = scale;
		LvUpObjList = new List<GameObject>();
		// レベルアップ情報
		if (beforeLevel.user_level < afterLevel.user_level) {
			// 背景
			GameObject backGround = Util.Find(expStatus, "Background");
			LvUpObjList.Add(backGround);
			// 表示オブジェクト
			GameObject grid = Util.Find(expStatus, "UIGrid");
			// レベルアップ
			GameObject obj = Util.Find(grid, "Contents1");
			main.SetLabelText("LabelLv",  MasterMessage.GetMessage(MasterMessage.Situation.User, "LV"), obj);
			main.SetLabelText("LabelLvPre", beforeLevel.user_level.ToString(), obj);
			main.SetLabelText("LabelLvAfter", afterLevel.user_level.ToString(), obj);
			obj.SetActive(true);
			LvUpObjList.Add(obj);
			// SP上限
			obj = Util.Find(grid, "Contents2");
			// The SP row is shown only when the stamina limit grew between the two levels. The
			// friend row below follows the same rule.
			if (beforeLevel.stamina_point < afterLevel.stamina_point) {
				main.SetLabelText("LabelLv",  MasterMessage.GetMessage(MasterMessage.Situation.User, "SP_LIMIT"), obj);
				main.SetLabelText("anim/LabelLvPre", beforeLevel.stamina_point.ToString(), obj);
				main.SetLabelText("anim/LabelLvAfter", afterLevel.stamina_point.ToString(), obj);
				obj.SetActive(true);
				LvUpObjList.Add(obj);
			} else {
				obj.SetActive(false);
			}
			// フレンド上限
			obj = Util.Find(grid, "Contents3");
			if (beforeLevel.friend_num < afterLevel.friend_num) {
				main.SetLabelText("LabelLv",  MasterMessage.GetMessage(MasterMessage.Situation.User, "FRIEND_LIMIT"), obj);
				main.SetLabelText("anim/LabelLvPre", beforeLevel.friend_num.ToString(), obj);
				main.SetLabelText("anim/LabelLvAfter", afterLevel.friend_num.ToString(), obj);
				obj.SetActive(true);
				LvUpObjList.Add(obj);
			} else {
				obj.SetActive(false);
			}
			// 次レベル報酬
			obj = Util.Find(grid, "Contents4");
			// Only the first reward entry for the new level's reward id is shown. The row is
			// hidden when there are none.
			List<MasterDB.UserLevelReward> rs = MasterDB.GetUserLevelRewardByUserLevelRewardId(afterLevel.user_level_reward_id);
			if (0 < rs.Count) {
				Sollavo.Lib.Web.Api.Reward.Reward r = new Sollavo.Lib.Web.Api.Reward.Reward();
				r.rewardType = rs[0].reward_type;
				r.rewardValue = rs[0].reward_value;
				r.rewardNum = rs[0].reward_num;
				main.SetLabelText("anim/GetItem", string.Format("{0} {1}", r.makeRewardSimpleText(), MasterMessage.GetMessage(MasterMessage.Situation.User, "LEVELUP_REWARD")), obj);
				obj.SetActive(true);
				LvUpObjList.Add(obj);
			} else {
				obj.SetActive(false);
			}
			// The grid is positioned once the visible rows are known, and the code waits until
			// repositionNow clears. Only then are the rows hidden, so coShowExpShowResult reveals
			// them in their laid-out places.
			UIGrid g = grid.GetComponent<UIGrid>();
			g.Reposition();
			while (g.repositionNow) {
				yield return 0;
			}
			foreach (GameObject lvupobj in LvUpObjList) {
				lvupobj.SetActive(false);
			}
		}
		expStatus.SetActive(false);
		panelExp.transform.localPosition = new Vector3(0, 0, 0);
	}

	/// <summary>
	/// Sorts the rewarded currencies by currency_type: type 2 fills the ZnNum label, type 3 fills
	/// the GPNum label, and type 5 entries become medal rows. If several entries share type 2 or 3,
	/// the last one read wins. When all three are empty the panel is marked skipped before the
	/// first yield, so the flag is set as soon as coShowExpInit starts this.
	/// </summary>
	private IEnumerator coInitZenny()
	{
		isZennySkip = false;
		int zennyNum = 0;
		int gachaNum = 0;
		Dictionary<int, int> BattleCoinList = new Dictionary<int, int>();
		foreach (KeyValuePair<int, int> currecy in rewardInfo.rewardCurrencyList) {
			MasterDB.Currency CurrencyInfo = MasterDB.GetCurrencyById(currecy.Key);
			if (CurrencyInfo.currency_type == 2) {
				zennyNum = currecy.Value;
			} else if (CurrencyInfo.currency_type == 3) {
				gachaNum = currecy.Value;
			} else if (CurrencyInfo.currency_type == 5){
				BattleCoinList.Add( currecy.Key,currecy.Value);
			}
		}
		if ((zennyNum == 0)&&(gachaNum == 0)&&(BattleCoinList.Count ==0)) {
			isZennySkip = true;
		}
		if (isZennySkip) {
			panelCoin.SetActive(false);
			yield break;
		}
		panelCoin.transform.localPosition = new Vector3(5000, 0, 0);
		panelCoin.SetActive(true);

		//MedalGet
		List<KeyValuePair<int, int>> coinInfoList = new List<KeyValuePair<int,int>>(BattleCoinList);
		// The comparer returns b minus a, which sorts by descending currency key: keys 7 and 9
		// come out as 9 then 7.
		coinInfoList.Sort (
			delegate(KeyValuePair<int, int> a,KeyValuePair<int, int> b) {
				int a1 = a.Key;
                int b1 = b.Key;
				return b1 - a1;
		});
		BattleCoinObjList = new List<GameObject>();
		GameObject Medal = Util.Find(panelCoin, "Medal");

		if (BattleCoinList.Count == 0)
		{
			//各MedalGetTrue
			Medal.SetActive(false);
		}
		else
		{
			Medal.SetActive(true);
			GameObject MedalSingle = Util.Find(Medal, "Medal1");
			GameObject MedalDouble = Util.Find(Medal, "Medal2");
			//各MedalGetTrue

			MasterDB.CurrencyImage imageInfo = null ;
			int count;
			// With exactly one medal currency, the single layout's MedalContents row is used.
			if (BattleCoinList.Count == 1) {
				MedalSingle.SetActive(true);
				MedalDouble.SetActive(false);
				foreach (KeyValuePair<int, int> coinInfo in coinInfoList){
					imageInfo = MasterDB.GetCurrencyImageById( coinInfo.Key );
					GameObject root = Util.Find(MedalSingle, "MedalContents");
					BattleCoinObjList.Add( root );
					//MedalGetNum
					//each起動
					UISprite sprite = Util.Find(root,"BattleCoin").GetComponent<UISprite>();
					sprite.spriteName = imageInfo.image;
					// The sprite is scaled to the width and height stored for this currency image,
					// not to the sprite's own size.
					sprite.transform.localScale = new Vector3((float)imageInfo.battle_result_width, (float)imageInfo.battle_result_height, 1f);
					main.SetLabelText("Label", "+" + coinInfo.Value, root);
					root.SetActive(false);
				} 
			} else {
				MedalSingle.SetActive(false);
				MedalDouble.SetActive(true);
				// Two or more medal currencies use MedalContents1 and MedalContents2. count stops
				// the loop after the second entry, so only the two highest keys appear.
				count = 0;
				foreach (KeyValuePair<int, int> coinInfo in coinInfoList){
					count += 1 ;
					if (count > 2){
						break;
					}
					imageInfo = MasterDB.GetCurrencyImageById( coinInfo.Key );
					GameObject root = Util.Find(MedalDouble, "MedalContents"+count);
					BattleCoinObjList.Add( root );
					//each起動
					UISprite sprite = Util.Find(root,"BattleCoin").GetComponent<UISprite>();
					sprite.spriteName = imageInfo.image;
					sprite.transform.localScale = new Vector3((float)imageInfo.battle_result_width, (float)imageInfo.battle_result_height, 1f);
					main.SetLabelText("Label", "+" + coinInfo.Value, root);
					root.SetActive(false);
					// Called with the extra false argument and then null-checked, so a medal row
					// without this child is allowed.
					GameObject ClearAnim = Util.Find(root,"ClearAnim", false);
					if (ClearAnim != null)
					{
						ClearAnim.SetActive(false);
						FlushCoinObj = ClearAnim;
						isCoinFlush = (coinInfo.Key == 5002);
					}
				} 	
			}
		}
		yield return 0;
		
		//ゼニー
		main.SetLabelText("ZnNum", zennyNum.ToString(), panelCoin);
		//Gate
		main.SetLabelText("GPNum", gachaNum.ToString(), panelCoin);
		yield return 0;

		// The panel stays built but inactive until coShowZennyInit brings it back on screen.
		panelCoin.SetActive(false);
	}

	/// <summary>
	/// Clones the table's Contents template once per rewarded card and names the clones CardObj01,
	/// CardObj02 and so on (format {0:00}). Each clone gets a card face, with the face's UIPanel
	/// component removed and the face hidden until opening. Then the template is hidden and the
	/// table is laid out.
	/// </summary>
	private IEnumerator coInitCard()
	{
		isCardSkip = false;
		int cardCount = rewardInfo.rewardCardList.Count;
		//カードが一つもなかったらスキップ
		if (cardCount == 0) {
			isCardSkip = true;
		}
		if (isCardSkip) {
			panelGetCard.SetActive(false);
			yield break;
		}
		panelGetCard.transform.localPosition = new Vector3(5000, 0, 0);
		panelGetCard.SetActive(true);
		
		//カード
		CardObjList = new List<GameObject>();
		GameObject cardTable = Util.Find(panelGetCard, "UITableCard");
		GameObject prefab = Util.Find(cardTable, "Contents");
		int count = 1;
		foreach (CardInfo card in rewardInfo.rewardCardList) {
			GameObject newObj = Instantiate(prefab) as GameObject;
			newObj.name = string.Format("CardObj{0:00}", count);
			newObj.transform.parent = prefab.transform.parent;
			newObj.transform.localPosition = prefab.transform.localPosition;
			newObj.transform.localScale = prefab.transform.localScale;
			GameObject cardFace = main.SetCardFace(newObj, card, true);
			UIPanel panel = cardFace.GetComponent<UIPanel>();
			if (panel != null) {
				Destroy(panel);
			}
			GameObject anim1 = Util.Find(newObj, "anim/CardAnim01");
			GameObject anim2 = Util.Find(newObj, "anim/CardAnim02");
			GameObject anim3 = Util.Find(newObj, "anim/CardAnim03");
			// SR and above use CardAnim01, R and above use CardAnim02, and all others use
			// CardAnim03. coShowCardOpen picks the child with the same thresholds, so both places
			// must change together.
			if (card.rarity >= DataTable.CardOriginal.Rarity.SR) {
				anim1.SetActive(true);
				anim2.SetActive(false);
				anim3.SetActive(false);
			} else if (card.rarity >= DataTable.CardOriginal.Rarity.R) {
				anim1.SetActive(false);
				anim2.SetActive(true);
				anim3.SetActive(false);
			} else {
				anim1.SetActive(false);
				anim2.SetActive(false);
				anim3.SetActive(true);
			}
			cardFace.SetActive(false);
			newObj.SetActive(true);
			CardObjList.Add(newObj);
			count++;
		}


		yield return 0;
		// The template is turned off before Reposition so the table lays out only the clones.
		prefab.SetActive(false);
		UITable t = cardTable.GetComponent<UITable>();
		t.Reposition();
		while (t.repositionNow) {
			yield return 0;
		}
		panelGetCard.SetActive(false);
	}
	
	/// <summary>
	/// Collects currencies of type 4 and 12 as material items and clones the table's Contents
	/// template for each. It marks which rows get the extra effect and lays them out hidden. When
	/// none are found the stage is marked skipped before the first yield.
	/// </summary>
	private IEnumerator coInitItem()
	{
		isItemSkip = false;
		Dictionary<int, int> EvoMaterialList = new Dictionary<int, int>();
		foreach (KeyValuePair<int, int> currecy in rewardInfo.rewardCurrencyList) {
			MasterDB.Currency CurrencyInfo = MasterDB.GetCurrencyById(currecy.Key);
			if ((CurrencyInfo.currency_type == 4) || (CurrencyInfo.currency_type == 12)) {
				EvoMaterialList.Add (currecy.Key, currecy.Value);
			}
		}
		if (EvoMaterialList.Count ==0)
		{
			isItemSkip = true;
		}
		if (isItemSkip) {
			panelGetItem.SetActive(false);
			yield break;
		}

		panelGetItem.transform.localPosition = new Vector3(5000, 0, 0);
		panelGetItem.SetActive(true);
		
		List<KeyValuePair<int, int>> evo = new List<KeyValuePair<int,int>>(EvoMaterialList);
		// Higher currency_type sorts first, with ties sorted by ascending key. For example, type
		// 12 rows come before type 4 rows, and two type 4 keys 3 and 8 come out as 3 then 8.
		evo.Sort (
			delegate(KeyValuePair<int, int> a,KeyValuePair<int, int> b) {
				MasterDB.Currency c = MasterDB.GetCurrencyById(a.Key);
				MasterDB.Currency d = MasterDB.GetCurrencyById(b.Key);
				int x = d.currency_type - c.currency_type;
				if (x != 0) return x;
				else return a.Key - b.Key;
		});

		EvoMaterialObjList = new List<GameObject>();
		GameObject matTable = Util.Find(panelGetItem, "UITableItem");
		GameObject prefab = Util.Find(matTable, "Contents");
		int count = 1;
		foreach (KeyValuePair<int, int> material in evo){
			GameObject matObj = Instantiate(prefab) as GameObject;
			matObj.name = string.Format("MatObj{0:00}", count);
			matObj.transform.parent = prefab.transform.parent;
			matObj.transform.localPosition = prefab.transform.localPosition;
			matObj.transform.localScale = prefab.transform.localScale;
			
			int num = material.Value;
			main.SetLabelText("Item/ItemNum", num.ToString(), matObj);
			UISprite sprite = Util.Find(matObj,"Item/SlicedSprite (item_awaken_04)").GetComponent<UISprite>();
			MasterDB.CurrencyImage CurrencyImage = MasterDB.GetCurrencyImageById( material.Key );
			sprite.spriteName = CurrencyImage.image;
			sprite.MakePixelPerfect();
			matObj.SetActive(true);
			// Both effect children are looked up without a null check, so each template must
			// contain ClearAnim and ClearAnimArousal.
			GameObject ClearAnim = Util.Find(matObj, "ClearAnim");
			ClearAnim.SetActive(false);
			ClearAnim = Util.Find(matObj, "ClearAnimArousal");
			ClearAnim.SetActive(false);
			// Rows are sorted into the two effect lists only by the exact keys compared here.
			// coShowItemStart checks membership by object reference.
			if (material.Key == 4008)
			{
				FlushItemList.Add ( matObj );
			}
			if ((material.Key == 12013)
				||(material.Key == 12023)
				||(material.Key == 12033))
			{
				FlushArousalItemList.Add ( matObj );
			}
			EvoMaterialObjList.Add( matObj );
			count++;
		}
		yield return 0;
		prefab.SetActive(false);
		// After one frame, any Item animation that is already playing is jumped to its end before
		// the table is positioned.
		foreach (GameObject obj in EvoMaterialObjList){
			GameObject item = Util.Find(obj, "Item");
			if (item.animation.isPlaying) {
				SkipAnimation(item);
			}
		}
		yield return 0;
		
		UITable t = matTable.GetComponent<UITable>();
		t.Reposition();
		while (t.repositionNow) {
			yield return 0;
		}
		// The rows are hidden so coShowItemStart can reveal them one by one.
		foreach (GameObject obj in EvoMaterialObjList){
			obj.SetActive(false);
		}
		panelGetItem.SetActive(false);
	}

	/// <summary>
	/// Runs Init and the experience setup, then waits for this object's own animation to stop
	/// before moving to the Exp stage.
	/// </summary>
	private IEnumerator coInit()
	{
		//初期化
		Init();
		yield return StartCoroutine(coInitExp());
		while (gameObject.animation.isPlaying) {
			yield return 0;
		}
		ChangeMainState(RewardResultState.Exp);
	}
	
	// 経験値 -> Now
	private IEnumerator coShowExp()
	{
		//経験値表示前に各項目表示準備	   
		yield return StartCoroutine(coShowExpInit());
		//経験値ゲージ
		yield return StartCoroutine(coShowExpGaugeAdd());
		//結果表示
		yield return StartCoroutine(coShowExpShowResult());
		//チュートリアルの場合は待機
		yield return StartCoroutine( WaitTutorial(RewardResultState.Exp) );
		//終了アニメーション
		yield return StartCoroutine(coShowExpEnd());		
	}

	/// <summary>
	/// Each StartCoroutine runs its routine up to its first yield at once. So isZennySkip,
	/// isCardSkip and isItemSkip are already set when this returns, while the card and item layouts
	/// carry on over later frames.
	/// </summary>
	private IEnumerator coShowExpInit()
	{
		//一度動きを無くす為
		yield return 0;
		//裏で起動しておく
		StartCoroutine(coInitZenny());
		StartCoroutine(coInitCard());
		StartCoroutine(coInitItem());
		isExpSkip = false;
	}

	/// <summary>
	/// Fills the gauge one level per ExpGaugeSpan seconds. Start time is scale times span, so
	/// filling resumes from the current fill. Example with requirements 100/200/300, beforeExp 150,
	/// afterExp 250 and span 0.5: time starts at 0.25. At 0.5 it wraps to level 2 with range
	/// 200-300 and starts coShowLevelUpEnd. The fill then stops once Lerp reaches 250, with the
	/// slider at 0.5.
	/// </summary>
	private IEnumerator coShowExpGaugeAdd()
	{
		int nowLevel = beforeLevel.user_level;
		int nowLevelExp = beforeLevel.require_exp;
		int nextExp = MasterDB.GetUserLevelById(nowLevel + 1).require_exp;
		// An equal requirement for the next level means no higher level exists. The level-max
		// label is shown and the gauge is left unchanged.
		if (nextExp == nowLevelExp) {
			levelMax.SetActive(true);
			yield break;
		}
		int dispExp = beforeExp;
		float scale = (float)(dispExp - nowLevelExp) / (float)(nextExp - nowLevelExp);
		float time = scale * ExpGaugeSpan;
		do{
			// スキップ
			if (isExpSkip == false && Input.GetMouseButtonDown(0)) {
				isExpSkip = true;
			}
			// A click sets the gauge straight to the final level's fill. It plays only the final
			// level-up effect, and only if the level rose.
			if (isExpSkip) {
				if(beforeLevel.user_level < afterLevel.user_level){
					StartCoroutine(coShowLevelUpEnd());
				}
				nowLevelExp = afterLevel.require_exp;
				nextExp = MasterDB.GetUserLevelById(afterLevel.user_level + 1).require_exp;
				dispExp = afterExp;
				scale = (float)(dispExp - nowLevelExp) / (float)(nextExp - nowLevelExp);
				expGaugeSlider.sliderValue = scale;
				break;
			}
			time += Time.deltaTime;
			if (time >= ExpGaugeSpan) {
				float beforeTime = time;
				time -= ExpGaugeSpan;
				nowLevel++;
				nowLevelExp = MasterDB.GetUserLevelById(nowLevel).require_exp;
				nextExp = MasterDB.GetUserLevelById(nowLevel + 1).require_exp;
				// Reaching the final level plays the ending effect, passing an intermediate level
				// plays the repeat effect, and going past the final level undoes the step and
				// restores the time from before the wrap.
				if (nowLevel == afterLevel.user_level) {
					StartCoroutine(coShowLevelUpEnd());
				} else if (nowLevel > afterLevel.user_level) {
					nowLevel--;
					nowLevelExp = MasterDB.GetUserLevelById(nowLevel).require_exp;
					nextExp = MasterDB.GetUserLevelById(nowLevel + 1).require_exp;
					time = beforeTime;
				} else {
					StartCoroutine(coShowLevelUpRepeat());
				}
				// If the new level has no higher requirement, the gauge is shown full and filling
				// stops.
				if (nextExp == nowLevelExp) {
					dispExp = nowLevelExp;
					scale = 1.0f;
					expGaugeSlider.sliderValue = scale;
					break;
				}
			}
			scale = time / ExpGaugeSpan;
			dispExp = (int)Mathf.Lerp((float)nowLevelExp, (float)nextExp, scale);
			// Filling stops exactly at afterExp, with the fill recomputed from the real value
			// rather than the frame's time.
			if (dispExp >= afterExp) {
				dispExp = afterExp;
				scale = (float)(dispExp - nowLevelExp) / (float)(nextExp - nowLevelExp);
				expGaugeSlider.sliderValue = scale;
				break;
			}
			expGaugeSlider.sliderValue = scale;
			yield return 0;
		} while (true);
	}

	/// <summary>
	/// Plays the repeat clip once. Afterwards it hides the overlay only when no skip has happened,
	/// because the skip path starts coShowLevelUpEnd on the same object.
	/// </summary>
	private IEnumerator coShowLevelUpRepeat()
	{
		expLevelUp.SetActive(true);
		expLevelUp.animation.Play("LevelupRepeat");

		AudioToolkitRequest.PlaySE("se_stg_pl_lvup");

		while (expLevelUp.animation.IsPlaying("LevelupRepeat")) {
			yield return 0;
		}
		if( isExpSkip == false) {
		    expLevelUp.SetActive(false);
		}
	}

	/// <summary>
	/// Plays the ending clip to its end and then starts LevelupLoop, which leaves the overlay
	/// showing for the rest of the stage.
	/// </summary>
	private IEnumerator coShowLevelUpEnd()
	{
		expLevelUp.SetActive(true);
		expLevelUp.animation.Play("LevelupEnd");

		AudioToolkitRequest.PlaySE("se_stg_pl_lvup");

		while (expLevelUp.animation.IsPlaying("LevelupEnd")) {
			yield return 0;
		}
		expLevelUp.animation.Play("LevelupLoop");
	}

	/// <summary>
	/// Shows the status block and then each level-up row in list order, playing the row's "anim"
	/// child or the row itself. Once a click sets isExpSkip, this and every later row jump to their
	/// end instead of being waited on.
	/// </summary>
	private IEnumerator coShowExpShowResult()
	{
		//レベルアップ表示
		if (beforeLevel.user_level < afterLevel.user_level) {
			expStatus.SetActive(true);
			expComment.SetActive(true);
			foreach (GameObject obj in LvUpObjList) {
				obj.SetActive(true);
				GameObject target = Util.Find(obj, "anim", false);
				if (target == null) {
					target = obj;
				}
				target.animation.Play();
				if (isExpSkip) {
					SkipAnimation(target);
				} else {
					while (target.animation.isPlaying) {
						if (isExpSkip == false && Input.GetMouseButtonDown(0)) {
							isExpSkip = true;
						}
						if (isExpSkip) {
							SkipAnimation(target);
						}
						yield return 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves to the first panel that is not skipped, in the order currency, cards, items, after the
	/// wait timer and the panel's "out" clip. If all three are skipped it goes straight to End with
	/// no wait and leaves the experience panel showing.
	/// </summary>
	private IEnumerator coShowExpEnd()
	{
		//終わって次
		if (isZennySkip == false) {
			yield return StartCoroutine(coWaitTimer());
			panelExp.animation.Play("out");
			while(panelExp.animation.IsPlaying("out")) {
				yield return 0;
			}
			panelExp.SetActive(false);
			ChangeMainState(RewardResultState.Zenny);
		} else if (isCardSkip == false) {
			yield return StartCoroutine(coWaitTimer());
			panelExp.animation.Play("out");
			while(panelExp.animation.IsPlaying("out")) {
				yield return 0;
			}
			panelExp.SetActive(false);
			ChangeMainState(RewardResultState.Card);
		} else if (isItemSkip == false) {
			yield return StartCoroutine(coWaitTimer());
			panelExp.animation.Play("out");
			while(panelExp.animation.IsPlaying("out")) {
				yield return 0;
			}
			panelExp.SetActive(false);
			ChangeMainState(RewardResultState.Item);
		} else {
			ChangeMainState(RewardResultState.End);
		}
	}

	private IEnumerator coShowZenny()
	{
		//ゼニー獲得時に各項目表示準備
		yield return StartCoroutine(coShowZennyInit());
		//コイン表示
		yield return StartCoroutine(coShowZennyCoin());
		//チュートリアルの場合は待機
		yield return StartCoroutine( WaitTutorial(RewardResultState.Zenny) );
		//終了アニメーション
		yield return StartCoroutine(coShowZennyEnd());		
	}

	/// <summary>
	/// Brings the prepared panel back from its off-screen position, plays "in", and then clears
	/// isZennySkip so it now only tracks clicks.
	/// </summary>
	private IEnumerator coShowZennyInit()
	{
		panelCoin.transform.localPosition = Vector3.zero;
		panelCoin.SetActive(true);
		panelCoin.animation.Play("in");
		while (panelCoin.animation.IsPlaying("in")) {
			yield return 0;
		}
		//スキップフラグ
		isZennySkip = false;
	}

	/// <summary>
	/// Reveals the medal rows in their sorted order with the same click-skip rule as the level-up
	/// rows. The flush effect comes last and plays only when isCoinFlush is set and an effect
	/// object was stored.
	/// </summary>
	private IEnumerator coShowZennyCoin()
	{
		AudioToolkitRequest.PlaySE("se_item_get_01");

		foreach (GameObject obj in BattleCoinObjList) {
			obj.SetActive(true);
			obj.animation.Play();
			if (isZennySkip) {
				SkipAnimation(obj);
			} else {
				while (obj.animation.isPlaying) {
					if (isZennySkip == false && Input.GetMouseButtonDown(0)) {
						isZennySkip = true;
					}
					if (isZennySkip) {
						SkipAnimation(obj);
					}
					yield return 0;
				}
			}
		}
		// Flush
		if ( isCoinFlush && (FlushCoinObj != null) ){
			FlushCoinObj.SetActive(true);
			FlushCoinObj.animation.Play();
			if (isZennySkip) {
				SkipAnimation(FlushCoinObj);
			} 
			while (FlushCoinObj.animation.isPlaying) {
				if (isZennySkip == false && Input.GetMouseButtonDown(0)) {
					isZennySkip = true;
				}
				if (isZennySkip) {
					SkipAnimation(FlushCoinObj);
				}
				yield return 0;
			}
		}

	}

	/// <summary>
	/// Same choice as coShowExpEnd, but only between the card panel, the item panel and End.
	/// </summary>
	private IEnumerator coShowZennyEnd()
	{
		if (isCardSkip == false) {
			yield return StartCoroutine(coWaitTimer());
			panelCoin.animation.Play("out");
			while (panelCoin.animation.IsPlaying("out")) {
				yield return 0;
			}
			panelCoin.SetActive(false);
			ChangeMainState(RewardResultState.Card);
		} else if (isItemSkip == false){
			yield return StartCoroutine(coWaitTimer());
			panelCoin.animation.Play("out");
			while (panelCoin.animation.IsPlaying("out")) {
				yield return 0;
			}
			panelCoin.SetActive(false);
			ChangeMainState(RewardResultState.Item);
		} else {
			ChangeMainState(RewardResultState.End);
		}
	}

	//カード表示
	private IEnumerator coShowCard()
	{
		//カードゲット時に各項目表示準備
		yield return StartCoroutine(coShowCardInit());
		//カード表示
		yield return StartCoroutine(coShowCardList());
		//カード開封
		yield return StartCoroutine(coShowCardOpen());
		//チュートリアルの場合は待機
		yield return StartCoroutine( WaitTutorial(RewardResultState.Card) );
		//終了アニメーション
		yield return StartCoroutine(coShowCardEnd());		
	}

	/// <summary>
	/// Brings the card panel on screen with its "in" clip and then clears isCardSkip for click
	/// skipping.
	/// </summary>
	private IEnumerator coShowCardInit()
	{
		panelGetCard.transform.localPosition = Vector3.zero;
		panelGetCard.SetActive(true);
		panelGetCard.animation.Play("in");
		while (panelGetCard.animation.IsPlaying("in")) {
			yield return 0;
		}
		AudioToolkitRequest.PlaySE("se_item_get_01");
		isCardSkip = false;
	}

	private IEnumerator coShowCardList()
	{
		yield return 0;
	}

	/// <summary>
	/// For each card it picks the rarity's anim child and plays that child's clips in the Animation
	/// component's own order. A clip whose first seven characters are "CardGet" shows the card face
	/// before it plays. CardEffectLoop is started without waiting. Every other clip plays a sound
	/// and is waited on or jumped to its end after a click.
	/// </summary>
	private IEnumerator coShowCardOpen()
	{
		foreach (GameObject obj in CardObjList) {
			GameObject cardFace = Util.Find(obj, "CardFace");
			CardInfo info = cardFace.GetComponent<CardFace>().cardInfo;
			GameObject target;
			if (info.rarity >= DataTable.CardOriginal.Rarity.SR) {
				target = Util.Find(obj, "anim/CardAnim01");
			} else if (info.rarity >= DataTable.CardOriginal.Rarity.R) {
				target = Util.Find(obj, "anim/CardAnim02");
			} else {
				target = Util.Find(obj, "anim/CardAnim03");
			}
			string clipName = string.Empty;
			foreach (AnimationState state in target.animation) {
				clipName = state.name;
				if (clipName.Substring(0, 7) == "CardGet") {
					cardFace.SetActive(true);
				} else if (clipName == "CardEffectLoop") {
                    target.animation.Play(clipName);
					continue;
				}
				target.animation.Play(clipName);
				AudioToolkitRequest.PlaySE("se_sucs_cdop");
				while (target.animation.IsPlaying(clipName)) {
					if (isCardSkip == false && Input.GetMouseButtonDown(0)) {
						isCardSkip = true;
					}
					if (isCardSkip) {
						SkipAnimation(target);
					}
					yield return 0;
				}
			}
		}
		yield return 0;
	}

	/// <summary>
	/// Goes to the item panel only when items were prepared. Otherwise it ends without the wait
	/// timer and leaves the card panel on screen.
	/// </summary>
	private IEnumerator coShowCardEnd()
	{
		if (isItemSkip == false) {
			yield return StartCoroutine(coWaitTimer());
			panelGetCard.animation.Play("out");
			while (panelGetCard.animation.IsPlaying("out")) {
				yield return 0;
			}
			panelGetCard.SetActive(false);
			ChangeMainState(RewardResultState.Item);
		} else {
			ChangeMainState(RewardResultState.End);
		}
	}

	//アイテム表示
	private IEnumerator coShowItem()
	{
		//アイテムをゲットした時に各項目表示準備
		yield return StartCoroutine(coShowItemInit());
		//アイテムオブジェクト出力
		yield return StartCoroutine(coShowItemStart());
		//チュートリアルの場合は待機
		yield return StartCoroutine( WaitTutorial(RewardResultState.Item) );
		//終了アニメーション
		yield return StartCoroutine(coShowItemEnd());		
	}
	
	/// <summary>
	/// Brings the item panel on screen with its "in" clip and then clears isItemSkip for click
	/// skipping.
	/// </summary>
	private IEnumerator coShowItemInit()
	{
		panelGetItem.transform.localPosition = Vector3.zero;
		panelGetItem.SetActive(true);
		panelGetItem.animation.Play("in");
		while (panelGetItem.animation.IsPlaying("in")) {
			yield return 0;
		}
		AudioToolkitRequest.PlaySE("se_item_get_01");
		isItemSkip = false;
	}

	/// <summary>
	/// Reveals each item row and plays its Item child. Effect rows then play ClearAnim or
	/// ClearAnimArousal and hide it afterwards. A row that starts after a skip only jumps its Item
	/// clip to the end, so its effect is not shown.
	/// </summary>
	private IEnumerator coShowItemStart()
	{
		foreach (GameObject obj in EvoMaterialObjList) {
			obj.SetActive(true);
			GameObject anim = Util.Find(obj, "Item");
			anim.animation.Play();
			//スキップが押されるかアニメーションが終わるの待機
			if (isItemSkip) {
				SkipAnimation(anim);
			} else {
				while (anim.animation.isPlaying) {
					if (isItemSkip == false && Input.GetMouseButtonDown(0)) {
						isItemSkip = true;
					}
					if (isItemSkip) {
						SkipAnimation(anim);
					}
					yield return 0;
				}
				// Flush
				GameObject ClearAnim = null;
				if ( FlushItemList.Contains ( obj ) ){
					ClearAnim = Util.Find(obj, "ClearAnim", true);
				}
				else if ( FlushArousalItemList.Contains ( obj ) ){
					ClearAnim = Util.Find(obj, "ClearAnimArousal", true);
				}
				if (ClearAnim != null) {
					ClearAnim.SetActive(true);
					ClearAnim.animation.Play();
					if (isItemSkip) {
						SkipAnimation(ClearAnim);
					} else {
						while (ClearAnim.animation.isPlaying) {
							if (isItemSkip == false && Input.GetMouseButtonDown(0)) {
								isItemSkip = true;
							}
							if (isItemSkip) {
								SkipAnimation(ClearAnim);
							}
							yield return 0;
						}
						ClearAnim.SetActive(false);
					}
				}
			}
		}
		// Both lists are emptied once the item stage has shown its rows.
		FlushItemList.Clear();
		FlushArousalItemList.Clear();
	}
	
	/// <summary>
	/// The item panel is the last reward panel, so this always moves to End and leaves the panel
	/// visible behind the OK button.
	/// </summary>
	private IEnumerator coShowItemEnd()
	{
		yield return 0;
		ChangeMainState(RewardResultState.End);

	}

	/// <summary>
	/// Shows the OK button and waits until isConfirm is set. It then sets Delete, which ends
	/// coShowResult's loops, and calls EndAction before the dialog is destroyed.
	/// </summary>
	private IEnumerator coShowEnd()
	{
		yield return 0;
		confirmButton.SetActive(true);
		while (true) {
			if (isConfirm) {
				break;
			}
			yield return 0;
		}
		ChangeMainState(RewardResultState.Delete);
		if (EndAction != null) {
			EndAction();
		}
	}

	private void ChangeMainState(RewardResultState newState)
	{
		state = newState;
	}

	/// <summary>
	/// Named in the SetButtonMessage call in Init. It only sets the flag, and coShowEnd reacts on
	/// its next frame.
	/// </summary>
	void OnButtonConfirm()
	{
		isConfirm = true;
	}

	/// <summary>
	/// With no parent given, it uses the active DialogCamera object and returns null if there is
	/// none. It loads and instantiates the result prefab under the parent and returns its
	/// RewardResult, adding one if the prefab lacks it. The caller must still call SetRewardInfo
	/// and a Start method.
	/// </summary>
	public static RewardResult ShowResultDialog(GameObject parent=null)
	{
		if (parent == null) {
			parent = Util.FindActive("DialogCamera");
			if (parent == null) {
				return null;
			}
		}

		GameObject prefab = Util.ResourceLoad<GameObject>("Prefab/BattleResult/Panel(Menu91BattleResult)");
		GameObject resultObj = Util.Instantiate<GameObject>(prefab);
		Util.AddChildKeepLocalParam(parent, resultObj, true);
		RewardResult result = resultObj.GetComponent<RewardResult>();
		if (result == null) {
			result = resultObj.AddComponent<RewardResult>();
		}

		return result;
    }
}
