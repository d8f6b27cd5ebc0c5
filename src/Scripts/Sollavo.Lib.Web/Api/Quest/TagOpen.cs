/*
 * Coroutine that posts the open request without parameters and keeps yielding while WaitCheck
 * returns true.
 */
using System.Collections;

namespace Sollavo.Lib.Web.Api.Quest
{
	/// <summary>
	/// 作った部屋を参加者に公開する (接続の準備ができた後)。結果は Base.CommonReceive で受け取る
	/// </summary>
	public class TagOpen : Base
	{
		private const string API_URI = "/Quest/TagOpen";

		public static IEnumerator Call()
		{
			CommonRequest(API_URI, string.Empty, false);
			while (WaitCheck()) yield return true;
		}
	}
}
