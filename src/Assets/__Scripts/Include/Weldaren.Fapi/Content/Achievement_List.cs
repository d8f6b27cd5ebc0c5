/*
 * Describes the reply to an achievement list request for one content. It has the same status
 * fields as the other replies, plus total, count and a list of achievements. The entries lack the
 * content names and reward data that the cross-content variant adds. The classes only hold data
 * for JSON mapping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Weldaren.FrontApi;
using Weldaren.FrontApi.Json;

namespace Weldaren.FrontApi.content.achievement
{
    [Serializable]
    public class List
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
            public int count;
            public List<achievement_list> achievement;

            public class achievement_list
            {
                public int achievement_id;
                public string achievement_detail;
                public string achievement_text;
                public int category;
                public int alive;
                public int difficulty;
                public string icon_url;
                public int indefinite_flag;
                /// <summary>
                /// start_at and end_at are kept as raw strings and must be parsed before they can
                /// be compared as times.
                /// </summary>
                public string start_at;
                public string end_at;
                public int bit;
            }

            // 成功レスポンスクラス
            public class RequestEcho
            {
                /// <summary>
                /// Echoes the content_id filter plus category, alive, orderby, offset and count,
                /// all as strings.
                /// </summary>
                public string result_type;
                public string key;
                public string content_id;

                public string category;
                public string alive;
                public string orderby;
                public string offset;
                public string count;
            }
        }
    }
}
