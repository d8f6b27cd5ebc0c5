/*
 * Builds a scrollable list from BattleLoadEventCompReward entries, with one LaboRewardListItem
 * clone per entry under a UITable child. Apply is a coroutine that sets the fixed title, wires the
 * close button and destroys the previous clones. It then derives two rarity thresholds from the
 * card rewards, waits one frame and creates the rows. Each row gets a status from the clear flags,
 * plus either a card back chosen by rarity or a currency name and image, and then redraws itself.
 * The table and drag panel references are found lazily and cached.
 */
using Sollavo.Lib.Web.Api.Info;
using Sollavo.Lib.Web.Api.Quest;
using BraleTor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Sollavo.Lib.Web.Api.Quest.Special.Event;


/// <summary>
/// [イベント専用機能]
/// クエスト画面の鍛錬のLaboの報酬リストを表示する汎用パネル
/// </summary>
namespace BraleTor.Event {
	public class RewardPanel : MonoBehaviour {

		/// <summary>
		/// リストの系統アイテムのプレファブのファイル名
		/// /Quest/Resources以下から探す
		/// </summary>
		public string ListItemPrefabName = "Prefab/Quest/EventLaboRewardListItem";

		/// <summary>
		/// リストの系統アイテムのプレファブ
		/// </summary>
		public GameObject ListItemPrefab;

		/// <summary>
		/// リストの系統アイテムのクローン用の名称構文
		/// </summary>
		public string ListItemCloneNameFormat = "ItemClone_{0:000}";

		/// <summary>
		/// カード報酬で高レアな背面
		/// </summary>
		public string CardAtlasNameHigh = "card_back_a";

		/// <summary>
		/// カード報酬で普段の背面
		/// </summary>
		public string CardAtlasNameNormal = "card_back_b";

		/// <summary>
		/// カード報酬で低レアな背面
		/// </summary>
		public string CardAtlasNameLow = "card_back_c";

		/// <summary>
		/// リストの系統アイテムのルート
		/// </summary>
		protected UITable _ListRootUiTable;

		/// <summary>
		/// Cached by FindDragPanel. PanelOpen resets its local y to 0 and keeps x and z.
		/// </summary>
		protected UIDraggablePanel _UiDragPanel;

		/// <summary>
		/// Thresholds written by SetupRarityBorder and read by CreateListItem; both restart at 0 on
		/// every Apply.
		/// </summary>
		protected int RarityBorderHigh;

		protected int RarityBorderNormal;

		/// <summary>
		/// 報酬パネルを開く
		/// </summary>
		public void PanelOpen() {
			BackButtonController.SetTarget(this.gameObject, "PanelClose");
			this.gameObject.SetActive(true);

			// Layout and scroll position are reset after the object is activated, each only if its
			// child object can be found.
			if (this.FindRootUiTable()) {
				this._ListRootUiTable.Reposition();
			}
			if (this.FindDragPanel()) {
				this._UiDragPanel.repositionClipping = true;
				this._UiDragPanel.gameObject.transform.localPosition = new Vector3(
					this._UiDragPanel.gameObject.transform.localPosition.x
					, 0
					, this._UiDragPanel.gameObject.transform.localPosition.z
				);
			}
		}

		/// <summary>
		/// 報酬パネルを閉じる
		/// </summary>
		public void PanelClose() {
			BackButtonController.Remove();
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// パネルのセットアップと構築を行う
		/// </summary>
		/// <param name="rewards">Rewards.</param>
		public IEnumerator Apply(List<BattleLoadEventCompReward> rewards) {

			//固定ラベルのセットアップ
			this.SetConstLabels();

			//閉じるボタンのセットアップ
			this.SetupCloseButton();

			//呼ばれるたびに前回のが残るので、その処理。
			//ロードフレームを消して置き換えるわけじゃないから、
			//ここで消さないとだめ
			this.DestroyItems();

			//レアリティボーダーをセットアップする
			this.SetupRarityBorder(rewards);

			//１フレーム待つ
			yield return 0;

			//リストの構築
			this.CreateList(rewards);
		}

		/// <summary>
		/// 固定のラベルをセットアップする
		/// </summary>
		protected void SetConstLabels() {

			UILabel label = Util.FindAndGetComponent<UILabel>(this.gameObject, "BG/messageTitle");
			if (label != null) {
				label.text = MasterDB.GetMessageQuestByCode("EVENT_REWARD_TITLE_LABEL");
			}			
		}

		/// <summary>
		/// 閉じるボタンのセットアップ処理。
		/// </summary>
		protected void SetupCloseButton() {
			GameObject gameObject = Util.Find(this.gameObject, "ButtonPanel", true);
			if (gameObject == null) {
				return;
			}

			GameObject childObj = Util.Find(gameObject, "Background", true);
			if (childObj == null) {
				return;
			}

			//閉じるボタンの処理を登録。
			UIButtonMessage buttonMsg = Util.AddComponentIfNotExist<UIButtonMessage>(childObj);
			buttonMsg.target = this.gameObject;
			buttonMsg.functionName = "PanelClose";
		}

		/// <summary>
		/// クローンアイテムを削除して初期化する
		/// </summary>
		protected void DestroyItems() {
			if (!this.FindRootUiTable()) {
				return;
			}

			foreach (Transform child in this._ListRootUiTable.gameObject.transform) {
				Util.Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// リストの構築
		/// </summary>
		protected void CreateList(List<BattleLoadEventCompReward> rewards) {

			bool isFirst = true;
			foreach (BattleLoadEventCompReward reward in rewards) {
				// Scans for any cleared reward. When none is cleared, the first row is NEXT and
				// every other row is LOCK.
				if (reward.isClear > 0) {
					isFirst = false;
					break;
				}
			}

			//リストアイテムの構築
			if (isFirst) {
				LaboRewardListItem.STATUS status = LaboRewardListItem.STATUS.NONE;
				int number = 1;
				foreach (BattleLoadEventCompReward reward in rewards) {
					if (number == 1) {
						status = LaboRewardListItem.STATUS.NEXT;
					}
					else {
						status = LaboRewardListItem.STATUS.LOCK;
					}
					this.CreateListItem(reward, number, status);
					number ++;
				}
			}
			else {
				LaboRewardListItem.STATUS status = LaboRewardListItem.STATUS.NONE;
				int number = 1;
				foreach (BattleLoadEventCompReward reward in rewards) {
					// Each row's status depends on the previous row's. A cleared reward is CLEAR.
					// The first uncleared row after NONE or CLEAR becomes NEXT, the one after NEXT
					// becomes LOCK, and LOCK holds until a cleared row appears. Example: flags
					// 1,1,0,0,1,0 give CLEAR, CLEAR, NEXT, LOCK, CLEAR, NEXT.
					if (reward.isClear > 0) {
						status = LaboRewardListItem.STATUS.CLEAR;
					}
					else if (status == LaboRewardListItem.STATUS.NONE || status == LaboRewardListItem.STATUS.CLEAR) {
						status = LaboRewardListItem.STATUS.NEXT;
					}
					else if (status == LaboRewardListItem.STATUS.NEXT) {
						status = LaboRewardListItem.STATUS.LOCK;
					}
					this.CreateListItem(reward, number, status);
					number ++;
				}
			}

			// Rows are laid out once, after all of them exist. An empty reward list still reaches
			// this call.
			if (!this.FindRootUiTable()) {
				return;
			}
			this._ListRootUiTable.Reposition();
		}

		/// <summary>
		/// リストアイテムの構築
		/// </summary>
		/// <param name="reward">Reward.</param>
		/// <param name="number">Number.</param>
		/// <param name="status">Status.</param>
		protected void CreateListItem(BattleLoadEventCompReward reward, int number, LaboRewardListItem.STATUS status) {

			// The prefab is loaded from Resources on first use and kept. If it cannot be loaded,
			// this reward gets no row.
			if (this.ListItemPrefab == null) {
				this.ListItemPrefab = Util.ResourceLoad<GameObject>(this.ListItemPrefabName);
				if (this.ListItemPrefab == null) {
					return;
				}
			}

			if (!this.FindRootUiTable()) {
				return;
			}

			//ItemをInstanceしてアタッチだけする
			GameObject childObj = Util.Instantiate<GameObject>(this.ListItemPrefab);
			// Scale and position are reset after parenting because assigning transform.parent
			// keeps the clone's world transform. The name format turns number 7 into
			// ItemClone_007.
			childObj.transform.parent = this._ListRootUiTable.gameObject.transform;
			childObj.transform.localScale = Vector3.one;
			childObj.transform.localPosition = Vector3.zero;
			childObj.name = string.Format(this.ListItemCloneNameFormat, number);

			LaboRewardListItem item = Util.AddComponentIfNotExist<LaboRewardListItem>(childObj);

			//ここでコンポーネントに情報叩き込む
			item.Title = reward.title;
			item.Status = status;

			// rewardType 1 is handled as a card. Any other value is handled as a currency, with
			// rewardId used as the currency ID.
			if (reward.rewardType == 1) {
				item.RewardIsCard = true;
				MasterDBCardInfo.Row cardInfo = this.GetCardInfoByRewardInfo(reward);
				if (cardInfo == null) {
					DebugTool.Log("鍛錬のLabo報酬カード情報が見つかりません");
					item.RewardAtlasName = string.Empty;
					item.RewardName = "Unknown";
				}
				else {
					int rarityID = (int)cardInfo.rarity_id;
					// With thresholds 5 and 3, rarities 5, 4, 3 and 2 get the high, normal, normal
					// and low backs.
					if (this.RarityBorderHigh <= rarityID) {
						item.RewardAtlasName = this.CardAtlasNameHigh;
					}
					else if (this.RarityBorderNormal <= rarityID) {
						item.RewardAtlasName = this.CardAtlasNameNormal;
					}
					else {
						item.RewardAtlasName = this.CardAtlasNameLow;
					}
					item.RewardName = cardInfo.card_name;
				}
			}
			else {
				item.RewardIsCard = false;
				// Name and image are looked up separately, so a missing one only falls back to
				// Unknown or an empty sprite for that part. Without image data the default
				// CurrencyIconScale stays.
				MasterDB.Currency currencyInfo = MasterDB.GetCurrencyById(reward.rewardId);
				if (currencyInfo == null) {
					DebugTool.Log("鍛錬のLabo報酬つうか情報が見つかりません");
					item.RewardName = "Unknown";
				}
				else {
					item.RewardName = currencyInfo.currency_name;
				}
				MasterDB.CurrencyImage currencyImageInfo = MasterDB.GetCurrencyImageById(reward.rewardId);
				if (currencyImageInfo == null) {
					DebugTool.Log("鍛錬のLabo報酬つうかがぞう情報が見つかりません");
					item.RewardAtlasName = string.Empty;
				}
				else {
					item.RewardAtlasName = currencyImageInfo.image;
				}

				if (currencyImageInfo != null) {
					item.CurrencyIconScale = new Vector3(currencyImageInfo.challenge_result_width, currencyImageInfo.challenge_result_height, 1f);
				}
			}

			item.RewardNumber = reward.rewardNum.ToString();

			//情報が更新されたので最新の情報でGUIをアプデする
			item.UpdateGUI();
		}

		/// <summary>
		/// レアリティのボーダーをセットアップする
		/// </summary>
		/// <param name="rewards">Rewards.</param>
		protected void SetupRarityBorder(List<BattleLoadEventCompReward> rewards) {

			this.RarityBorderHigh = 0;
			this.RarityBorderNormal = 0;
			foreach (BattleLoadEventCompReward reward in rewards) {
				MasterDBCardInfo.Row cardInfo = this.GetCardInfoByRewardInfo(reward);
				if (cardInfo == null) {
					continue;
				}
				int rarityID = (int)cardInfo.rarity_id;
				// Only a strictly higher rarity moves the thresholds, shifting the old high down
				// to normal, so the result depends on order. Rarities 3, 5, 4 give high 5 and
				// normal 3, while 5, 4, 3 give high 5 and normal 0.
				if (this.RarityBorderHigh < rarityID) {
					this.RarityBorderNormal = this.RarityBorderHigh;
					this.RarityBorderHigh = rarityID;
				}
			}
		}

		/// <summary>
		/// カード報酬の場合() は、カード情報を取得して帰す
		/// </summary>
		/// <returns>The card info by reward info.</returns>
		/// <param name="reward">Reward.</param>
		protected MasterDBCardInfo.Row GetCardInfoByRewardInfo(BattleLoadEventCompReward reward) {

			// A card resolves in two steps: rewardId leads to the reward card master row, and its
			// card_id leads to card info. Any other type, or a missing master row, returns null.
			if (reward.rewardType == 1) {//reward.rewardType == 1 は Card 0 は　Currency 
				//カードのリワードの場合はマスターから情報を抜く
				MasterDB.RewardCard masterReward = MasterDB.GetRewardCardById(reward.rewardId);
				if (masterReward != null) {
					long cardId = masterReward.card_id;
					MasterDBCardInfo.Row cardInfo = MasterDBCardInfo.ByCardID(cardId);
					return cardInfo;
				}
			}

			return null;
		}

		/// <summary>
		/// FindRootUiTable
		/// </summary>
		/// <returns>FindRootUiTableInformation</returns>
		protected bool FindRootUiTable() {
			// The UITable child is looked up only while the cache is empty. false means the child
			// could not be found, and callers then skip their table work.
			if (this._ListRootUiTable == null) {
				GameObject childObj = Util.Find(this.gameObject, "UITable", true);
				if (childObj == null) {
					return false;
				}
				this._ListRootUiTable = Util.AddComponentIfNotExist<UITable>(childObj);
			}
			return true;
		}

		/// <summary>
		/// インスタンス変数にドラッグパネルの参照を作る（こっちも初見宣言してればいい（メモリ的にいい感じ））
		/// </summary>
		/// <returns>_UiDragPanelに値が入ってるかどうか</returns>
		protected bool FindDragPanel() {
			if (this._UiDragPanel == null) {
				GameObject childObj = Util.Find(this.gameObject, "Panel", true);
				if (childObj == null) {
					return false;
				}
				this._UiDragPanel = Util.AddComponentIfNotExist<UIDraggablePanel>(childObj);
			}
			return true;
		}
	}
}
