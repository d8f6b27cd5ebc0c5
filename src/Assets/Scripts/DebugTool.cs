// ログ出力。優先度(SfsDebugTool.DebugToolPriority)が OutputPriority 以上のものだけを UnityEngine.Debug へ出す。
using UnityEngine;
using SfsDebugTool;

public static class DebugTool
{
	/// <summary>
	/// Log is written only when this is at LOW or below, and LogWarning only at MID or below.
	/// LogError and failed Asserts ignore it.
	/// </summary>
	public static DebugToolPriority OutputPriority = DebugToolPriority.LOW;

	// 引数なしは呼び出し元のメソッド名を出す
	public static void Log(object message = null, Object context = null)
	{
		if (OutputPriority > DebugToolPriority.LOW)
		{
			return;
		}
		// Describe(1) skips Log itself, so a bare Log() prints the method that called Log.
		Debug.Log(message ?? NDebug.CallerInfo.Describe(1), context);
	}

	public static void LogWarning(object message, Object context = null)
	{
		if (OutputPriority > DebugToolPriority.MID)
		{
			return;
		}
		Debug.LogWarning(message, context);
	}

	public static void LogError(object message, Object context = null)
	{
		Debug.LogError(message, context);
	}

	public static void Assert(bool condition, string message = null)
	{
		if (!condition)
		{
			// The caller of Assert is named, not Assert itself.
			Debug.LogError(string.Format("Assert failed: {0} ({1})", message, NDebug.CallerInfo.Describe(1)));
		}
	}
}
