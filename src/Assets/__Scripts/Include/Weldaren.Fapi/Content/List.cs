/*
 * Describes the reply to a content list request: the shared status fields, total and count, and
 * contents entries. Each entry holds a content's ids, names, tag, comment, appdata string and
 * alive value. The echo returns only the paging offset and count, as strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Weldaren.FrontApi;
using Weldaren.FrontApi.Json;

namespace Weldaren.FrontApi.content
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
            public List<content_list> contents;

            public class content_list
            {
                public string content_id;
                public string content_name;
                public string content_fullname;
                public int tag_id;
                public string tag_name;
                public string tag_fullname;
                public string comment;
                /// <summary>
                /// appdata arrives as a single string, and any structure inside it is left to the
                /// caller to parse.
                /// </summary>
                public string appdata;
                public int alive;
            }

            // 成功レスポンスクラス
            public class RequestEcho
            {
                public string result_type;
                public string key;
                public string offset;
                public string count;
            }
        }
    }
}
