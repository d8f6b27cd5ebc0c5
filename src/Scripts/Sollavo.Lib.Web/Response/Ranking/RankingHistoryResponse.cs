/*
 * Holds a ranking history reply: the total count and the list of RankingHistoryData entries.
 */
using System.Collections.Generic;
using Sollavo.Lib.Web.ResponseSub.Ranking;

namespace Sollavo.Lib.Web.Response.Ranking
{
	/// <summary>
	/// ランキング履歴のレスポンス
	/// </summary>
	public class RankingHistoryResponse
	{
		public int total;						// 履歴の件数 (順位なしを含む)
		public List<RankingHistoryData> list;
	}
}
