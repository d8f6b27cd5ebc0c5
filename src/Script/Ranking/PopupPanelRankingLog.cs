/*
 * Displays one point type's ranked history as a paged list. Show sets the labels, sizes the pager
 * to the entry count and starts Setup, which fills a pool of up to POOLED_RANKING_ITEM_NUM rows
 * with the current page's slice. Changing the page reruns Setup with the same pool. Closing only
 * hides RootObject, so the pool persists for later Show calls.
 */
using System.Collections;
using System.Collections.Generic;

using Sollavo.Lib.Etc;
using Sollavo.Lib.Web.ResponseSub.Ranking;
using UnityEngine;

namespace SfsRanking.Log
{
	public class PopupPanelRankingLog : MonoBehaviour {

		/* コンポーネント */
		public UILabel LabelCloseButton;
		public UILabel LabelTitle;
		public UIGrid GridRankingList;
		public UIDraggablePanel DraggablePanelRankingList;
		public GameObject PrefabListItem;
		public GameObject RootObject;
		public Sollavo.Lib.Base.PagerMenu Pager;

		/* 変数 */
		List<RankingHistoryData> _HistoryDataList;
		//現在のページャーのページは、Pagerクラスが持っている、アクセッサで取得すればよい
		
		List<RankingLogItem> _PoolLogItem;
		
		/// <summary>
		/// The page count is the entry count divided by POOLED_RANKING_ITEM_NUM, rounded up, so 45
		/// entries make 3 pages. The pager stays hidden until Setup finishes.
		/// </summary>
		public void Show(string groupName, string pointName, List<RankingHistoryData> historyDataList)
		{
			//文字列の設定			
			LabelCloseButton.text = MasterMessage.GetMessage(MasterMessage.Situation.Button, "OK");
			// The title message is formatted with the group name and the point name as its two
			// arguments.
			LabelTitle.text = string.Format(MasterMessage.GetMessage(MasterMessage.Situation.Ranking,"RANKING_LOG_POPUP_TITLE"), groupName, pointName);
			
			//リストを設定
			_HistoryDataList = historyDataList;

			//戻るボタンを登録する
			BackButtonController.SetTarget(this.gameObject, "OnButtonClose");

			//ページャを初期化
			Pager.Setup(Mathf.CeilToInt((float)_HistoryDataList.Count / (float)RankingLogDefine.POOLED_RANKING_ITEM_NUM), 1, OnChangedPage);
			/* ページャーを非表示にする */
			Pager.gameObject.SetActive(false);
			
			//表示機能をONにする
			this.gameObject.SetActive(true);

			StartCoroutine(Setup());
		}


		IEnumerator Setup()
		{
			// The wait panel covers pool creation and filling, and it is switched off before the
			// pager reappears.
			main.SetWaitPanel(true);

			/* プリハブを最大数まで作る */
			yield return StartCoroutine(CreatePooledItems());
			
			// Every pooled row is hidden first, so rows from a longer previous page do not remain.
			foreach(var item in _PoolLogItem)
			{
				item.gameObject.SetActive(false);
			}
			
			RootObject.SetActive(true);
			
			int countListItem = 0;
			int countList = _HistoryDataList.Count;
			// Start index of the current page: page 3 begins at (3 - 1) * 20 = 40, so with 45
			// entries, entries 40 to 44 fill five rows.
			int countListIndex = (Pager.CurrentPage - 1) * RankingLogDefine.POOLED_RANKING_ITEM_NUM;
			while(countListIndex < countList)
			{
				if(countListItem >= RankingLogDefine.POOLED_RANKING_ITEM_NUM)
				{
					break;
				}
				_PoolLogItem[countListItem].Initialize(DraggablePanelRankingList, _HistoryDataList[countListIndex]);
				_PoolLogItem[countListItem].gameObject.SetActive(true);
				
				countListItem++;
				countListIndex++;
			}
			
			//グリッドを並び替える
			GridRankingList.Reposition();
			DraggablePanelRankingList.repositionClipping = true;

			//ドラック可能なパネルの変化量をゼロにする
			DraggablePanelRankingList.SetDragAmount(0.0f, 0.0f, true);
			// The drag amount is zeroed and the panel is moved back to y 0, so each page opens at
			// its start position.
			DraggablePanelRankingList.gameObject.transform.localPosition = new Vector3(
				DraggablePanelRankingList.gameObject.transform.localPosition.x,
				0.0f,
				DraggablePanelRankingList.gameObject.transform.localPosition.z
				);

			main.SetWaitPanel(false);
			/* ページャーを表示する */
			Pager.gameObject.SetActive(true);
		}

		/* スクロールアイテムのアイテム(ランキングの履歴)のプールを作成する */
		IEnumerator CreatePooledItems()
		{
			//一回ここだけ作る
			if(_PoolLogItem == null)
			{
				// Built only on the first call, and the same rows serve every later page and Show.
				_PoolLogItem = new List<RankingLogItem>(RankingLogDefine.POOLED_RANKING_ITEM_NUM);
			}
			else
			{
				yield break;
			}
			
			int pooledItemNum = _PoolLogItem.Count;
			int createdPrefabNum = pooledItemNum;

			FixedProcesser processer = new FixedProcesser();

			yield return StartCoroutine(
				processer.Exec(
					RankingLogDefine.INTERVAL_RANKING_ITEM_CREATE_PER_FRAME
					, () => {
						// Makes one row per callback call until POOLED_RANKING_ITEM_NUM rows
						// exist, then returns false.
						if(createdPrefabNum < RankingLogDefine.POOLED_RANKING_ITEM_NUM) {
							/* 自分で作る */
							var item = CreateItem(createdPrefabNum);
							/* リストに登録しつつカウント */
							_PoolLogItem.Add(item);
							createdPrefabNum ++;
							return true;

						}
						else {
							return false;
						}
					}
					, 1000
					)
				);

		}

		/* 履歴のプレハブ作成 */
		RankingLogItem CreateItem(int index)
		{
			GameObject go = Util.Instantiate<GameObject>(this.PrefabListItem);
			go.transform.parent = this.GridRankingList.transform;
			// The index is padded to five digits, so index 7 gives the suffix _00007.
			go.name = string.Format("{0}_{1:00000}", PrefabListItem.name, index);
			go.transform.localPosition = PrefabListItem.transform.localPosition;
			go.transform.localRotation = PrefabListItem.transform.localRotation;
			go.transform.localScale = PrefabListItem.transform.localScale;
			go.SetActive(false);
			RankingLogItem item = Util.GetComponent<RankingLogItem>(go);
			return item;
		}

		//OKボタンを押した時の処理
		public void OnButtonClose()
		{
			BackButtonController.Remove();
			// Hides RootObject only; this component stays active and keeps its pool.
			RootObject.SetActive(false);
		}

		/* ページャーを動かしたときの処理 */
		public IEnumerator OnChangedPage(int afterPage, int beforePage)
		{
			// Rebuilds the visible rows for the page that the pager now reports.
			yield return StartCoroutine(Setup());
		}
	}
}
