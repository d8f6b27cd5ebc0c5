using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// クエストの進行状況のレスポンス
/// </summary>
public class ResQuestStatus : JsonData
{
	public DateTime datetime;
	public string result;
	public int code;
	public string client_version;
	public string resource_version;
	public List<QuestStatusQuestInfo> quest_status;

	/// <summary>
	/// クエスト別の進行状況
	/// </summary>
	public class QuestStatusQuestInfo
	{
		public int quest_id;		// クエストID
		public int area_number;		// エリア番号
		public int status;			// エリアステータス (QuestUtil.IsClear / IsFirstPlay で見る)
	}
}
