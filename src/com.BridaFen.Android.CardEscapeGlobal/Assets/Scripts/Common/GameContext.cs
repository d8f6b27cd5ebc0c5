/*
 * Exposes a static flag that is fixed at true.
 */
using UnityEngine;

namespace Sollavo.Game.Common
{
    // ゲームコンテキスト情報
    public class GameContext
    {
        #region Static properties
        public static bool IsActiveBP { get { return true; } }
        #endregion
    }
}
