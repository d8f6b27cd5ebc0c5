using Sollavo.Lib.WebSocket.Api.Json;

namespace Sollavo.Lib.WebSocket.Api.Json
{
    /// <summary>
    /// JSON の API 定義の基底クラスです.
    /// </summary>
    public class JsonBase
    {
        /// <summary>
        /// 呼ぶ API 名です.
        /// </summary>
        public string api;
    }
}
