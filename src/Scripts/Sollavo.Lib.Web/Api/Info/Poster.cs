using System;
using System.Collections.Generic;
namespace Sollavo.Lib.Web.Api.Info
{
    // ポスター
    public class Poster : Base
    {
        /// <summary>
        /// APIのURI
        /// </summary>
        private const string API_URI = "/Info/Poster";

        /// <summary>
        /// ポスターリストをリクエストする
        /// </summary>
        /// <param name="posterType">ポスタータイプ. 詳細はPosterTypes.cs参照</param>
        public static void Request(int posterType)
        {
            // The poster type is posted as a plain int.
            CommonRequest(API_URI, string.Format("poster_type={0}", posterType), true);
        }

        /// <summary>
        /// ポスターリストを受信する
        /// </summary>
        /// <returns>ポスターリスト</returns>
        public static int Receive(ref List<PosterData> posterList)
        {
            // ポスターのレスポンスJSON
            ResponseJson responseJson = null;

            // The code is returned even when parsing fails.
            int code = WebUtil.ResponseDataJson<ResponseJson>(ref responseJson);

            // The caller's list is overwritten only when a JSON object was produced. Otherwise it
            // stays as passed in.
            if (responseJson != null)
            {
                // list may itself be null, and in that case it still replaces the caller's list.
                posterList = responseJson.list;

            }
            return code;
        }

        private class ResponseJson
        {
            public List<PosterData> list;
        }
    }

    /// <summary>
    /// ポスターのデータ
    /// see:[MasterDB.MasterDBCampaignPoster]
    /// </summary>
    public class PosterData
    {
        /// <summary>
        /// 表示開始タイミング
        /// </summary>
        public DateTime begin;

        /// <summary>
        /// 表示終了タイミング
        /// </summary>
        public DateTime end;

        /// <summary>
        /// リソースのパス
        /// </summary>
        public string path;

        /// <summary>
        /// ポスター内テキスト
        /// </summary>
        public string text;
    }
}
