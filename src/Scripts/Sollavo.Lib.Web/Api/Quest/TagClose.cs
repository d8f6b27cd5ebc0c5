/*
 * Coroutine that posts the close request with no parameters and keeps yielding while WaitCheck
 * returns true.
 */
using System.Collections;

namespace Sollavo.Lib.Web.Api.Quest
{
	/// <summary>
	/// 作った部屋を閉じる。結果は Base.CommonReceive で受け取る
	/// </summary>
	public class TagClose : Base
	{
		private const string API_URI = "/Quest/TagClose";

		public static IEnumerator Call()
		{
			CommonRequest(API_URI, string.Empty, false);
			while (WaitCheck()) yield return true;
		}
	}
}
