/*
 * Sends the call to quit the versus in progress; Receive just returns CommonReceive's result.
 */
namespace Sollavo.Lib.Web.Api.Versus
{
	/// <summary>
	/// プレイ中のバーサスをやめる
	/// </summary>
	public class Retire : Base
	{
		private const string API_URI = "/Versus/Retire";

		public static void Request()
		{
			CommonRequest(API_URI, string.Empty, true);
		}

		public static int Receive()
		{
			return CommonReceive();
		}
	}
}
