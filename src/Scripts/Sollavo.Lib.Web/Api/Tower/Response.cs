/*
 * Parses the tower reward list reply into the shared static towerRewards, which Clear resets to an
 * empty list. The JSON is read once into a header type to check the code and, only on success,
 * read again as TowerRewardList.
 */
using System;

namespace Sollavo.Lib.Web.Api.Tower
{
	public class Response
	{
		/// <summary>
		/// タワーの報酬一覧
		/// </summary>
		private class TowerRewardListResponse : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
		}

		public static TowerRewardList towerRewards = new TowerRewardList ();

		/// <summary>
		/// タワーの報酬一覧を取得
		/// </summary>
		public static int GetTowerRewardList(string json)
		{
			TowerRewardListResponse res = JsonUtil.ToObject<TowerRewardListResponse>(json);
			// On error towerRewards keeps its previous value.
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				towerRewards = JsonUtil.GetJsonObjectFromApi<TowerRewardList>(json);
			}
			return res.code;
		}

		public static void Clear()
		{
			towerRewards = new TowerRewardList ();
		}
	}
}
