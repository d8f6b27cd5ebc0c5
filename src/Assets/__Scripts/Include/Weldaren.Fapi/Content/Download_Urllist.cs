/*
 * Describes the reply to a download URL list request: the shared status fields, total, and
 * url_list entries. Each entry ties a content_id and platform_id to a dl_url, with alive and
 * crossing_flag values. The echo returns the platform_id and crossing_flag filters as strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Weldaren.FrontApi;
using Weldaren.FrontApi.Json;

namespace Weldaren.FrontApi.content.download
{
    [Serializable]
    public class Urllist
    {
        public class Response
        {
            public string api;
            public string result;
            public int code;
            public string detail;
            public string detail_message;
            public string datetime;
            public int cost;
            public RequestEcho echo;

            public int total;
            /// <summary>
            /// Unlike the list replies, there is no separate count field; only total sits beside
            /// the list.
            /// </summary>
            public List<download_list> url_list;

            // 成功レスポンスクラス
            public class download_list
            {
                public string content_id;
                public int platform_id;
                public int alive;
                public string dl_url;
                public int crossing_flag;
            };

            public class RequestEcho
            {
                public string result_type;
                public string key;
                public string platform_id;
                public string crossing_flag;
            }
        }
    }
}
