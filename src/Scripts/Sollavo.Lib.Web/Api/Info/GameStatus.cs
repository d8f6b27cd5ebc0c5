/*
 * Asks the server for the game's overall status and keeps the answer in a static field. Request
 * posts the platform and the stored login_id. GetGameStatus reads the reply header and, on
 * success, parses the same JSON again into ResponseGameStatus. IsRetire and
 * IsShowTitleUpdateScheduleButton read that field and give false until a successful reply has been
 * stored.
 */
using System;
using System.Collections.Generic;// List
using System.Text;

namespace Sollavo.Lib.Web.Api.Info
{
    public class GameStatus : Base
    {
        private const string API_URI = "/Info/GameStatus";

        /// <summary>
        /// ゲームステータスのリクエスト
        /// </summary>
        public static void Request()
        {
            // Every runtime other than the iPhone player, the editor included, reports as Android.
            Platform platform = (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) ? Platform.IOS : Platform.ANDROID;
            // The platform goes as its enum's integer value.
            string postdata = string.Format("platform={0}&login_id={1}", (int)platform, PlayerPrefsManager.GetString("login_id"));
            CommonRequest(API_URI, postdata, false);
        }

        public static ResponseGameStatus gameStatus = null;

        /// <summary>
        /// ゲームステータスを取得
        /// </summary>
        public static int GetGameStatus(string json)
        {

            GameStatusResponse res = JsonUtil.ToObject<GameStatusResponse>(json);
            if (0 < res.code)
            {
                // エラー
                string error = WebFunc.GetError(res.code);
                DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
            }
            else
            {
                // On an error reply gameStatus keeps whatever it held before, which is null if
                // nothing has succeeded yet.
                gameStatus = JsonUtil.GetJsonObjectFromApi<ResponseGameStatus>(json);
            }
            return res.code;
        }

        public class GameStatusResponse : LitJson.JsonData
        {
            public DateTime datetime;
            public string result;
            public int code;
            public string clientVersion;
            public string resourceVersion;
        }

        public class ResponseGameStatus
        {
            public bool gameRetire;
            public string gameRetireMessage;
            public string gameRetireRedirectMessage;
            public string gameRetireRedirectUrl;
            public int gameRetireUserId;
            public bool showTitleUpdateScheduleButton;
        }

        public static bool IsRetire()
        {
            return (gameStatus != null && gameStatus.gameRetire) ? true : false;
        }

        public static bool IsShowTitleUpdateScheduleButton()
        {
            return (gameStatus != null && gameStatus.showTitleUpdateScheduleButton) ? true : false;
        }
    }
}
