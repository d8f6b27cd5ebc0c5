/*
 * Holds the shape of an achievement API reply for JSON mapping: Response carries the common status
 * fields (result, code, detail, cost, datetime), an echo of the request parameters, and the
 * achievement payload as one string.
 */
using System;
using UnityEngine;
using Weldaren.FrontApi;
using Weldaren.FrontApi.Json;

namespace Weldaren.FrontApi.content
{
    [Serializable]
    public class Achievement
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
            public string achievement;

            // 成功レスポンスクラス
            public class RequestEcho
            {
                public string result_type;
                public string key;
                public string content_id;
            }
        }
    }
}
