using Sollavo.Lib.Web.ResponseSub.Quest;
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Quest
{
    /// <summary>
    /// クエストのプレイ状況
    /// </summary>
    public class QuestPlayStatus
    {
        /// <summary>
        /// クエストID
        /// </summary>
        public int QuestId;
        
        /// <summary>
        /// エリアのプレイ情報
        /// </summary>
        public List<AreaPlayStatus> AreaStatus;
    }
}
