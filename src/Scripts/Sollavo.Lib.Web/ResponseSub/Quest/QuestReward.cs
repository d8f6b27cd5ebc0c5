namespace Sollavo.Lib.Web.ResponseSub.Quest
{
	/// <summary>
	/// クエストの報酬
	/// </summary>
	public class QuestReward
	{
		public int		reward_type;	// 報酬種別
		public long		reward_id;		// カードID / 通貨ID
		public int		reward_amount;	// 報酬数
	}
}
