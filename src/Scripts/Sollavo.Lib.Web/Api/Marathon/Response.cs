/*
 * Reads the marathon replies and keeps the player's marathon state in the static userMarathon.
 * Each handler parses the reply header first. GetMarathonTop and GetMarathonEpisodeSave then parse
 * the same JSON again into a UserMarathon and store it, while GetMarathonEpisodeCheck only reports
 * the code. Clear puts back an all-zero state.
 */
using System;

namespace Sollavo.Lib.Web.Api.Marathon
{
	public class Response
	{
		/// <summary>
		/// マラソン情報
		/// </summary>
		private class MarathonTopResponse : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
		}
		/// <summary>
		/// 獲得済報酬エピソードの設定
		/// </summary>
		private class MarathonEpisodeCheckResponse : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
		}
		/// <summary>
		/// 報酬獲得エピソードの保存
		/// </summary>
		private class MarathonEpisodeSaveResponse : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
		}

		/// <summary>
		/// Starts as an all-zero record so reads before the first reply find a value instead of
		/// null.
		/// </summary>
		public static UserMarathon userMarathon = new UserMarathon ();

		/// <summary>
		/// マラソン情報を取得
		/// </summary>
		public static int  GetMarathonTop(string json)
		{
			MarathonTopResponse res = JsonUtil.ToObject<MarathonTopResponse>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				// Runs only for a code of zero or below; an error reply leaves the stored state as
				// it was.
				UserMarathon value = JsonUtil.GetJsonObjectFromApi<UserMarathon>(json);
				userMarathon = value;
			}
			return res.code;
		}

		/// <summary>
		/// 獲得済報酬エピソードを設定
		/// </summary>
		public static int  GetMarathonEpisodeCheck(string json)
		{
			MarathonEpisodeCheckResponse res = JsonUtil.ToObject<MarathonEpisodeCheckResponse>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			}
			// No state is stored for this reply; only the code reaches the caller.
			return res.code;
		}

		/// <summary>
		/// 報酬獲得エピソードを保存
		/// </summary>
		public static int  GetMarathonEpisodeSave(string json)
		{
			MarathonEpisodeSaveResponse res = JsonUtil.ToObject<MarathonEpisodeSaveResponse>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				UserMarathon value = JsonUtil.GetJsonObjectFromApi<UserMarathon>(json);
				userMarathon = value;
			}
			return res.code;
		}

		public static void Clear()
		{
			userMarathon = new UserMarathon ();
		}
	}

	public class UserMarathon
	{
		public int		gameEventId;
		public int		hasCurrencyNum;
		public int		getCurrencyNum;
		public int		episodeOrder;
		public int		nextEpisodeOrder;

		/// <summary>
		/// Sets every field to zero, the state Clear restores.
		/// </summary>
		public UserMarathon()
		{
			gameEventId		= 0;
			hasCurrencyNum	= 0;
			getCurrencyNum	= 0;
			episodeOrder	= 0;
			nextEpisodeOrder = 0;
		}

		public int GameEventId
		{
			get {
				return this.gameEventId;
			}
		}

		public int HasCurrencyNum
		{
			get {
				return this.hasCurrencyNum;
			}
		}

		public int GetCurrencyNum
		{
			get {
				return this.getCurrencyNum;
			}
		}

		public int EpisodeOrder
		{
			get {
				return this.episodeOrder;
			}
		}

		public int NextEpisodeOrder
		{
			get {
				return this.nextEpisodeOrder;
			}
		}

		/// <summary>
		/// 次のエピソードがあるかどうか？
		/// </summary>
		public bool ExistsNextEpisode()
		{
			// E.g. episodeOrder 3 and nextEpisodeOrder 4 give true; equal values, the all-zero
			// state included, give false.
			return this.EpisodeOrder < this.NextEpisodeOrder;
		}

		/// <summary>
		/// コインを使う
		/// </summary>
		public void UseCurrency(int use)
		{
			// Deducts only when the balance covers the amount and reports nothing otherwise: with
			// 5 held, using 6 leaves 5 and using 5 leaves 0. Only this local record changes.
			if (this.hasCurrencyNum < use) {
				return;
			}
			this.hasCurrencyNum -= use;
		}
	}
}
