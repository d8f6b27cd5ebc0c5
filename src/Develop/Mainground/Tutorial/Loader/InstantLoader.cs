/*
 * Loads the TutorialMain prefab for a tutorial name, e.g. "X" gives
 * "/Resources/Tutorial/X/TutorialMain", instantiates it once loading ends, releases the holder and
 * hands the instance to the caller's callback. A call made while a load is running is ignored, and
 * a null callback is replaced by one that does nothing.
 */
namespace SollaVan.Loader
{
	using SollaVan.Playing;
	using UnityEngine;

	public class InstantLoader
	{
		private const string FORMAT_PREFAB_PATH = "/Resources/Tutorial/{0}/TutorialMain";
		protected bool _IsLoading;
		private LoadEndCallBack _LoadEndCallback;
		private AssetHolder _AssetHolder;
		private string _LoadPath;

		public InstantLoader()
		{
			_IsLoading = false;
		}

		public delegate void LoadEndCallBack(GameObject instantMain);

		public void Load(string tutorialName, LoadEndCallBack callback)
		{
			if (_IsLoading)
				return;

			if (callback == null)
			{
				_LoadEndCallback = (instantMain) =>
				{
					//PASS
				};
			}
			else
			{
				_LoadEndCallback = callback;
			}

			_LoadPath = string.Format(FORMAT_PREFAB_PATH, tutorialName);
			_IsLoading = true;
			AssetResource.Initialize();
			_AssetHolder = new AssetHolder(AssetResource.assetLoader);
			_AssetHolder.AddLoadAsset(_LoadPath);
			_AssetHolder.StartLoadAsset(() =>
			{
				AfterLoadProccess();
			});
		}

		private void AfterLoadProccess()
		{
			var instantMain = _AssetHolder.Instantiate<GameObject>(_LoadPath);

			_AssetHolder.Clear();
			_AssetHolder = null;
			_IsLoading = false;

			_LoadEndCallback(instantMain);
		}
	}
}
