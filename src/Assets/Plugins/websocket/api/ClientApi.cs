namespace Sollavo.Lib.WebSocket.Api
{
    // クライアントからサーバへ呼ぶ API 名 (JsonBase.api に名前で入る)
    public enum ClientApi
    {
        Entry,
        Ready,
        Send,
    }
}
