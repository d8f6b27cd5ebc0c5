/*
 * Reads the notice replies into the static userNotifies list. Both reply shapes carry a full
 * notice list, so a successful mark-as-read reply also refreshes the stored list. An error reply
 * is logged and leaves the list unchanged.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Notify
{
	public class Response : Api.Base
	{
		/// <summary>
		/// ユーザ通知レスポンス
		/// </summary>
		private class UserNotifyList : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
			public List<UserNotify>     userNotifies;
		}
		/// <summary>
		/// 通知は既読ですのAPI
		/// </summary>
		private class UserNotifyNotified : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
			public List<UserNotify>     userNotifies;
		}

		/// <summary>
		/// Empty before the first successful reply; afterwards it is whatever list the reply held.
		/// </summary>
		public static List<UserNotify> userNotifies = new List<UserNotify>();

		/// <summary>
		/// 通知を取得
		/// </summary>
		public static int  GetUserNotifyList(string json)
		{
			UserNotifyList res = JsonUtil.ToObject<UserNotifyList>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				userNotifies = res.userNotifies;
			}
			return res.code;
		}

		/// <summary>
		/// 通知は既読ですのAPI
		/// </summary>
		public static int  GetUserNotifyNotified(string json)
		{
			UserNotifyNotified res = JsonUtil.ToObject<UserNotifyNotified>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				// The whole list is replaced, not just the entry that was marked.
				userNotifies = res.userNotifies;
			}
			return res.code;
		}
	}
}
