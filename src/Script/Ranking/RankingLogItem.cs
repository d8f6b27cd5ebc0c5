/*
 * Fills one history row in the popup. The title shows a hint with the begin and end strings, the
 * rank label shows the rank, and the title sprite appears only when the ranking title master has a
 * row for title_id.
 */
using System;

using Sollavo.Lib.Web.ResponseSub.Ranking;
using UnityEngine;

namespace SfsRanking.Log
{
	public class RankingLogItem : MonoBehaviour 
	{

		/* コンポーネント */
		public UIDragPanelContents DragPanelContent;//スクロールアイテム
		public UILabel LabelTitle;//ライバルチーム // マイゾーン
		public UILabel LabelRank;//順位の文字列
		public UISprite SpriteTitle;//称号画像

		public void Initialize(UIDraggablePanel dragPanel, RankingHistoryData data)
		{
			DragPanelContent.draggablePanel = dragPanel;

			/* ヒント文字列があるか */
			string hint = data.vs_seq.ToString();
			// A vs_seq of 0 has no number to show, so the hint comes from the ARENA event whose
			// play window contains begin. If several events match, the last one wins. If none
			// match, the hint stays "0". DateTime.Parse throws when begin cannot be parsed.
			if(data.vs_seq == 0) /* 空きvs_seqの表現 */
			{
				DateTime timeStamp = DateTime.Parse(data.begin);

				var events = MasterDBGameEvent.GetEventsByGameEventType(GameEventType.ARENA);
				foreach(var e in events)
				{
					/* 情報の開始時間が範囲内に収まっていればOK */
					if(DateTime.Compare(e.game_event_play_begin, timeStamp) <= 0
					   && 0 <= DateTime.Compare(e.game_event_play_end, timeStamp))
					{
						hint = e.game_event_hint;
					}
				} 
			}
			LabelTitle.text = string.Format( 
				MasterMessage.GetMessage(
					MasterMessage.Situation.Ranking, "RANKING_LOG_ITEM_TITLE"),
				hint,
				data.begin,
				data.end
			); 

			LabelRank.text = string.Format( 
				MasterMessage.GetMessage(
					MasterMessage.Situation.Ranking, "RANKING_LOG_ITEM_RANK"),
				data.rank
			);

			/* 称号有無 */
			var titleData = MasterDB.GetRankingTitleById(data.title_id);
			if(titleData == null)
			{
				SpriteTitle.gameObject.SetActive(false);
			}
			else
			{
				SpriteTitle.gameObject.SetActive(true);
				SpriteTitle.spriteName = titleData.ranking_title_image;
			}
		}
	}
}
