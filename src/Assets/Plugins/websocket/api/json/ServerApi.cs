using Sollavo.Lib.WebSocket.Api.Json.Server;

namespace Sollavo.Lib.WebSocket.Api.Json.Server
{
    /// <summary>
    /// サーバからクライアントに送られるデータの基底クラスです.
    /// </summary>
    public class ServerBase : JsonBase
    {
        /// <summary>
        /// データの送り手ユーザの識別子です.
        /// </summary>
        public int user_id;

        /// <summary>
        /// 結果データです.
        /// </summary>
        public int status;

        /// <summary>
        /// 追加のメッセージ文字列です.
        /// </summary>
        public string msg;
    }

    /// <summary>
    /// サーバからクライアントに送られる、プッシュデータの基底クラスです.
    /// </summary>
    public class ServerPushBase : ServerBase
    {
        /// <summary>
        /// データの送り先識別子です.
        /// </summary>
        public int send_user_id;
    }

    /// <summary>
    /// サーバからクライアントに送られるレスポンスエントリーです.
    /// </summary>
    public class ResEntry : ServerBase { }

    /// <summary>
    /// サーバからクライアントに送られるレスポンスReadyです.
    /// </summary>
    public class ResReady : ServerBase { }

    /// <summary>
    /// サーバからクライアントに送られるレスポンスSendです.
    /// </summary>
    public class ResSend : ServerBase { }

    /// <summary>
    /// サーバからクライアントに送られるプッシュEntryです.
    /// </summary>
    public class Entry : ServerPushBase { }

    /// <summary>
    /// サーバからクライアントに送られるプッシュExitです.
    /// </summary>
    public class Exit : ServerPushBase { }

    /// <summary>
    /// サーバからクライアントに送られるプッシュSendです.
    /// </summary>
    public class Send : ServerPushBase { }
}
