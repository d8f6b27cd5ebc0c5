using Sollavo.Lib.Web.ResponseSub.Quest;

namespace Sollavo.Lib.Web.Api.Quest
{
    /// <summary>
    /// エリアのプレイ情報
    /// </summary>
    public class AreaPlayStatus
    {
        /// <summary>
        /// エリア番号
        /// </summary>
        public int Number;

        /// <summary>
        /// エリアステータス
        /// </summary>
        public int Status;
    }
}
