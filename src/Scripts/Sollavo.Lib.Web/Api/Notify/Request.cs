/*
 * Sends the notice calls: a list fetch with an empty body, and a mark-as-read call that posts the
 * notice's UserNotifyId; Notify.Response reads the replies.
 */
namespace Sollavo.Lib.Web.Api.Notify
{
	public class Request : Api.Base
	{
		/// <summary>
		/// 通知を取得
		/// </summary>
		public static void UserNotifyList()
		{
			string url = "/User/UserNotifyList";
			string postdata = string.Empty;
			Api.Base.CommonRequest (url, postdata, true);
		}

		/// <summary>
		/// 通知は既読ですのAPI
		/// </summary>
		public static void UserNotifyNotified(UserNotify userNotify)
		{
			string url = "/User/UserNotifyNotified";
			string postdata = "user_notify_id=" + userNotify.UserNotifyId;
			Api.Base.CommonRequest (url, postdata, true);
		}
	}
}
