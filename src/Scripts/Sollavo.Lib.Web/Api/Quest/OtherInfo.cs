using Sollavo.Lib.Web.Api.Versus;
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Quest
{
    /// <summary>
    /// その他の情報
    /// </summary>
    public class OtherInfo
    {
        /// <summary>
        /// ボイスのキー
        /// </summary>
        public string key;
        /// <summary>
        /// 会話
        /// </summary>
        public List<CharacterWord> words;
    }
}
