// Stand-in for the Weldaren SDK's small types: the result of a call (HTTP status and the JSON text of the answer),
// the platform ids, and the game-side callback that WeldarenFunc hands its callers (success, parsed answer, error
// message, forced logout).
namespace Weldaren
{
	public class WeldarenResult
	{
		public int Code;
		public string Response;

		public WeldarenResult(int code, string response)
		{
			Code = code;
			Response = response;
		}
	}

	public enum WeldarenPlatform
	{
		IOS = 1,
		Android = 2
	}
}

public delegate void WeldarenApiDelegate(bool result, LitJson.JsonData data, string message, bool isMaintenance);
