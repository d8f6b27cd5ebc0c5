/*
 * Gives MonoBehaviours a DebugLog that tags messages, e.g. "[Foo:Bar] hi" for class Foo on object
 * Bar.
 */
using UnityEngine;

namespace Sollavo.Lib.Base
{
    // ログ出力を持つ MonoBehaviour の基底 (出力にクラス名とオブジェクト名を付ける)
    public class LoggingMonoBehaviour : MonoBehaviour
    {
        protected void DebugLog(string message)
        {
            DebugTool.Log(string.Format("[{0}:{1}] {2}", GetType().Name, name, message), this);
        }
    }
}
