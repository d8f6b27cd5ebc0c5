/*
 * A connection handler exchanges string messages with its peer through Write and Read, and it also
 * offers checks for usability, connection state and pending reads, plus Disconnect and Destroy for
 * teardown.
 */
namespace SfsConnection
{
    public interface IConnectionHandler
    {
        // 基本操作
        bool Useable();
        bool IsConnected();

        /// <summary>
        /// 接続相手へメッセージを送信する。
        /// </summary>
        void Write(string message);

        /// <summary>
        /// 接続相手からのメッセージを受信する。
        /// </summary>
        string Read();

        bool IsReadExist();

        void Destroy();
        void Disconnect();
    }
}
