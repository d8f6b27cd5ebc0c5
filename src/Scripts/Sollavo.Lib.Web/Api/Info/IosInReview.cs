/*
 * Asks the server whether the given client version is under iOS review. Request posts
 * client_version. GetIosInReview reads the reply, stores the whole reply, including its inReview
 * flag, in the static Response on success, and returns the code.
 */
using System;
using System.Collections.Generic;// List

namespace Sollavo.Lib.Web.Api.Info
{
    public class IosInReview : Base
    {
        private const string API_URI = "/Info/IosInReview";

        /// <summary>
        /// クライアントの返信のJSON
        /// </summary>
        public class IosInReviewResponse : LitJson.JsonData
        {
            public DateTime datetime;
            public string result;
            public int code;
            public string clientVersion;
            public string resourceVersion;
            public bool inReview;
        }

        /// <summary>
        /// Web_APIのリクエストの送信設定(POSISTでデータを送る)
        /// </summary>
        /// <param name="clientVersion">クライアントのバージョン</param>
        public static void Request(string clientVersion)
        {
            CommonRequest(API_URI, string.Format("client_version={0}", clientVersion), false);
        }
        /// <summary>
        /// Null until a reply with a code of zero or below has been read; an error reply leaves the
        /// prior value in place.
        /// </summary>
        public static IosInReviewResponse Response = null;

        /// <summary>
        /// Web_APIの返信を取得
        /// </summary>
        public static int GetIosInReview(string json)
        {
            IosInReviewResponse response = JsonUtil.ToObject<IosInReviewResponse>(json);
            if (0 < response.code)
            {
                // エラー
                string error = WebFunc.GetError(response.code);
                DebugTool.Log(string.Format("code:{0} error:{1}", response.code, error));
            }
            else
            {
                Response = response;
            }
            return response.code;
        }

    }
}
