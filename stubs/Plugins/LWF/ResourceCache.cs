// Stand-in for LWF.UnityRenderer.ResourceCache: the shared cache of loaded LWF data, by path.
using System.Collections.Generic;

namespace LWF.UnityRenderer
{
	public class ResourceCache
	{
		static ResourceCache instance;
		readonly Dictionary<string, Data> cache = new Dictionary<string, Data>();

		public static ResourceCache SharedInstance()
		{
			return instance ?? (instance = new ResourceCache());
		}

		/// <summary>
		/// Any path yields Data here; LWF loads it from an asset.
		/// </summary>
		public Data LoadLWFData(string path, int totalFrames = 1)
		{
			if (!cache.TryGetValue(path, out Data data))
			{
				cache[path] = data = new Data(path, totalFrames);
			}
			return data;
		}

		public void UnloadAll()
		{
			cache.Clear();
		}
	}
}
