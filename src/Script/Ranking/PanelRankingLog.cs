/*
 * Shows the player's ranking history. Show starts a setup coroutine that calls the RankingHistory
 * API once, groups the returned entries by group type and then point type, builds a fixed pool of
 * kind rows, and displays the group with the smallest type value. Each visible row stands for one
 * point type and opens PopupPanelRankingLog with that type's entries. The left and right buttons
 * cycle the view among RIVAL, ZIP and ALL without further API calls. The history table is rebuilt
 * on every Show, while the row pool and the popup are created lazily and reused until Hide
 * destroys the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Sollavo.Lib.Base;
using Sollavo.Lib.Etc;
using Sollavo.Lib.Web.Api.Ranking;
using Sollavo.Lib.Web.Response.Ranking;
using Sollavo.Lib.Web.ResponseSub.Ranking;
using Sollavo.Lib.Web.ResponseSub;
using UnityEngine;

namespace SfsRanking.Log
{
	public class PanelRankingLog : MonoBehaviour 
	{
		/* コンポーネント */
		public UILabel LabelPanelTitle;
		public UILabel LabelPanelSubTitle;
		public UILabel LabelRankingTopic;
		public UILabel LabelCaution;
		public UIGrid GridRankingList;
		public UIDraggablePanel DraggablePanelRankingList;
		public GameObject PrefabRankingKindItem;//種類のPREFAB
		public GameObject PrefabPopupPanel;

		/* 変数 */
		long _Keytime;

		int _HistoryMaxSize;//履歴無しを含んだ映像の最大値
		Dictionary<int, Dictionary<int, List<RankingHistoryData>>> _RankingHistories;

		//スクロールのアイテム
		List<RankingLogKindItem> _PoolKindItem;
		
		//詳細を表示するポップアップのパネルオブジェクト
		PopupPanelRankingLog _PopupPanelRankingLog;

		//現在の表示用のタイプ
		RankingGroupType _CurrentRankingGroupType;

		//初期化
		void Initialize()
		{
			// Current local time as Unix time, sent with the history request.
			_Keytime = Sollavo.Lib.Etc.UnixtimeUtil.ToUnixtime(DateTime.Now);
			// Dropped here so each Show rebuilds the table from a fresh response.
			_RankingHistories = null;

			LabelPanelTitle.text = MasterMessage.GetMessage(
				MasterMessage.Situation.Ranking, "RANKING_LOG_PAGE_TITLE");
			LabelPanelSubTitle.text = MasterMessage.GetMessage(
				MasterMessage.Situation.Ranking, "RANKING_LOG_PAGE_SUBTITLE");
			LabelCaution.text = MasterMessage.GetMessage(
				MasterMessage.Situation.Ranking, "RANKING_LOG_PAGE_CAUTION");
		}

		public void Show()
		{
			gameObject.SetActive(true);
			StartCoroutine(FirstViewSetup());
		}


		IEnumerator FirstViewSetup()
		{
			// The wait panel covers the whole setup, and both exit paths below turn it off again.
			main.SetWaitPanel(true);

			Initialize();

			BackButtonController.SetTarget(gameObject, "OnButtonBack");

			// Stays 0 only on success. The callback copies the code and fills the table only when
			// it is 0.
			int apicode = 0;
			yield return StartCoroutine(
				RankingHistory.Call(_Keytime,
			      0,
			      (int code, Sollavo.Lib.Web.Response.Ranking.RankingHistoryResponse response) =>
			      {
					apicode = code;
					if(code == 0)
					{
						SetRankingHistories(response);
					}
				}
				)
			);

			if(apicode != 0) /* APIの通信時点でのエラー */
			{
				main.SetWaitPanel(false);
				main.SetErrorDialog(apicode);
				// Waits each frame until the error dialog closes, then stops without building the
				// list.
				while(main.ErrorDialogState)
				{
					yield return 0;
				}
				yield break;
			}

			/* ここから通信に成功したのでAPI通信はしない */

			/* 種類のスクロール項目を作成 */
			yield return StartCoroutine(CreatePooledKindItems());

			//収集タイプを設定
			SetView((int)GetFirstViewGroupType());

			//ローディングの終了
			main.SetWaitPanel(false);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
			// Destroys the popup rather than only hiding it, so the next ShowPopup instantiates a
			// fresh one.
			if(_PopupPanelRankingLog != null)
			{
				_PopupPanelRankingLog.gameObject.SetActive(false);
				Util.Destroy(_PopupPanelRankingLog.gameObject);
				_PopupPanelRankingLog = null;
			}
		}

		public void ShowPopup(List<RankingHistoryData> list)
		{
			// Created once under this panel. Setting the parent keeps the world transform, so the
			// prefab's local position, rotation and scale are copied back afterwards.
			if(_PopupPanelRankingLog == null)
			{
				GameObject go = Util.Instantiate<GameObject>(this.PrefabPopupPanel);
				go.transform.parent = this.gameObject.transform;
				go.transform.localPosition = PrefabPopupPanel.transform.localPosition;
				go.transform.localRotation = PrefabPopupPanel.transform.localRotation;
				go.transform.localScale = PrefabPopupPanel.transform.localScale;

				_PopupPanelRankingLog = Util.GetComponent<PopupPanelRankingLog>(go);
			}

			// Only entries with a positive rank reach the popup; for example, ranks 3, 0 and 12
			// leave two entries.
			var rankedList = new List<RankingHistoryData>();
			foreach(var history in list)
			{
				if(history.rank > 0)
				{
					rankedList.Add(history);
				}
			}

			if(rankedList.Count > 0) {
				// The popup title uses the current topic label and the point name of the first
				// entry of the unfiltered list.
				_PopupPanelRankingLog.Show(
					LabelRankingTopic.text,
					list[0].point_name,
					rankedList);
			}else{
				
				// When no entry is ranked, a not-found dialog is shown instead of the popup.
				main.GeneralDialog1(
					MasterMessage.GetMessage(MasterMessage.Situation.Ranking,
					                         "RANKING_LOG_NOT_FOUND_TITLE"),
					MasterMessage.GetMessage(MasterMessage.Situation.Ranking,
					                         "RANKING_LOG_NOT_FOUND_TEXT"),
					MasterMessage.GetMessage(MasterMessage.Situation.Button,"OK"),
					null
					);
			}
		}

		/* 左へボタンを押した */
		public void OnButtonLeft()
		{
			// Left moves ALL to ZIP, ZIP to RIVAL and RIVAL to ALL. Any other current type is
			// passed through unchanged, and SetView ignores a type that has no history.
			RankingGroupType newRankingGroupType = _CurrentRankingGroupType;
			switch(_CurrentRankingGroupType)
			{
			case RankingGroupType.RIVAL:	newRankingGroupType = RankingGroupType.ALL; 	break;
			case RankingGroupType.ZIP:		newRankingGroupType = RankingGroupType.RIVAL; 	break;
			case RankingGroupType.ALL:		newRankingGroupType = RankingGroupType.ZIP; 	break;
			}

			this.SetView((int)newRankingGroupType);
		}

		/* 右へボタンを押した */
		public void OnButtonRight()
		{
			// Right runs the reverse cycle: RIVAL to ZIP, ZIP to ALL, ALL to RIVAL.
			RankingGroupType newRankingGroupType = _CurrentRankingGroupType;
			switch(_CurrentRankingGroupType)
			{
			case RankingGroupType.RIVAL:	newRankingGroupType = RankingGroupType.ZIP; 	break;
			case RankingGroupType.ZIP:		newRankingGroupType = RankingGroupType.ALL; 	break;
			case RankingGroupType.ALL:		newRankingGroupType = RankingGroupType.RIVAL; 	break;
			}

			this.SetView((int)newRankingGroupType);
		}

		//前の画面へ戻る
		public void OnButtonBack()
		{
			main.GoToVs();
			BackButtonController.Remove();
		}

		void SetRankingHistories(RankingHistoryResponse apiResponse)
		{
			if(_RankingHistories == null)
			{
				_RankingHistories = new Dictionary<int, Dictionary<int, List<RankingHistoryData>>>();
			}

			_HistoryMaxSize = apiResponse.total;
			foreach(var item in apiResponse.list)
			{
				Dictionary<int, List<RankingHistoryData>> groupTypes = null;
				// Example: entries (group 1, point 2), (1, 2) and (1, 5) give group 1 holding
				// point 2 with two entries and point 5 with one, each list in response order.
				if(_RankingHistories.ContainsKey(item.group_type))
				{
					groupTypes = _RankingHistories[item.group_type];
				}
				else
				{
					groupTypes = new Dictionary<int, List<RankingHistoryData>>();
					_RankingHistories.Add(item.group_type, groupTypes);
				}

				List<RankingHistoryData> pointTypes = null;
				if(groupTypes.ContainsKey(item.point_type))
				{
					pointTypes = groupTypes[item.point_type];
				}
				else
				{
					pointTypes = new List<RankingHistoryData>();
					groupTypes.Add(item.point_type, pointTypes);
				}
				pointTypes.Add(item);
			}
		}

		int GetFirstViewGroupType()
		{
			// With keys 3 and 1 this returns 1. With no keys it returns 100000, and SetView then
			// logs an error and leaves the view unchanged.
			int MOST_SMALL = 100000;
			int minimumGroupType = MOST_SMALL;
			foreach(var groupTypeKey in _RankingHistories.Keys)
			{
				if(groupTypeKey < minimumGroupType)
				{
					minimumGroupType = groupTypeKey;
				}
			}

			return minimumGroupType;
		}

		/* スクロールアイテムのアイテム(ランキングのイベント種別)のプールを作成する */
		IEnumerator CreatePooledKindItems()
		{
			/* 一回ここだけ作る */
			if(_PoolKindItem == null)
			{
				// The pool is made on the first call only, and later Shows reuse the same items.
				_PoolKindItem = new List<RankingLogKindItem>(RankingLogDefine.POOLED_KIND_ITEM_NUM);
			}
			else
			{
				yield break;
			}

			int pooledItemNum = _PoolKindItem.Count;
			int createdPrefabNum = pooledItemNum;

			FixedProcesser processer = new FixedProcesser();

			yield return StartCoroutine(
				processer.Exec(
					RankingLogDefine.INTERVAL_KIND_ITEM_CREATE_PER_FRAME
					, () => {
						// Each call of this callback makes one item and returns true until
						// POOLED_KIND_ITEM_NUM items exist, then returns false.
						if(createdPrefabNum < RankingLogDefine.POOLED_KIND_ITEM_NUM) {

							var item = CreateKindItem(createdPrefabNum);

							/* リストに登録しつつカウント */
							_PoolKindItem.Add(item);
							createdPrefabNum ++;
							return true;
						} else {
							return false;
						}
					}
					, 1000
					)
				);
		}
		
		/* 種類のプレハブ作成 */
		RankingLogKindItem CreateKindItem(int index)
		{
			GameObject go = Util.Instantiate<GameObject>(this.PrefabRankingKindItem);
			go.transform.parent = this.GridRankingList.transform;
			// The index is padded to three digits, so index 3 gives the prefab name followed by
			// _003.
			go.name = string.Format("{0}_{1:000}", PrefabRankingKindItem.name, index);
			go.transform.localPosition = PrefabRankingKindItem.transform.localPosition;
			go.transform.localRotation = PrefabRankingKindItem.transform.localRotation;
			go.transform.localScale = PrefabRankingKindItem.transform.localScale;
			// Created inactive, and SetView turns on only the rows it fills.
			go.SetActive(false);

			RankingLogKindItem item = Util.GetComponent<RankingLogKindItem>(go);
			return item;
		}

		void SetView(int targetGroupType)
		{
			if(!_RankingHistories.ContainsKey(targetGroupType))
			{
				DebugTool.LogError("履歴情報にない値を取得しようとしました。");
				return;
			}


			// Every pooled row is hidden first, so rows from the previous group do not stay
			// visible.
			foreach(var kindItem in _PoolKindItem)
			{
				kindItem.gameObject.SetActive(false);
			}

			int countKindItem = 0;
			var hashPointType = _RankingHistories[targetGroupType];
			foreach(var item in hashPointType.Values)
			{
				// At most POOLED_KIND_ITEM_NUM point types are shown, and any extra ones are
				// dropped. Each row is labelled with the point name of its list's first entry.
				if(countKindItem >= _PoolKindItem.Count)
				{
					break;
				}
				var setItem = item[0];
				_PoolKindItem[countKindItem].Initialize(setItem.point_name, DraggablePanelRankingList, this, item);
				_PoolKindItem[countKindItem].gameObject.SetActive(true);

				countKindItem++;
			}

			
			// Lays the grid out again after the set of active rows has changed.
			GridRankingList.Reposition();
			DraggablePanelRankingList.repositionClipping = true;
			
			// Stored only after a successful fill, and OnButtonLeft and OnButtonRight cycle from
			// it.
			_CurrentRankingGroupType = (RankingGroupType)targetGroupType;
			LabelRankingTopic.text = Sollavo.Lib.Web.Api.Ranking.Ranking.RankingGroupTypeToString(_CurrentRankingGroupType);

		}
	}
}
