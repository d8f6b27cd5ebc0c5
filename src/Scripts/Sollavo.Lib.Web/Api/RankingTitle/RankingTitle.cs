/*
 * One title slot. IsEmpty and RankingTitleImage both look the id up in MasterDB, so an unknown id
 * counts as empty and yields an empty image name.
 */
namespace Sollavo.Lib.Web.Api.RankingTitle
{
	/// <summary>
	/// ユーザーの持つランキング称号 (称号枠の空きは ID 0)
	/// </summary>
	public class RankingTitle
	{
		public int rankingTitleId;

		public bool IsEmpty()
		{
			return this.rankingTitleId <= 0 || MasterDB.GetRankingTitleById(this.rankingTitleId) == null;
		}

		public string RankingTitleImage
		{
			get {
				MasterDB.RankingTitle title = MasterDB.GetRankingTitleById(this.rankingTitleId);
				return title == null ? string.Empty : title.ranking_title_image;
			}
		}
	}
}
