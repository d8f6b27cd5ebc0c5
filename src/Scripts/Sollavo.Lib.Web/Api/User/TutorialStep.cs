/*
 * Request posts an empty body to the tutorial-progress endpoint, and Receive afterwards parses the
 * JSON reply into a Response.
 */
namespace Sollavo.Lib.Web.Api.User
{
	/// <summary>
	/// チュートリアルの進み具合
	/// </summary>
	public class TutorialStep : Api.Base
	{
		private const string API_URI = "/User/TutorialStep";

		public class Response
		{
			public int code;
			public int gameStep;	// 99 以上はチュートリアル完了
		}

		public static void Request()
		{
			CommonRequest(API_URI, string.Empty, true);
		}

		public static Response Receive()
		{
			Response res = new Response();
			int code = WebUtil.ResponseDataJson(ref res);
			// The code returned by the parse is stored on the result, so callers read status and
			// gameStep from one object.
			res.code = code;
			return res;
		}
	}
}
