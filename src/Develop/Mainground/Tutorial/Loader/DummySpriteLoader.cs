/*
 * Loads one asset path through an AssetHolder and remembers it; GetDummySpriteList then fetches
 * each texture by that path plus a file name, e.g. "Dir/" and "a.png" give "Dir/a.png". Until
 * Loading finishes the list comes back empty, and Clear releases the holder's assets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SollaVan.Loader
{
	public class DummySpriteLoader
	{
		private bool _Loaded;
		private string _LoadedDirPath;
		private AssetHolder _AssetHolder;

		public DummySpriteLoader()
		{
		}

		public IEnumerator Loading(string loadDirPath, List<string> fileList)
		{
			AssetResource.Initialize();
			_AssetHolder = new AssetHolder(AssetResource.assetLoader);

			var loading = true;
			_AssetHolder.AddLoadAsset(loadDirPath);
			_AssetHolder.StartLoadAsset(() =>
			{
				loading = false;
			});

			while (loading)
				yield return 0;

			_Loaded = true;
			_LoadedDirPath = loadDirPath;
		}

		public List<Texture2D> GetDummySpriteList(List<string> fileNames)
		{
			List<Texture2D> spriteList = new List<Texture2D>();
			if (_Loaded)
			{
				foreach (string fileName in fileNames)
				{
					Texture2D sprite = _AssetHolder.GetTexture2D(_LoadedDirPath + fileName);
					spriteList.Add(sprite);
				}
			}
			return spriteList;
		}

		/// <summary>
		/// Does nothing before the first Loading call.
		/// </summary>
		public void Clear()
		{
			if (_AssetHolder == null)
			{
				return;
			}
			_AssetHolder.Clear();
		}
	}
}
