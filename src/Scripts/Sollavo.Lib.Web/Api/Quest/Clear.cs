/*
 * Reports a cleared quest phase to the server. Call is a coroutine: it sends the form body built
 * by Request, yields while WaitCheck holds, lets WebUtil.ResponseDataJson fill a ClearResponse,
 * and passes the code and that response to the callback. Request is public and only sends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Sollavo.Lib.Web.Api.Quest
{
    /// <summary>
    /// クエストクリア
    /// </summary>
    public class Clear : Base
    {
        private const string API_URI = "/Quest/Clear";
        /// <summary>
        /// Receives the result code and the parsed reply; Call invokes it once, after the reply has
        /// been read.
        /// </summary>
        public delegate void Callback(int code, Lib.Web.Response.Quest.ClearResponse response);

        /// <summary>
        /// クエストフェーズをクリア
        /// </summary>
        /// <param name="questId">クエストID</param>
        /// <param name="areaNumber">エリア番号</param>
        /// <param name="phaseNumber">フェーズ番号</param>
        /// <param name="record">対戦記録</param>
        /// <param name="boostHp">ブースト利用フラグ(Hp)</param>
        /// <param name="boostAp">ブースト利用フラグ(Ap)</param>
        /// <param name="boostSc">ブースト利用フラグ(Sc)</param>
        /// <param name="conditionStatus">クエスト条件情報</param>
        /// <param name="connection_type">it2で登録された接続方法のタイプ (1: 一人用, 2: マルチプレイ, 3: 一人用特設)</param>
        public static IEnumerator Call(Callback callback, int quest_id, int area_number, int phase_number, string record, bool boostHp = false, bool boostAp = false, bool boostSc = false, string conditionStatus = null, int connection_type = 0)
        {
            Request(quest_id, area_number, phase_number, record, boostHp, boostAp, boostSc, conditionStatus, connection_type);
            while (WaitCheck()) yield return true;

            // Starts null and is filled through the ref argument.
            Lib.Web.Response.Quest.ClearResponse res = null;
            int code = WebUtil.ResponseDataJson(ref res);
            // The request is sent and its reply read even with no callback; the missing callback
            // is then only logged.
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
        /// <param name="phase_number">フェーズ番号</param>
        /// <param name="record">対戦記録</param>
        /// <param name="boostHp">ブースト利用フラグ(Hp)</param>
        /// <param name="boostAp">ブースト利用フラグ(Ap)</param>
        /// <param name="boostSc">ブースト利用フラグ(Sc)</param>
        /// <param name="conditionStatus">クエスト条件情報</param>
        /// <param name="connection_type">it2で登録された接続方法のタイプ (1: 一人用, 2: マルチプレイ, 3: 一人用特設)</param>
        public static void Request(int quest_id, int area_number, int phase_number, string record, bool boostHp = false, bool boostAp = false, bool boostSc = false, string conditionStatus = null, int connection_type = 0)
        {
            //POSTデータ生成
            StringBuilder sb = new StringBuilder();
            sb.Append("quest_id=");
            sb.Append(quest_id);
            sb.Append("&area_number=");
            sb.Append(area_number);
            sb.Append("&phase_number=");
            sb.Append(phase_number);
            sb.Append("&record=");
            sb.Append(record);
            sb.Append("&use_boost_hp=");
            // The three boost flags go as 1 or 0.
            sb.Append((boostHp ? 1 : 0));
            sb.Append("&use_boost_ap=");
            sb.Append((boostAp ? 1 : 0));
            sb.Append("&use_boost_sc=");
            sb.Append((boostSc ? 1 : 0));
            sb.Append("&condition_status=");
            // A null condition status becomes an empty value, so the condition_status key is
            // always in the body.
            sb.Append((conditionStatus == null ? string.Empty : conditionStatus));
            sb.Append("&connection_type=");
            // Sent as given; the default 0 is not one of the types the parameter comment lists.
            sb.Append(connection_type);
            CommonRequest(API_URI, sb.ToString(), false);
        }
    }
}
