/*
 * Builds and shows a scrollable stage-info popup for one quest area: enemy colour types, a hint
 * text, the rewards enemies can drop, and optional clear conditions with their reward. Show starts
 * LoadAndDisplay, which runs LoadInfo and then Display as coroutines behind a loading panel.
 * LoadInfo reads master data into private lists and sets _Initialized only when it reaches its
 * end. Display then fills each section from those lists and wires the close and back buttons. Most
 * loops yield a frame per step, so a large reward list is spread over several frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BraleTor.Csv;
using UnityEngine;

namespace BraleTor
{
	/// <summary>
	/// Holds scene references, found by path in InitGameObject or set later by the condition setup
	/// coroutines, and the data gathered by LoadInfo. Nothing here is shown until a Show call has
	/// completed both coroutines.
	/// </summary>
	public class StageInfoPopup : MonoBehaviour
	{
		public UIDraggablePanel ViewDraggablePanel;
		
		public UITable ViewTable;
		
		public UILabel CardTypeLabelTitle;
		
		public UIGrid CardTypeGrid;
		
		/// <summary>
		/// Indexed by SetupCardType as 0 = Red, 1 = Blue, 2 = Green, so the add order in
		/// InitGameObject must stay in step with that switch.
		/// </summary>
		public List<GameObject> CardTypeIcons;
		
		public UILabel HintLabelTitle;
		
		public UILabel HintLabelContents;
		
		public UILabel DropLabelTitle;
		
		public UITable DropTable;
		
		public GameObject DropPrefab;
	    
		public UIButtonMessage CloseButton;
		
		public GameObject PopupPanel;
		
		//HARDQUEST
		public UITable CondtionInfoTable;
		/// <summary>
		/// Condition objects are not bound in InitGameObject; SetupConditionInfo, AddConditionChild
		/// and SetupConditionRewards look them up under PopupPanel each time they run.
		/// </summary>
		public GameObject ConditionInfo;
		public GameObject CondtionInfoPrefab;
		
		public UITable ConditionRewardTable;
		public GameObject ConditionReward;
		public GameObject ConditionRewardPrefab;

		public UILabel ConditionLabelTitle;
		public UILabel ConditionRewardLabelTitle;
		
		/// <summary>
		/// Display checks this flag and shows an error dialog instead of the popup when it is
		/// false. Init clears it and only the last line of LoadInfo sets it, so any early exit from
		/// LoadInfo leaves it false.
		/// </summary>
		private bool _Initialized;
		
		/// <summary>
		/// Filled only from the three members of the last collected enemy, so it holds at most
		/// three entries and may repeat a type.
		/// </summary>
		private List<CardType> _CardTypes;
		
		private string _Hints;
		
		private List<CardInfo> _RankUpCards;

		/// <summary>
		/// Receives currencies of type EVO from PresortEnemyRewardCurrency, not AROUSAL_ITEM ones.
		/// </summary>
		private List<MasterDB.Currency> _FighterOpenItems;
		
		private List<CardInfo> _BuildupCards;
		
		private List<CardInfo> _OtherCards;

        private List<MasterDB.Currency> _OtherItems;
		
		/// <summary>
		/// Receives currencies of type AROUSAL_ITEM, and is listed first in the drop section.
		/// </summary>
		private List<MasterDB.Currency> _CardEvoItems;

		//HARDQUEST
		private List<MasterDBQuestCondition.QuestCondtion> _Condtions;
	
		// Use this for initialization
		private void Start ()
		{
		
		}
	
		// Update is called once per frame
		private void Update ()
		{
		
		}
		
		public void Init()
		{
			// Drops all data from a previous stage so nothing carries over between popups.
			// LoadInfo calls this before it does anything else.
			_Initialized = false;
			_CardTypes = new List<CardType>();
			_Hints = string.Empty;
			_RankUpCards = new List<CardInfo>();
			_BuildupCards = new List<CardInfo>();
			_OtherCards = new List<CardInfo>();
			_FighterOpenItems = new List<MasterDB.Currency>();
			_OtherItems = new List<MasterDB.Currency>();
			_CardEvoItems = new List<MasterDB.Currency>();
			//HARDQUEST
			_Condtions = new List<MasterDBQuestCondition.QuestCondtion>();
		}
		
		public void InitGameObject(GameObject parent)
		{
            // Resolves the widgets by child path under the given root. Display and its helpers use
            // these references without null checks, so this must run before Show.
            ViewDraggablePanel = Util.FindAndGetComponent<UIDraggablePanel>(parent, "Panel(List)");
			ViewTable = Util.FindAndGetComponent<UITable>(parent, "Panel(List)/UITable");
                
			CardTypeLabelTitle = Util.FindAndGetComponent<UILabel>(parent, "TableItem01/LabelTitle");	
			CardTypeGrid = Util.FindAndGetComponent<UIGrid>(parent, "TableItem01/Grid");
			CardTypeIcons = new List<GameObject>();
			CardTypeIcons.Add(Util.Find(parent,"TableItem01/Grid/Sprite (IconRed)"));
			CardTypeIcons.Add(Util.Find(parent,"TableItem01/Grid/Sprite (IconBlue)"));
			CardTypeIcons.Add(Util.Find(parent,"TableItem01/Grid/Sprite (IconGreen)"));
			
			HintLabelTitle = Util.FindAndGetComponent<UILabel>(parent, "TableItem02/LabelTitle");	
			HintLabelContents = Util.FindAndGetComponent<UILabel>(parent, "TableItem02/LabelContents");
			
			DropLabelTitle = Util.FindAndGetComponent<UILabel>(parent, "TableItem03/LabelTitle");	
			DropTable = Util.FindAndGetComponent<UITable>(parent, "TableItem03/ItemList");
			DropPrefab = Util.Find(parent, "TableItem03/ItemPrefab");
				
			CloseButton = Util.FindAndGetComponent<UIButtonMessage>(parent, "Button_Back/Background");
			PopupPanel = parent;
		}
		
		/// <summary>
		/// Shows the wait panel, loads data and builds the view, then hides the panel. If LoadInfo
		/// stops early, Display still runs and shows the error dialog, because _Initialized is
		/// still false.
		/// </summary>
		public IEnumerator LoadAndDisplay(AreaListItem item)
		{
			//ローディング表示
			main.SetWaitPanel(true);
			
			// Waits one frame so the wait panel can appear before the master-data lookups begin.
			yield return true;
			
			yield return StartCoroutine(LoadInfo(item));
			yield return StartCoroutine(Display());
			
			//ローディング表示を消す
			main.SetWaitPanel(false);
			
			//XXX UITable の再配置がおかしいので，repositionNow ついでにもう一度処理させて調節
			ViewTable.GetComponent<UITable>().repositionNow = true;
			// The extra frame lets the forced table layout run once more after every child is in
			// place.
			yield return true;
		}
		
		public void Show(AreaListItem item)
		{
			// Runs the coroutine on this MonoBehaviour, so deactivating this object stops the load
			// part-way.
			StartCoroutine(LoadAndDisplay(item));
		}
		
		private void OnButtonClose()
		{
			// Hides the popup and takes it off the back-button stack. Display registers this
			// method for both the close button and the back button.
			PopupPanel.SetActive(false);
			BackButtonController.Remove();
		}
		
		public IEnumerator Display()
		{
			//初期化されていない時は何しない
			if(_Initialized)
			{
				// The sections are filled while the panel may still be inactive. Repositioning
				// waits until after SetActive(true) further down.
				SetupCardType();
				
				SetupHints();
				
				yield return StartCoroutine(SetupConditionInfo());
				
				yield return StartCoroutine(SetupRewards());
				
				yield return StartCoroutine(SetupConditionRewards());
				
				// UIButtonMessage sends this method name to the target, so renaming OnButtonClose
				// breaks the close button.
				CloseButton.functionName = "OnButtonClose";
				CloseButton.target = gameObject;
				
				PopupPanel.SetActive(true);
				// The condition tables are only found when condition data exists, so they may
				// still be null here on a first showing without conditions.
				if(CondtionInfoTable != null)
				{
					CondtionInfoTable.Reposition();
				}
				if(ConditionRewardTable != null)
				{
					ConditionRewardTable.Reposition();
				}
				CardTypeGrid.Reposition();
				DropTable.Reposition();
				ViewTable.Reposition();
				
				// Scrolls back to the top and resets the panel position, so a popup reopened after
				// scrolling does not keep the old offset.
				ViewDraggablePanel.SetDragAmount(0f, 0f, true);
				ViewDraggablePanel.gameObject.transform.localPosition = Vector3.zero;
				// Clipping is recomputed only after a frame has passed, when the repositioned
				// tables have their final sizes.
				yield return true;
				ViewDraggablePanel.repositionClipping = true;
				yield return true;
				
				// Registered last, so the back button only closes the popup once it is fully
				// shown.
				BackButtonController.SetTarget(gameObject, "OnButtonClose");
				
			}
			else
			{
				// Reached when LoadInfo stopped early: null item, missing area or missing phases.
				// No popup is activated in this case.
				main.GeneralDialog1(
					MasterMessage.GetMessage(MasterMessage.Situation.Quest,"STAGE_INFO_ERROR_TITLE"),
					MasterMessage.GetMessage(MasterMessage.Situation.Quest,"STAGE_INFO_ERROR_EXPLAIN"),
					MasterMessage.GetMessage(MasterMessage.Situation.Button,"OK"),
					null);
			}
			
			yield break;
		}
		
		private void SetupCardType()
		{
			CardTypeLabelTitle.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest,"STAGE_INFO_CARD_TYPE_TITLE");	
			// Hides all icons first, so only the types in _CardTypes stay visible. A repeated type
			// just turns the same icon on twice, and any type outside the three colours shows
			// nothing.
			foreach(GameObject obj in CardTypeIcons)
				obj.SetActive(false);
			
			foreach(CardType type in _CardTypes)
			{
				switch(type) 
				{
					case CardType.Red:
						CardTypeIcons[0].SetActive(true);
						break;
					case CardType.Blue:
						CardTypeIcons[1].SetActive(true);
						break;
					case CardType.Green:
						CardTypeIcons[2].SetActive(true);
						break;	
				}
			}
		}
		
		private void SetupHints()
		{
			HintLabelTitle.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest,"STAGE_INFO_HINT_TITLE");	
			HintLabelContents.text = _Hints;
		}
		
		private IEnumerator SetupRewards()
		{
			DropLabelTitle.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest,"STAGE_INFO_DROP_REWARD_TITLE");
            
			//XXX オブジェクト番号被らないよう全削除して入れなおす
			foreach(Transform tran in DropTable.gameObject.transform)
				Destroy(tran.gameObject);
			
			// Unity's Destroy takes effect at the end of the frame, so waiting a frame keeps the
			// old rows, which reuse the same names, from being mixed with the new ones.
			yield return true;
			
			int itemIndex = 0;
			// Zero-padding makes the string order of the names match the insertion order: index 3
			// becomes "item_00003", which sorts before "item_00010".
			var objectFormat = "item_{0:00000}";
            // cardevoitem
			foreach(var item in _CardEvoItems)
			{
				// Rows are added in a fixed order: card evolution items, rank-up cards,
				// fighter-open items, build-up cards, then the grouped other cards. One shared
				// index numbers all of them.
				AddDropChild(objectFormat, itemIndex, item);
				itemIndex++;
				yield return true;
			}

            // rankup card
			foreach(CardInfo info in _RankUpCards)
			{
				AddDropChild(objectFormat, itemIndex, info);
				itemIndex++;
				yield return true;
			}

			// fighter open       
			foreach(var item in _FighterOpenItems)
			{
				AddDropChild(objectFormat, itemIndex, item);
				itemIndex++;
				yield return true;
			}

			// buildup
			foreach(CardInfo info in _BuildupCards)
			{
				AddDropChild(objectFormat, itemIndex, info);
				itemIndex++;
				yield return true;
			}
            
			// Other cards are grouped by their displayed name, so several rewards with the same
			// name become one row with a count instead of several rows.
			Dictionary<string, int> cardDict = new Dictionary<string, int>();
			foreach(CardInfo info in _OtherCards)
			{
				string cardName = Util.GetItemName(info, 0);
				
				if(cardDict.ContainsKey(cardName))
				{
					int count = cardDict[cardName];
					cardDict[cardName] = count + 1;
				}
				else
				{
					cardDict.Add(cardName, 1);
				}
			}
			
			foreach(var pair in cardDict)
			{
				string itemStr = pair.Key;
				int count = pair.Value;
				
				// A name seen three times gets the count 3 put into the
				// STAGE_INFO_CARD_FORMAT_KIND message and appended to it. A single card shows the
				// bare name.
				if(count > 1)
				{
					itemStr += string.Format(MasterMessage.GetMessage(MasterMessage.Situation.Quest,"STAGE_INFO_CARD_FORMAT_KIND"), count);
				}
				
				AddDropChild(objectFormat, itemIndex, itemStr);
				itemIndex++;
				yield return true;
			}
		}
		
		private void AddDropChild(string format, int index, string text)
		{
			// A text-only row: the prefab's Item subtree is hidden and only the card-name label is
			// used.
			GameObject obj = Util.Instantiate<GameObject>(DropPrefab);
			Util.Find(obj,"Item").SetActive(false);
			GameObject nameObj = Util.Find(obj,"LabelCardName");
			nameObj.SetActive(true);
			Util.GetComponent<UILabel>(nameObj).text = text;
			// Unity keeps the world transform when parent is set this way, so the scale and z are
			// reset afterwards to match the table's space.
			obj.transform.parent = DropTable.gameObject.transform;
			obj.name = string.Format(format,index);
			obj.SetActive(true);
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x,obj.transform.localPosition.y,0);
		}
		
		private void AddDropChild(string format, int index, CardInfo cardInfo)
		{
			string text = Util.GetItemName(cardInfo,0);
			AddDropChild(format, index, text);
		}
		
		private void AddDropChild(string format, int index, MasterDB.Currency currency)
		{
			// Image lookup relies on PresortEnemyRewardCurrency having admitted only currencies
			// with an image entry.
			MasterDB.CurrencyImage currencyImage = MasterDB.GetCurrencyImageById(currency.currency_id);
			
			GameObject obj = Util.Instantiate<GameObject>(DropPrefab);
			Util.Find(obj,"LabelCardName").SetActive(false);
			GameObject itemObj = Util.Find(obj,"Item");
			itemObj.SetActive(true);
			Util.FindAndGetComponent<UILabel>(obj, "LabelItemName").text = currency.currency_name;
			Util.FindAndGetComponent<UISprite>(obj, "ItemImg").spriteName = currencyImage.image;
			obj.transform.parent = DropTable.gameObject.transform;
			obj.name = string.Format(format, index);
			obj.SetActive(true);
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x,obj.transform.localPosition.y, 0);
		}
		
		//基本情報の取得
		public IEnumerator LoadInfo(AreaListItem item) 
		{
			// Reset first, so a failed load leaves empty lists and _Initialized false.
			Init();
			
			// A null item stops the load here, and Display then shows the error dialog.
			if(item == null)
			{
				DebugTool.LogError("ステージ情報を取得するための基本情報が抜けています．確認してください．");
				yield break;
			}
			
			yield return true;

			// A missing area row is logged and ends the load, which again leads to the error
			// dialog.
			var area = MasterDBArea.GetArea(item.QuestId, item.AreaNumber);
			
			if(area == null) 
			{
				DebugTool.LogError(string.Format("quest_area の情報が取得できません．確認してください．[quest_id: {0}, area_number: {1}]", item.QuestId, item.AreaNumber));
				yield break;
			}
			
			_Hints = area.area_info;
			
			// Conditions are then fetched by a "questId-areaNumber" key; quest 12, area 3 gives
			// "12-3". A null result hides both condition sections later.
			yield return true;

			//HARDQUEST
			_Condtions = MasterDBQuestCondition.GetByKey(item.QuestId+ "-" + item.AreaNumber);

			yield return true;

			List<QuestPhaseData> phaseList = QuestPhaseData.GetMasterPhases(area.quest_id, area.area_number);
			
			if(phaseList == null)
			{
				DebugTool.LogError(string.Format("quest_phase の情報が取得できません．確認してください．[quest_id: {0}, area_number: {1}]", item.QuestId, item.AreaNumber));
				yield break;
			}
			
			yield return true;
			
			// Collects every enemy that can appear in the area, with repeats. The reward lists are
			// deduplicated later in AddToListIfNotExist.
			List<QuestEnemyData> enemiese = new List<QuestEnemyData>();
			foreach(QuestPhaseData phase in phaseList)
			{
				switch(phase.phase_type)
				{
					// Both single-enemy phase types resolve one enemy through option_id. Phase
					// types not matched by this switch add no enemies.
					case (int)PhaseType.ENEMY:
					case (int)PhaseType.ENEMY_LARGE_SIZE:
						QuestEnemyData enemy = MasterDBQuestEnemy.GetEnemyDataById(phase.option_id);
						
						if(enemy == null)
						{
							DebugTool.LogError(string.Format("存在しない敵参照するフェーズデータがあります．確認してください．[quest_id: {0}, area_number: {1}, option_id: {2}]",
							                phase.quest_id, phase.area_number, phase.option_id));
						}
						else
						{
							enemiese.Add(enemy);
						}
						break;		
					// A group phase adds only members with a positive qe_lot_rate. Members that
					// can never be drawn are left out, and so are their drops.
					case (int)PhaseType.ENEMY_GROUP:
						List<QuestEnemyGroup> enemyGroup = MasterDBQuestEnemy.GetQuestEnemyGroupById(phase.option_id);
						if(enemyGroup== null)
						{
							DebugTool.LogError(string.Format("存在しない敵グループでした．データ読み込めているか，IDのミスがないか確認してください．[quest_id: {0}, area_number: {1}, option_id: {2}]",
							                phase.quest_id, phase.area_number, phase.option_id));
						}
						else
						{
							foreach(QuestEnemyGroup group in enemyGroup)
							{
								QuestEnemyData groupEnemy = MasterDBQuestEnemy.GetEnemyDataById(group.qe_id);
								
								if(groupEnemy == null)
								{
									DebugTool.LogError(string.Format("存在しない敵参照するフェーズデータがあります．確認してください．[quest_id: {0}, area_number: {1}, qe_id: {2}]",
									                phase.quest_id, phase.area_number, group.qe_id));
								}
								else
								{
									if(group.qe_lot_rate > 0)
									{
										enemiese.Add(groupEnemy);
									}
								}
							}
						}
						break;
				}
			}
			
			yield return true;
	
			// Each enemy adds its always-reward group when that id is positive. Each of the three
			// lot groups needs both a positive drop rate and a positive group id, so a zero drop
			// rate hides that group.
			foreach(QuestEnemyData enemy in enemiese)
			{
				if(enemy.qe_always_reward_group_id > 0)
				{
					List<QuestEnemyRewardData> rewardList = MasterDBQuestEnemy.GetQuestEnemyRewardById(enemy.qe_always_reward_group_id);
					PresortEnemyRewards(rewardList);
				}
				
				if(enemy.qe_drop_persent_1 > 0 && enemy.qe_lot_reward_group_id_1 > 0)
				{
					List<QuestEnemyRewardData> rewardList = MasterDBQuestEnemy.GetQuestEnemyRewardById(enemy.qe_lot_reward_group_id_1);
					PresortEnemyRewards(rewardList);
				}
				
				if(enemy.qe_drop_persent_2 > 0 && enemy.qe_lot_reward_group_id_2 > 0)
				{
					List<QuestEnemyRewardData> rewardList = MasterDBQuestEnemy.GetQuestEnemyRewardById(enemy.qe_lot_reward_group_id_2);
					PresortEnemyRewards(rewardList);
				}
				
				if(enemy.qe_drop_persent_3 > 0 && enemy.qe_lot_reward_group_id_3 > 0)
				{
					List<QuestEnemyRewardData> rewardList = MasterDBQuestEnemy.GetQuestEnemyRewardById(enemy.qe_lot_reward_group_id_3);
					PresortEnemyRewards(rewardList);
				}
			}
			
			yield return true;
			
			// Sorts by rarity descending, then card ID ascending. Rarity is weighted by 10000:
			// with A rarity 3, id 100 and B rarity 5, id 50, the result is 2*10000 + 50 = 20050 >
			// 0, so B comes first.
			_RankUpCards.Sort(delegate(CardInfo infoA, CardInfo infoB){
				int rarityC = (int)infoB.rarity - (int)infoA.rarity;
				int cardIdC = (int)(infoA.cardID - infoB.cardID);
				return rarityC * 10000 + cardIdC;
			});
			
			_BuildupCards.Sort(delegate(CardInfo infoA, CardInfo infoB){
				int rarityC = (int)infoB.rarity - (int)infoA.rarity;
				int cardIdC = (int)(infoA.cardID - infoB.cardID);
				return rarityC * 10000 + cardIdC;
			});
			
			// Other cards are ordered by rarity descending, then by characterID descending rather
			// than by card ID.
			_OtherCards.Sort(delegate(CardInfo infoA, CardInfo infoB){
				int rarityC = (int)infoB.rarity - (int)infoA.rarity;
				int cardIdC = (int)infoB.characterID - (int)infoA.characterID;
				return rarityC * 10000 + cardIdC;
			});

			// Currency lists are ordered by currency_id descending.
			_FighterOpenItems.Sort(delegate(MasterDB.Currency infoA, MasterDB.Currency infoB) {
				return (infoB.currency_id - infoA.currency_id);
			} );

			_CardEvoItems.Sort(delegate(MasterDB.Currency infoA, MasterDB.Currency infoB) {
				return (infoB.currency_id - infoA.currency_id);
			} );

			if(enemiese.Count > 0)
			{
				// Card colour types come only from the last enemy collected, which is the last
				// enemy of the last enemy phase in master order. Members that cannot be found are
				// skipped silently.
				QuestEnemyData enemy = enemiese[enemiese.Count - 1];
				QuestEnemyMemberData enemyMemberData = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_1_id);
				if(enemyMemberData == null)
				{
				}
				else
				{
					_CardTypes.Add((CardType)enemyMemberData.qe_member_type);
				}
				
				enemyMemberData = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_2_id);
				if(enemyMemberData == null)
				{
				}
				else
				{
					_CardTypes.Add((CardType)enemyMemberData.qe_member_type);
				}
				
				enemyMemberData = MasterDBQuestEnemy.GetQuestEnemyMemberById(enemy.qe_member_3_id);
				if(enemyMemberData == null)
				{
				}
				else
				{
					_CardTypes.Add((CardType)enemyMemberData.qe_member_type);
				}
				

			}
			
			// Reached only when the area and its phases were found. This is the only place that
			// lets Display show the popup.
			_Initialized = true;
		}
		
		private delegate int SortCardInfo(CardInfo A, CardInfo B);
		
		/// <summary>
		/// Routes each reward with a positive reward_ratio by type. Card and currency rewards are
		/// sorted into lists; any other type is ignored.
		/// </summary>
		private void PresortEnemyRewards(List<QuestEnemyRewardData> rewardList)
		{
			if(rewardList == null)
			{
				DebugTool.LogError("現在の利用状況的には，敵の情報ID設定ミスか報酬グループのIDミスのどちらかと思われます．");
				return;
			}
			
			foreach(QuestEnemyRewardData reward in rewardList)
			{
				// A zero ratio means the reward can never drop, so it is not listed.
				if(reward.reward_ratio > 0)
				{
					RewardType type = (RewardType)reward.reward_type;
					switch(type)
					{
						case BraleTor.RewardType.CARD:
							MasterDB.RewardCard card = MasterDB.GetRewardCardById(reward.reward_id);
							PresortEnemyRewardCard(card);
							break;
						case BraleTor.RewardType.CURRENCY:
							MasterDB.Currency currency = MasterDB.GetCurrencyById((int)reward.reward_id);
							PresortEnemyRewardCurrency(currency);
							break;
					}
				}
			}
		}
		
		/// <summary>
		/// Turns a reward card into a CardInfo and files it into one of three lists by the leading
		/// digits of its card ID.
		/// </summary>
		private void PresortEnemyRewardCard(MasterDB.RewardCard card)
		{
			if(card == null)
			{
				DebugTool.LogError("現在の利用状況的には，報酬グループのIDミスか報酬カードID設定ミスのどちらかと思われます．");
				return;
			}
			
			// キャラクターカードの情報の取得
			CardInfo info = MasterDBUtil.MakeCardInfo(card.card_id, card.card_level, card.rank);
			
			// A cardID of 999999 from MakeCardInfo is treated as not found, logged and skipped.
			if(info.cardID == 999999)
			{
				DebugTool.LogError(string.Format("カード情報が見つかりませんでした．[card_id: {0}]", card.card_id));
				return;
			}
			
			// カード種別ごとに登録先が違います
			string buf = info.cardID.ToString();
			// The match is on a string prefix: an ID whose decimal text starts with "209999" goes
			// to build-up, one starting with "309999" goes to rank-up, and every other ID goes to
			// other cards.
			if (buf.IndexOf("209999") == 0) {
				// 他の素材カードはこちら
				AddToListIfNotExist(_BuildupCards, info);
			} else if (buf.IndexOf("309999") == 0) {
				// ランクアップ用カード管理はこちら
				AddToListIfNotExist(_RankUpCards, info);
			} else {
				// 化石は上記以外のこのリストに格納します。
				AddToListIfNotExist(_OtherCards, info);
			}			
		}
		
		private void PresortEnemyRewardCurrency(MasterDB.Currency currency)
		{
			if(currency == null)
			{
				DebugTool.LogError(string.Format("通貨情報が見つかりませんでした．確認をお願いします．"));
				return;
			}
			// 通貨があるかないかくらいだけチェックして、エラーでたらアイコン表示を諦める。
			MasterDB.CurrencyImage currencyImage = MasterDB.GetCurrencyImageById(currency.currency_id);
			
			// Currencies with no image entry are dropped here, so the later image lookup in
			// AddDropChild does not come back empty for a listed currency.
			if(currencyImage == null)
			{
				DebugTool.LogError(string.Format("通貨画像情報が見つかりませんでした．確認をお願いします．"));
				return;
			}

            // EVO goes to _FighterOpenItems, AROUSAL_ITEM goes to _CardEvoItems, and every other
            // type goes to _OtherItems.
            switch((CurrencyType)currency.currency_type)
            {
                case CurrencyType.EVO:
			        // ランクアップに必要な物は FighterOpenItems へ格納します。
                    AddToListIfNotExist(_FighterOpenItems, currency);
                    break;
                case CurrencyType.AROUSAL_ITEM:
			        // カード強化に必要な物は CardEvoItems へ格納します。
                    AddToListIfNotExist(_CardEvoItems, currency);
                    break;
                default:
			        AddToListIfNotExist(_OtherItems, currency);
                    break;
            }
		}
		
		/// <summary>
		/// Linear scan, so it costs time in proportion to the list length for each reward added.
		/// The first matching entry wins and the new card is dropped.
		/// </summary>
		private void AddToListIfNotExist(List<CardInfo> list, CardInfo cardInfo){
			
			foreach(CardInfo info in list){
				// A card is a duplicate when its cardID matches. A card with characterID NONE is
				// also a duplicate of an existing NONE card of the same rarity, so such cards show
				// once per rarity.
				if(info.cardID == cardInfo.cardID
					|| (cardInfo.characterID == EnumCharacterId.NONE && info.characterID == cardInfo.characterID && info.rarity == cardInfo.rarity) ) {
					return ;
				}
			}
			
			list.Add(cardInfo);			
		}
		
		/// <summary>
		/// Currencies are deduplicated by currency_id only. The first entry is kept even if later
		/// rewards have other fields.
		/// </summary>
		private void AddToListIfNotExist(List<MasterDB.Currency> list, MasterDB.Currency currency){
			
			foreach(var item in list){
				if(item.currency_id == currency.currency_id) {
					return ;
				}
			}
			
			list.Add(currency);			
		}
		
		//Add HARDQUEST
		private IEnumerator SetupConditionInfo()
		{
			// Looked up on every showing, because the section's visibility changes with each
			// stage's condition data.
			ConditionInfo = Util.Find(PopupPanel, "TableItem00", false);
			
			// Any non-null list, even an empty one, shows the section. A null list hides it.
			if(_Condtions != null)
			{
				//クエスト攻略条件を表示する
				ConditionInfo.gameObject.SetActive(true);
				CondtionInfoTable = Util.FindAndGetComponent<UITable>(PopupPanel,"TableItem00/ConditionList");
				ConditionLabelTitle = Util.FindAndGetComponent<UILabel>(PopupPanel, "TableItem00/LabelTitle");
				ConditionLabelTitle.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest,"STAGE_INFO_CONDITION");
			
				yield return true;
			
				int itemIndex = 0;
				var objectFormat = "condition_{0:00000}";
				foreach(MasterDBQuestCondition.QuestCondtion condition in _Condtions)
				{
					// The player's cleared condition IDs for the area are fetched per condition. A
					// condition counts as met when its condition_id is in that list; a null list
					// means none are met.
					List<int> conditions =PlayStatusManager.GetAreaConditionStatus(condition.quest_id, condition.area_number);
					bool isSuccess = false;
					if(conditions != null)
					{
						foreach(int success in conditions)
						{
							if(success == condition.condition_id)
							{
								isSuccess =  true;
								break;
							}
						}
					}
					
					AddConditionChild(objectFormat, itemIndex,MelbeRex.BattleInfoCondition.getConditionDetail(condition),isSuccess);
					itemIndex++;
					yield return true;
				}
				
				//前回表示した余分な条件行を非表示にする
				GameObject extraObj = Util.Find(PopupPanel, string.Format(objectFormat, itemIndex), false);
				// Rows left over from an earlier, longer list are hidden. With 4 rows before and 2
				// conditions now, condition_00002 and condition_00003 are deactivated, and the
				// loop stops at the first name not found.
				while(extraObj)
				{
					extraObj.SetActive(false);
					itemIndex++;
					extraObj = Util.Find(PopupPanel, string.Format(objectFormat, itemIndex), false);
				}
			}
			else
			{
				if(ConditionInfo != null)
				{
					ConditionInfo.gameObject.SetActive(false);
				}
			}
			yield return true;
		}
		
		private void AddConditionChild(string format, int index, string text, bool isSuccess)
		{
			// Condition rows are cloned from the "ConditionInfo" template in the scene, not from a
			// separate prefab asset.
			CondtionInfoPrefab = Util.Find(PopupPanel, "ConditionInfo");
			
			GameObject obj = Util.Find(PopupPanel, string.Format(format, index), false);
			
			// An existing row with this name is reused, so condition rows are kept between
			// showings rather than destroyed like drop rows.
			if(!obj)
			{
				obj = Util.Instantiate<GameObject>(CondtionInfoPrefab);
				// New rows are placed next to the template with its scale and position. The
				// table's Reposition in Display lays them out afterwards.
				obj.transform.parent = CondtionInfoPrefab.transform.parent;
				obj.name = string.Format(format, index);
				obj.transform.localScale = CondtionInfoPrefab.transform.localScale;
				obj.transform.localPosition = CondtionInfoPrefab.transform.localPosition;
			}
			obj.SetActive(true);
			
			GameObject condition = Util.Find(obj,"Label");
			// The CheckBox/ON child is the only marker of a met condition, so it must be set on
			// every call, because reused rows keep their old state.
			if(isSuccess)
			{
				//OKフラグ表示
				Util.Find(obj,"CheckBox/ON").gameObject.SetActive(true);
			}
			else
			{
				//OKフラグ非表示
				Util.Find(obj,"CheckBox/ON").gameObject.SetActive(false);
			}

			
			condition.SetActive(true);
			Util.GetComponent<UILabel>(condition).text = text;
		}
		
		//Add HARDQUEST
		private IEnumerator SetupConditionRewards()
		{
			// Reward rows, unlike condition rows, are destroyed and rebuilt on each showing.
			ConditionReward = Util.Find(PopupPanel, "TableItem00-2", false);
			if(_Condtions != null)
			{
				
				ConditionReward.SetActive(true);
				ConditionRewardTable = Util.FindAndGetComponent<UITable>(PopupPanel,"TableItem00-2/ItemList");
				ConditionRewardLabelTitle = Util.FindAndGetComponent<UILabel>(PopupPanel, "TableItem00-2/LabelTitle");
				ConditionRewardLabelTitle.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest,"STAGE_INFO_CONDITION_REWARD");
				// conditionrewardのObjが他箇所から消され可能性もあるので削除処理
				foreach(Transform tran in ConditionRewardTable.gameObject.transform)
				{
					Destroy(tran.gameObject);
				}
				// Waits for the deferred destroys to finish before new rows named
				// conditionitem_00000 and up are added.
				yield return true;
				
				int itemIndex = 0;
				var objectFormat = "conditionitem_{0:00000}";
				
				//すべてのConditonをクリアすると1回使用可能なので０番目にangelだけ入っているはず
				MasterDBQuestCondition.QuestCondtionReward reward = MasterDBQuestCondition.GetRewardByKey(_Condtions[0].quest_id + "-" + _Condtions[0].area_number);
				
				// With no reward record the coroutine ends here. The section stays active with
				// only its title.
				if(reward == null)
				{
					yield break;
				}
				
				// Reward rows are cloned from this prefab and parented under ConditionRewardTable.
				ConditionRewardPrefab = Util.Find(PopupPanel, "TableItem00-2/ItemPrefab");
				
				// Each of the three reward slots is used only when its id is positive, and its
				// type picks the card or currency row builder.
				if(reward.reward1_id > 0)
				{
					RewardType type = (RewardType)reward.reward1_type;
					switch(type)
					{
					case BraleTor.RewardType.CARD:
						MasterDB.RewardCard card = MasterDB.GetRewardCardById(reward.reward1_id);
						// Card rewards become a CardInfo so their display name can include the
						// amount.
						CardInfo info = MasterDBUtil.MakeCardInfo(card.card_id, card.card_level, card.rank);
						AddConditionChild(objectFormat, itemIndex,info,reward.reward1_amount);
						itemIndex++;
						break;
					case BraleTor.RewardType.CURRENCY:
						MasterDB.Currency currency = MasterDB.GetCurrencyById((int)reward.reward1_id);
						AddConditionChild(objectFormat, itemIndex, currency, reward.reward1_amount);
						itemIndex++;
						break;
					}	
				
					yield return true;
				}
				
				if(reward.reward2_id > 0)
				{
				RewardType type = (RewardType)reward.reward2_type;
					switch(type)
					{
					case BraleTor.RewardType.CARD:
						MasterDB.RewardCard card = MasterDB.GetRewardCardById(reward.reward2_id);
						CardInfo info = MasterDBUtil.MakeCardInfo(card.card_id, card.card_level, card.rank);
						AddConditionChild(objectFormat, itemIndex,info,reward.reward2_amount);
						itemIndex++;
						break;
					case BraleTor.RewardType.CURRENCY:
						MasterDB.Currency currency = MasterDB.GetCurrencyById((int)reward.reward2_id);
						AddConditionChild(objectFormat, itemIndex, currency, reward.reward2_amount);
						itemIndex++;
						break;
					}
				
					yield return true;
				}
				
				if(reward.reward3_id > 0)
				{
					RewardType type = (RewardType)reward.reward3_type;
					switch(type)
					{
					case BraleTor.RewardType.CARD:
						MasterDB.RewardCard card = MasterDB.GetRewardCardById(reward.reward3_id);
						CardInfo info = MasterDBUtil.MakeCardInfo(card.card_id, card.card_level, card.rank);
						AddConditionChild(objectFormat, itemIndex,info,reward.reward3_amount);
						itemIndex++;
						break;
					case BraleTor.RewardType.CURRENCY:
						MasterDB.Currency currency = MasterDB.GetCurrencyById((int)reward.reward3_id);
						AddConditionChild(objectFormat, itemIndex, currency, reward.reward3_amount);
						itemIndex++;
						break;
					}
				
					yield return true;
				}
	
			}
			else
			{
				if(ConditionReward != null)
				{
					ConditionReward.SetActive(false);
				}
			}
			yield return true;
		}
		
		private void AddConditionChild(string format, int index, string text, int amount)
		{
			GameObject obj = Util.Instantiate<GameObject>(ConditionRewardPrefab);
			Util.Find(obj,"Item").SetActive(false);
			GameObject nameObj = Util.Find(obj,"LabelCardName");
			nameObj.SetActive(true);
			Util.GetComponent<UILabel>(nameObj).text = text;
			obj.transform.parent = ConditionRewardTable.gameObject.transform;
			obj.name = string.Format(format,index);
			obj.SetActive(true);
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x,obj.transform.localPosition.y,0);
		}
		
		private void AddConditionChild(string format, int index, CardInfo cardInfo, int amount)
		{
			// The amount goes into the card name through Util.GetItemName, unlike the drop list,
			// which passes 0.
			string text = Util.GetItemName(cardInfo,amount);
			AddConditionChild(format, index, text, amount);
		}
		
		private void AddConditionChild(string format, int index, MasterDB.Currency currency, int amount)
		{
			// Same layout as the currency drop row, except the label also carries the reward
			// amount.
			MasterDB.CurrencyImage currencyImage = MasterDB.GetCurrencyImageById(currency.currency_id);
			
			GameObject obj = Util.Instantiate<GameObject>(ConditionRewardPrefab);
			Util.Find(obj,"LabelCardName").SetActive(false);
			GameObject itemObj = Util.Find(obj,"Item");
			// When currency_type is 2 the amount is put in front of the name, so 5 gives "5" +
			// name. Other types show name + "x5".
			itemObj.SetActive(true);
			
			// 			名前を xNN 枚　ではなくて　NN個　に変えろってことのようです。
			if (currency.currency_type == 2)  {
				Util.FindAndGetComponent<UILabel>(obj, "LabelItemName").text = amount + currency.currency_name;
			} else {
				Util.FindAndGetComponent<UILabel>(obj, "LabelItemName").text = currency.currency_name + "x" + amount;
			}
			Util.FindAndGetComponent<UISprite>(obj, "ItemImg").spriteName = currencyImage.image;
			obj.transform.parent = ConditionRewardTable.gameObject.transform;
			obj.name = string.Format(format, index);
			obj.SetActive(true);
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x,obj.transform.localPosition.y, 0);
		}
	}
}
