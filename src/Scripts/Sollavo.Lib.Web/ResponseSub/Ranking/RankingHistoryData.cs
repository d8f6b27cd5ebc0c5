namespace Sollavo.Lib.Web.ResponseSub.Ranking
{
	/// <summary>
	/// ランキング履歴の1件 (1回の集計結果)
	/// </summary>
	public class RankingHistoryData
	{
		public int group_type;		// RankingGroupType
		public int point_type;		// ランキングのポイント種別
		public string point_name;	// ポイント種別の名前
		public int vs_seq;			// 対戦イベントの開催番号 (0 は番号なし)
		public string begin;		// 集計開始日時
		public string end;			// 集計終了日時
		public int rank;			// 順位 (0 は圏外)
		public int title_id;		// 獲得した称号 (0 はなし)
	}
}
