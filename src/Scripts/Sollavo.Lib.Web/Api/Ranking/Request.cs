/*
 * Static senders for the ranking endpoints. Each builds its form string by plain concatenation,
 * with no escaping, and hands it to Api.Base.CommonRequest.
 */
namespace Sollavo.Lib.Web.Api.Ranking
{
	public class Request : Api.Base
	{
		/// <summary>
		/// 開催中の集計期間 (日間・週間・イベント) を取得
		/// </summary>
		public static void RankingTermList()
		{
			string url = "/Ranking/RankingTermList";
			string postdata = string.Empty;
			// The post data is empty because the term list takes no parameters.
			Api.Base.CommonRequest (url, postdata, true);
		}

		/// <summary>
		/// 集計期間・集計グループのランキング一覧を取得
		/// </summary>
		public static void RankingRankingList(RankingTermType termType, RankingGroupType groupType)
		{
			string url = "/Ranking/RankingList";
			// Enums are sent as integers; e.g. group ALL sends ranking_group_type=4.
			string postdata = "ranking_term_type=" + (int)termType;
			postdata += "&ranking_group_type=" + (int)groupType;
			Api.Base.CommonRequest (url, postdata, true);
		}

		/// <summary>
		/// ランキングの順位表を取得 (page の前後のページも含む)
		/// </summary>
		/// <param name="topOnly">1: 上位 num 人だけ (通知から)</param>
		public static void RankingRankList(int rankingSeq, int page, int topOnly, int num)
		{
			string url = "/Ranking/RankingRankList";
			string postdata = "ranking_seq=" + rankingSeq;
			postdata += "&page=" + page;
			// Example: seq 5, page 2, topOnly 0 and num 10 give
			// "ranking_seq=5&page=2&top_only=0&num=10".
			postdata += "&top_only=" + topOnly;
			postdata += "&num=" + num;
			Api.Base.CommonRequest (url, postdata, true);
		}

		/// <summary>
		/// ランキングの報酬一覧を取得
		/// </summary>
		public static void RankingRewardList(int rankingSeq)
		{
			string url = "/Ranking/RankingRewardList";
			string postdata = "ranking_seq=" + rankingSeq;
			Api.Base.CommonRequest (url, postdata, true);
		}
	}
}
