/*
 * Numeric device types the client sends to the server as platform.
 */
namespace Sollavo.Lib.Web.Api.Info
{
	// サーバーに送る端末の種類 (platform=)
	public enum Platform
	{
		IOS = 1,
		ANDROID = 2,
	}
}
