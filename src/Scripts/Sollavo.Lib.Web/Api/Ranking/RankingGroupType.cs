namespace Sollavo.Lib.Web.Api.Ranking
{
	/// <summary>
	/// ランキングの集計グループ
	/// </summary>
	public enum RankingGroupType
	{
		NONE = 0,
		RIVAL = 1,		// ライバル
		FACEBOOK = 2,	// Facebook (未使用)
		ZIP = 3,		// 地域
		ALL = 4,		// 全国
		COUNT = 5,
	}
}
