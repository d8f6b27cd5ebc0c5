namespace Sollavo.Lib.Web.Api.Ranking
{
	/// <summary>
	/// ランキングの集計期間
	/// </summary>
	public enum RankingTermType
	{
		/// <summary>
		/// 0 is the default of an unset field, so an uninitialised term reads as NONE.
		/// </summary>
		NONE = 0,
		WEEKLY = 1,		// 週間
		DAILY = 2,		// 日間
		EVENT = 3,		// イベント期間
	}
}
