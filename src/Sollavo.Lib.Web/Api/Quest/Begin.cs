/*
 * Starts a quest on the server. Call sends the body built by Request, yields while WaitCheck
 * holds, and lets WebUtil.ResponseDataJson fill a BeginResponse. It then hands the code and
 * response to the callback, or only logs when the callback is null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Sollavo.Lib.Web.Api.Quest
{
    /// <summary>
    /// クエスト開始
    /// </summary>
    public class Begin : Base
    {
        private const string API_URI = "/Quest/Begin";
        public delegate void Callback(int code, Lib.Web.Response.Quest.BeginResponse response);

        /// <summary>
        /// クエストを開始
        /// </summary>
        /// <param name="special_id">特設ID</param>
        /// <param name="quest_id">クエスト ID</param>
        /// <param name="area_number">フェーズ/試合 ID</param>
        /// <param name="helper">ヘルパー情報(JSON)</param>
        /// <param name="tag_user_id">ペアユーザーのuser_id（未設定なら0）</param>
        /// <param name="es_id">ESID</param>
        /// <param name="connection_type">it2で登録された接続方法のタイプ (1: 一人用, 2: マルチプレイ, 3: 一人用特設)</param>
        public static IEnumerator Call(Callback callback, int special_id, int quest_id, int area_number, int deck_id, string helper, int tag_user_id = 0, long es_id = 0, int connection_type = 0)
        {
            // Forwards every argument unchanged, defaults included.
            Request(special_id, quest_id, area_number, deck_id, helper, tag_user_id, es_id, connection_type);
            while (WaitCheck()) yield return true;

            // Starts null and is filled through the ref argument.
            Lib.Web.Response.Quest.BeginResponse res = null;
            int code = WebUtil.ResponseDataJson(ref res);
            // The request has already been sent and its reply read by this point, so a null
            // callback loses the result but not the call.
            if (callback == null) {
                DebugTool.Log(string.Format("{0} の呼び出しにコールバックが設定されていませんでした。", API_URI));
            } else {
                callback(code, res);
            }
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        /// <param name="quest_id">クエストID</param>
        /// <param name="area_number">エリア番号</param>
        public static void Request(int special_id, int quest_id, int area_number, int deck_id, string helper, int tag_user_id = 0, long es_id = 0, int connection_type = 0)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("special_id=");
            sb.Append(special_id);
            sb.Append("&quest_id=");
            sb.Append(quest_id);
            sb.Append("&area_number=");
            sb.Append(area_number);
            sb.Append("&deck_id=");
            sb.Append(deck_id);
            sb.Append("&helper=");
            sb.Append(helper);
            sb.Append("&tag_user_id=");
            // 0 stands for no pair user, per the parameter comment.
            sb.Append(tag_user_id);
            sb.Append("&es_id=");
            // The long es_id is written as a decimal number, like the int keys.
            sb.Append(es_id);
            sb.Append("&connection_type=");
            sb.Append(connection_type);
            CommonRequest(API_URI, sb.ToString(), false);
        }
    }
}
