namespace Sollavo.Lib.Web.Api.Quest
{
	/// <summary>
	/// クエスト進行状況
	/// </summary>
	public class QuestConditionCompliteStatus
	{
		/// <summary>
		/// キー値
		/// </summary>
		public string keyId;
		/// <summary>
		/// データ
		/// </summary>
		public int		compliteStatus;
	}
}
