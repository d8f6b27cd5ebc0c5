using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Quest
{
	/// <summary>
	/// クエスト中間情報
	/// </summary>
	public class QuestConditionStatus
	{
		/// <summary>
		/// キー値
		/// </summary>
		public string keyId;
		/// <summary>
		/// データ
		/// </summary>
		public List<Conditions> conditionIds;		
	}

	/// <summary>
	/// A wrapper, so each condition id is a JSON object under the conditionId key.
	/// </summary>
	public class Conditions
	{
		public int conditionId;
	}
}
