// Stand-in for Unity's Resources: text assets load for real from the folders named "Resources" under the World's
// resource roots, matched by path without extension (file names without case, as Unity); a prefab, texture, material or
// clip, missing with the art, is a blank placeholder (a prefab with the content the prefab table gives it).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] TextExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml", ".html", ".htm", ".yaml", ".fnt" };

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? Find(path) : null;
			if (file == null)
			{
				return systemTypeInstance == typeof(TextAsset) ? null : Placeholder.Asset(systemTypeInstance, path);
			}
			return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
		}

		static string Find(string path)
		{
			string wanted = path.Replace('\\', '/').Trim('/');
			foreach (string root in World.ResourceRoots)
			{
				if (!Directory.Exists(root))
				{
					continue;
				}
				foreach (string dir in Directory.EnumerateDirectories(root, "Resources", SearchOption.AllDirectories))
				{
					string parent = Path.Combine(dir, Path.GetDirectoryName(wanted) ?? "");
					if (!Directory.Exists(parent))
					{
						continue;
					}
					foreach (string file in Directory.EnumerateFiles(parent))
					{
						if (Array.IndexOf(TextExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0
							&& string.Equals(Path.GetFileNameWithoutExtension(file), Path.GetFileName(wanted), StringComparison.OrdinalIgnoreCase))
						{
							return file;
						}
					}
				}
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { done = true };
		}
	}
}
