/*
 * Builds form parameters for the Weldaren server paths and posts each one through
 * Base.CommonRequest. These cover device login, push registration, push settings, push sending,
 * and Ixmerix achievement calls. No reply parsing happens here.
 */
using UnityEngine;
using Sollavo.Lib.Web.Api;
using Sollavo.Lib.Web.Api.Weldaren;

using LitJson;

namespace Sollavo.Lib.Web.Api.Weldaren
{
public class Request : Base
{
	/*
	 * Weldaren
	 */
	public static void WeldarenLogin (string deviceId)
	{
		string uri = "/Weldaren/WeldarenLogin";
		string param = "device_id=" + deviceId;
		CommonRequest (uri, param);
	}
	public static void PushRegister (string deviceId, string deviceKey)
	{
		string uri = "/Weldaren/PushRegister";
		string param = "device_id=" + deviceId;
		// For example, ids d1 and k1 give device_id=d1&device_key=k1.
		param += "&device_key=" + deviceKey;
		CommonRequest (uri, param);
	}
	public static void PushSetting ()
	{
		string uri = "/Weldaren/PushSetting";
		// Sends no parameters.
		string param = string.Empty;
		CommonRequest (uri, param);
	}
	public static void PushSettingModify (string deviceId, int push)
	{
		string uri = "/Weldaren/PushSettingModify";
		string param = "device_id=" + deviceId;
		param += "&push=" + push;
		CommonRequest (uri, param);
	}
	public static void PushRemove (string deviceId)
	{
		string uri = "/Weldaren/PushRemove";
		string param = "device_id=" + deviceId;
		CommonRequest (uri, param);
	}
	public static void PushSend (string deviceId, string message)
	{
		string uri = "/Weldaren/PushSend";
		string param = "device_id=" + deviceId;
		param += "&message=" + message;
		CommonRequest (uri, param);
	}
	public static void CaptrophyAchieve (string uniqueId, string contentId, int achievementId)
	{
		// The method name and the server path differ. The id type sent is the integer value of
		// Tools.IxmerixIdType.UserId, followed by the given unique id.
		string uri = "/Weldaren/IxmerixAchieve";
		string param = "id_type=" + (int)Tools.IxmerixIdType.UserId;
		param += "&id=" + uniqueId;
		param += "&content_id=" + contentId;
		param += "&achievement_id=" + achievementId;

		CommonRequest (uri, param);
	}
	public static void CaptrophyCheck (string uniqueId)
	{
		string uri = "/Weldaren/IxmerixCheck";
		string param = "id_type=" + (int)Tools.IxmerixIdType.UserId;
		param += "&id=" + uniqueId;

		CommonRequest (uri, param);
	}
}
}
