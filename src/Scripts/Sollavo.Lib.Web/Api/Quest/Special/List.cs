/*
 * Requests the running special quests for one quest type and parses the reply into three lists,
 * one per category.
 */
using System.Collections.Generic;
using BraleTor;

namespace Sollavo.Lib.Web.Api.Quest.Special
{
	/// <summary>
	/// 開催中の特設クエスト一覧
	/// </summary>
	public class List : Base
	{
		private const string API_URI = "/Quest/SpecialList";

		public class ResponseJson
		{
			public List<SpecialQuestData> normal = new List<SpecialQuestData>();		// 特設
			public List<SpecialQuestData> marathon = new List<SpecialQuestData>();		// マラソン
			public List<SpecialQuestData> tower = new List<SpecialQuestData>();		// タワー
		}

		public static void Request(QuestType questType)
		{
			// The quest type is sent as its integer value.
			CommonRequest(API_URI, "quest_type=" + (int)questType, true);
		}

		public static int Receive(ref ResponseJson response)
		{
			return WebUtil.ResponseDataJson(ref response);
		}
	}
}
