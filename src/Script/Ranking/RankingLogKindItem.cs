/*
 * Binds one kind row to its point type's history list and to the parent panel, so pressing the
 * row's button opens the parent's popup with that list. Initialize must run before the button is
 * pressed.
 */
using System.Collections.Generic;

using Sollavo.Lib.Etc;
using Sollavo.Lib.Web.ResponseSub.Ranking;
using UnityEngine;

namespace SfsRanking.Log
{
	public class RankingLogKindItem : MonoBehaviour 
	{
		/* コンポーネント */
		public UILabel LabelTitle;//タイトルの文字列
		public UIDragPanelContents DragPanelContent;//親スクロールアイテム

		/* 変数 */
		PanelRankingLog _ParentPanel;
		List<RankingHistoryData> _HistoryDataList;

		public void Initialize(string label, UIDraggablePanel dragParent, PanelRankingLog panelParent, List<RankingHistoryData> histories)
		{
			LabelTitle.text = label;
			DragPanelContent.draggablePanel = dragParent;
			_ParentPanel = panelParent;
			_HistoryDataList = histories;
		}

		public void OnButtonShowPopup()
		{
			_ParentPanel.ShowPopup(_HistoryDataList);
		}

	}
}
