/*
 * Fetches the campaigns currently in effect. Request posts an empty body to /Info/Campaign, and
 * Receive, called once the reply has arrived, takes the received JSON from GetReceivedJson and
 * turns it into a Response holding a list of CampaignData.
 */
using System;
using System.Collections.Generic;// List

namespace Sollavo.Lib.Web.Api.Info
{
    public class Campaign : Base
    {
        private const string API_URI = "/Info/Campaign";

        public class Response : LitJson.JsonData
        {
            public DateTime		        datetime;
            public string			    result;
            public int			        code;
            public string			    client_version;
            public string			    resource_version;
            public List<CampaignData>   campaigns;
        }

        /// <summary>
        /// 適用キャンペーンのリクエスト
        /// </summary>
        public static void Request()
        {
            CommonRequest(API_URI, string.Empty, true);
        }

        /// <summary>
        /// 適用キャンペーンの受信
        /// </summary>
        public static Response Receive()
        {
            string json = GetReceivedJson();
            // The code field is not checked here, so the caller must read Response.code before
            // using campaigns.
            return JsonUtil.ToObject<Response>(json);
        }
    }

    /// <summary>
    /// キャンペーンデータ
    /// </summary>
    public class CampaignData
    {
        public string name;
        public DateTime campaign_begin;
        public DateTime campaign_end;
        public int campaign_kind;
        public string campaign_value;
        public string campaign_option;
    }
}
