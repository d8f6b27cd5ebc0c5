// Stand-in for Unity's Caching: the asset-bundle cache, kept in memory (url and version -> downloaded data).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Caching
	{
		static readonly Dictionary<string, byte[]> s_Files = new Dictionary<string, byte[]>();

		/// <summary>
		/// Fixed true here; in Unity it can be false until the disk cache is ready.
		/// </summary>
		public static bool ready { get { return true; } }

		static string Key(string url, int version)
		{
			return version + " " + url;
		}

		public static bool IsVersionCached(string url, int version)
		{
			return Get(url, version) != null;
		}

		public static bool MarkAsUsed(string url, int version)
		{
			return IsVersionCached(url, version);
		}

		public static bool CleanCache()
		{
			lock (s_Files)
			{
				s_Files.Clear();
			}
			return true;
		}

		internal static byte[] Get(string url, int version)
		{
			lock (s_Files)
			{
				return s_Files.TryGetValue(Key(url, version), out byte[] b) ? b : null;
			}
		}

		internal static void Store(string url, int version, byte[] data)
		{
			lock (s_Files)
			{
				s_Files[Key(url, version)] = data;
			}
		}
	}
}
