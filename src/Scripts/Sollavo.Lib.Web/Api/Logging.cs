/*
 * Sends a log line to the server as a coroutine. Call posts the type name and text, yields every
 * frame while WaitCheck holds, then reads the result with CommonReceive.
 */
using System.Collections;
using System.Text;

namespace Sollavo.Lib.Web.Api
{
    public class Logging : Base
    {
        private const string API_URI = "/Logging";

        public static IEnumerator Call(LoggingType type = LoggingType.None, string log = "")
        {
            // The enum member's name, not its number, is sent as the type.
            Request(type.ToString(), log);
            while (WaitCheck()) yield return 0;

            int code = CommonReceive();
            // Any non-zero code, negative as well, is reported as a failure, but only by logging;
            // the coroutine ends normally.
            if (0 != code)
            {
                DebugTool.LogError(string.Format("ロギングに失敗. code: {0}, type: {1}, log: {2}", code, type.ToString(), log));
            }
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        /// <param name="type">ログの種類</param>
        /// <param name="log">ログ内容</param>
        private static void Request(string type = "", string log = "")
        {
            //POSTデータ生成
            StringBuilder sb = new StringBuilder();
            sb.Append("&type=");
            sb.Append(type);
            sb.Append("&log=");
            sb.Append(log);
            CommonRequest(API_URI, sb.ToString(), false);
        }
    }
}
