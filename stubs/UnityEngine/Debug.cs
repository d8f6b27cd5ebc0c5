// Stand-in for Unity's Debug: the log goes to standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true here, unlike Unity in release builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message, Object context = null)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message, Object context = null)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message, Object context = null)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception, Object context = null)
		{
			Console.Error.WriteLine("Exception: " + exception);
		}
	}
}
