/*
 * Reads the replies of the login and push-notification calls. Every reply type shares the same
 * header, and PushSetting also carries the push value. Each Get method parses its reply, logs a
 * positive code with its error text, and returns the code. On success the push handlers store the
 * reply in the matching static field, while GetWeldarenLogin stores nothing.
 */
using System;

namespace Sollavo.Lib.Web.Api.Weldaren
{
	public class Response : Api.Base
	{
		public class WeldarenLogin : LitJson.JsonData
		{
			public DateTime datetime;
			public string result;
			public int code;
			public string clientVersion;
			public string resourceVersion;
		}

		public class PushRegister : LitJson.JsonData
		{
			public DateTime datetime;
			public string result;
			public int code;
			public string clientVersion;
			public string resourceVersion;
		}

		public class PushSetting : LitJson.JsonData
		{
			public DateTime datetime;
			public string result;
			public int code;
			public string clientVersion;
			public string resourceVersion;
			/// <summary>
			/// The push value from the reply, held in pushSetting after a successful
			/// GetPushSetting.
			/// </summary>
			public int push;
		}

		public class PushSettingModify : LitJson.JsonData
		{
			public DateTime datetime;
			public string result;
			public int code;
			public string clientVersion;
			public string resourceVersion;
		}

		public class PushRemove : LitJson.JsonData
		{
			public DateTime datetime;
			public string result;
			public int code;
			public string clientVersion;
			public string resourceVersion;
		}

		public class PushSend : LitJson.JsonData
		{
			public DateTime datetime;
			public string result;
			public int code;
			public string clientVersion;
			public string resourceVersion;
		}

		// 戻り値用
		public static PushRegister pushRegister = new PushRegister();
		/// <summary>
		/// Each static reply starts as an empty instance, so it is not null before the first
		/// success; an error reply leaves the held value as it was.
		/// </summary>
		public static PushSetting pushSetting = new PushSetting();
		public static PushSettingModify pushSettingModify = new PushSettingModify();
		public static PushRemove pushRemove = new PushRemove();
		public static PushSend pushSend = new PushSend();

		public static int GetWeldarenLogin(string json)
		{
			WeldarenLogin res = JsonUtil.ToObject<WeldarenLogin>(json);
			// Only a code above zero is treated as an error, here and in the other handlers.
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			}
			return res.code;
		}

		public static int GetPushRegister(string json)
		{
			PushRegister res = JsonUtil.ToObject<PushRegister>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				// The stored reply holds only the header fields.
				pushRegister = res;
			}
			return res.code;
		}

		public static int GetPushSetting(string json)
		{
			PushSetting res = JsonUtil.ToObject<PushSetting>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				// Replaces the held reply as a whole, so pushSetting.push reflects the latest
				// successful read.
				pushSetting = res;
			}
			return res.code;
		}

		public static int GetPushSettingModify(string json)
		{
			PushSettingModify res = JsonUtil.ToObject<PushSettingModify>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				pushSettingModify = res;
			}
			return res.code;
		}

		public static int GetPushRemove(string json)
		{
			PushRemove res = JsonUtil.ToObject<PushRemove>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				pushRemove = res;
			}
			return res.code;
		}

		public static int GetPushSend(string json)
		{
			PushSend res = JsonUtil.ToObject<PushSend>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				pushSend = res;
			}
			return res.code;
		}
	}
}
