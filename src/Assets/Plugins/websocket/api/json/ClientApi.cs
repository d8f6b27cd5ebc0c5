using Sollavo.Lib.WebSocket.Api.Json.Client;

namespace Sollavo.Lib.WebSocket.Api.Json.Client
{
    /// <summary>
    /// クライアントからサーバへ送るデータの基底クラスです.
    /// </summary>
    public class ClientBase : JsonBase
    {
        /// <summary>
        /// データの識別子です.
        /// </summary>
        public string login_id;

        /// <summary>
        /// データの所有ユーザの識別子です.
        /// </summary>
        public int owner_user_id;
    }

    /// <summary>
    /// クライアントからサーバへ送る、エントリーのリクエストデータです.
    /// </summary>
    public class Entry : ClientBase
    {
        /// <summary>
        /// エントリーを必要とする理由です.
        /// </summary>
        public string modify;

        /// <summary>
        /// 初期化処理をします.
        /// </summary>
        public Entry()
            : base()
        {
            // The api value is the text of ClientApi.Entry.ToString(), so renaming that member
            // changes what is sent.
            this.api = ClientApi.Entry.ToString();
        }

        /// <summary>
        /// 初期化処理をします.
        /// </summary>
        public Entry(string login_id, int owner_user_id, string modify)
            : this()
        {
            // Chained through this(), so api is already set when these fields are filled.
            this.login_id = login_id;
            this.owner_user_id = owner_user_id;
            this.modify = modify;
        }
    }

    /// <summary>
    /// クライアントからサーバへ送る、準備のリクエストデータです.
    /// </summary>
    public class Ready : ClientBase
    {
        /// <summary>
        /// 初期化処理をします.
        /// </summary>
        public Ready()
            : base()
        {
            // The api value is the text of ClientApi.Ready.ToString(); Ready carries no extra
            // fields.
            this.api = ClientApi.Ready.ToString();
        }
    }

    /// <summary>
    /// クライアントからサーバへ送る、送信のリクエストデータです.
    /// </summary>
    public class Send : ClientBase
    {
        /// <summary>
        /// 送信する文字列です.
        /// </summary>
        public string msg;

        /// <summary>
        /// 初期化処理をします.
        /// </summary>
        public Send()
            : base()
        {
            // The api value is the text of ClientApi.Send.ToString(), so renaming that member
            // changes what is sent.
            this.api = ClientApi.Send.ToString();
        }

        /// <summary>
        /// 初期化処理をします.
        /// </summary>
        public Send(string login_id, int owner_user_id, string msg)
            : this()
        {
            // Chained through this(), so api is already set when these fields are filled.
            this.login_id = login_id;
            this.owner_user_id = owner_user_id;
            this.msg = msg;
        }
    }
}
