/*
 * Static wrappers that post form parameters to a server path through WebFunc and read the reply
 * through WebUtil. The API Request and Response classes derive from this class to reach these
 * helpers.
 */
using UnityEngine;
using System;

namespace Sollavo.Lib.Web.Api
{
public class Base {

	/*
	 * サーバーへのリクエスト
	 * @param uri URI.
	 * @param param POSTパラメータ.
	 * @param active
	 */
	public static void CommonRequest (string uri, string param, bool active = true)
	{
		WebFunc.PostDataByFuncUrl (uri, param, active);
	}
	public static void CommonRequestBG (string uri, string param)
	{
		WebFunc.PostDataBGByFuncUrl (uri, param);
	}

	/*
	 * サーバーからのレスポンスの読み込み
	 * @return レスポンスの処理結果コード.
	 */
	public static int CommonReceive ()
	{
		return CommonReceive (WebUtil.GetComData);
	}
	public static int CommonReceive (Func<string, int> func)
	{
		return WebUtil.ResponseData (func);
	}
	public static T CommonReceive<T> (Func<string, T> func)
	{
		// Applies func straight to the raw received text, without going through
		// WebUtil.ResponseData.
		return (func.Invoke(WebUtil.WebSync.reciveData));
	}
	public static string GetReceivedJson ()
	{
		return WebUtil.WebSync.reciveData;
	}
	/*
	 * 通信処理中のfalse返却
	 * @return true：完了.
	 */
	public static bool WaitCheck (bool maintenanceCheck = true)
	{
		return WebUtil.WaitCheck (maintenanceCheck);
	}
}
}
