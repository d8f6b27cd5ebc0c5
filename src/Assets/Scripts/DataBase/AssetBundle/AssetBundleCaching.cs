/*
 * Checks and fills Unity's asset bundle cache from a remote version table. Ready loads the table,
 * then a frame coroutine tests each bundle that is not on the pass list against the cache and
 * reports through readyAction whether a download is needed. StartDownload then fetches the missing
 * bundles one at a time, with retries and a stall timeout, reporting progress through onProgress
 * and the result through downloadAction. nowState is shared by all of these steps, and each
 * coroutine stops quietly once the state changes, for example after Clear. A stored flag records
 * whether the last full download finished.
 */
using UnityEngine;
using System;
using System.Collections;

public class AssetBundleCaching
{
	/// <summary>
	/// None means idle or failed. Ready means the table is loading or being checked. Wait means the
	/// check finished and StartDownload may run. Download means LoadEnumerator is running.
	/// </summary>
	public enum State
	{
		None		= 0,
		Ready,
		Wait,
		Download,
	};
	const int ProgressTimeOutMilliseconds = 40000;
	const int ProgressLogIntervalMilliseconds = 1000;
	const int DownloadTryCount = 5;
	const int DownloadRetryIntervalMilliseconds = 3000;
	const string AssetBundleVersionTableName = "AssetBundleVersionTable.txt";
	/// <summary>
	/// PlayerPrefs key set to 0 when a download starts and to 1 when it finishes. A run cut off
	/// part way leaves 0, so the next check reports that a download is needed even if every bundle
	/// tests as cached.
	/// </summary>
	const string DownLoadCompleteKey = "AssetBundleCaching_DownloadComplete";
	/// <summary>
	/// A bundle named as one of these plus ".unity3d" is neither checked nor downloaded.
	/// </summary>
	static readonly string[] passList = new string[]{
		"Tutorial",
		"Help",
		"Card",
		"Quest+SF4",
		"Quest+SF4Thumbnail",
		"MasterDB",
		"Message",
	};
	static bool IsPassListed(string name)
	{
		for (var j = 0; j < passList.Length; j++)
		{
			if (passList[j] + ".unity3d" == name)
			{
				return true;
			}
		}
		return false;
	}
	System.Action<bool>	downloadAction;
	FrameCoroutine	frameCoroutine;
	string	assetBundleDirURL;
	string	errorMessage;
	/// <summary>
	/// Holds the result of DownloadAssetBundle, because an iterator cannot return a value. It is
	/// empty after a success and holds the error text otherwise.
	/// </summary>
	string	downloadAssetBundleError;
	public event System.Action<float> onProgress;
	public AssetBundleCaching()
	{
		versionTable = new AssetBundleVersionTable();
		frameCoroutine = new FrameCoroutine();
		downloadAssetBundleError = string.Empty;
		Clear();
	}
	public void Clear()
	{
		versionTable.Clear();
		downloadAction = null;
		readyAction = null;
		onProgress = null;
		assetBundleDirURL = string.Empty;
		errorMessage = string.Empty;
		nowState = State.None;
		needDownload = false;
	}

	public AssetBundleVersionTable	versionTable{get; private set;}
	public string error
	{
		get
		{
			if(string.IsNullOrEmpty(errorMessage))
			{
				return null;
			}
			return errorMessage;
		}
	}
	public State	nowState{get; private set;}
	public bool		needDownload{get; private set;}

	/// <summary>
	/// The timestamp query makes the request URL change over time, so an HTTP cache does not serve
	/// an older table.
	/// </summary>
	public void Ready(string asset_bundle_dir_url, System.Action<bool, bool> readyaction = null)
	{
		DebugTool.Assert(nowState == State.None || nowState == State.Wait, "nowState:" + nowState);
		errorMessage = string.Empty;
		nowState = State.Ready;
		needDownload = false;
		readyAction = readyaction;
		assetBundleDirURL = Util.AddSlashTail(asset_bundle_dir_url);
		versionTable.LoadTable(assetBundleDirURL + AssetBundleVersionTableName + "?" + DateTime.Now.ToString("yyyyMMddhhmmss"), OnEndLoadVersionTable);
	}
	void OnEndLoadVersionTable(bool flg)
	{
		// A failed table load returns the state to None, copies the table's error and reports
		// (false, false). The callback is then nulled so it fires at most once.
		if(!flg)
		{
			nowState = State.None;
			errorMessage = versionTable.error;
			if(readyAction != null)
			{
				readyAction(false, false);
				readyAction = null;
			}
			return;
		}

		frameCoroutine.Start(NeedDownLoadCheck());
	}

	IEnumerator NeedDownLoadCheck()
	{
		while(!Caching.ready)
		{
			yield return 0;
		}

		bool need_download = false;
		// The loop stops at the first bundle that is not cached at its listed version, since one
		// miss is enough. It yields at i = 0, 10, 20 and so on, so a long table is spread across
		// frames.
		for(int i = 0; i < versionTable.tableSize && nowState == State.Ready; i++)
		{
			if(IsPassListed(versionTable.GetFilenameAt(i)))
			{
				continue;
			}
			string url = assetBundleDirURL + versionTable.resourceVersion + "/" + versionTable.GetFilenameAt(i);
			int version = versionTable.GetVersion(versionTable.GetFilenameAt(i));
			if( ! Caching.IsVersionCached(url, version))
			{
				need_download = true;
				break;
			}
			Caching.MarkAsUsed(url, version);
			if((i % 10) == 0){ yield return 0; }
		}

		if(nowState != State.Ready)
		{
			DebugTool.Log("Canceled");
			yield break;
		}

		int key = PlayerPrefsManager.GetInt(DownLoadCompleteKey, 0);
		DebugTool.Log("key:" + key);
		if(key == 0)
		{
			need_download = true;
		}
		nowState = State.Wait;
		needDownload = need_download;
		errorMessage = string.Empty;
		DebugTool.Log("need_download:" + need_download);
		if(readyAction != null)
		{
			readyAction(true, need_download);
			readyAction = null;
		}
	}
	System.Action<bool, bool> readyAction;
	public void StartDownload(System.Action<bool> onend = null)
	{
		DebugTool.Assert(nowState == State.Wait, "nowState:" + nowState);
		errorMessage = string.Empty;
		nowState = State.Download;
		this.frameCoroutine.Clear();
		downloadAction = onend;
		frameCoroutine.Start(LoadEnumerator());
	}
	IEnumerator LoadEnumerator()
	{
		DebugTool.Assert(nowState == State.Download, "nowState:" + nowState);
		
		while(!Caching.ready)
		{
			yield return 0;
		}

		{
			// The flag is cleared before anything is fetched, so an interruption at any later
			// point leaves it at 0.
			PlayerPrefsManager.SetInt(DownLoadCompleteKey, 0);
			PlayerPrefsManager.Save();
		}
		long progress_size = 0;
		for(int i = 0; i < versionTable.tableSize && nowState == State.Download; i++)
		{
			string name = versionTable.GetFilenameAt(i);
			bool flg = false;
			for (var j = 0; j < passList.Length; j++)
			{
				if (passList[j] + ".unity3d" == name)
				{
					flg = true;
					break;
				}
			}
			if(flg)
			{
				continue;
			}
			
			string url = assetBundleDirURL + versionTable.resourceVersion + "/" + versionTable.GetFilenameAt(i);
			int version = versionTable.GetVersion(versionTable.GetFilenameAt(i));
			long filesize = versionTable.GetFileSizeAt(i);
			if(nowState != State.Download)
			{
				DebugTool.Log("Canceled");
				yield break;
			}
			downloadAssetBundleError = string.Empty;
			// Attempt 0 runs at once. Attempts 1 to 4 pass a wait to DownloadAssetBundle. The loop
			// ends at the first attempt that leaves the error empty.
			for(int error_count = 0; error_count < DownloadTryCount; ++error_count)
			{
				int wait_milliseconds = 0;
				if(error_count > 0)
				{
					DebugTool.Log(string.Format("retry count:{0} url:{1}", error_count, url));
					wait_milliseconds = DownloadRetryIntervalMilliseconds;
				}
				var download = DownloadAssetBundle(url, version, filesize, progress_size, wait_milliseconds);
				while(download.MoveNext())
				{
					yield return 0;
				}
				if(string.IsNullOrEmpty(downloadAssetBundleError))
				{
					break;
				}
			}

			if(nowState != State.Download)
			{
				DebugTool.Log("Canceled");
				yield break;
			}
			if(!string.IsNullOrEmpty(downloadAssetBundleError))
			{
				DebugTool.LogWarning(string.Format("downloadAssetBundleError:{0}", downloadAssetBundleError));
				InvokeDownloadError(downloadAssetBundleError);
				yield break;
			}
			// Only fully downloaded bundles are counted here, so progress for the next bundle
			// starts from this total.
			progress_size += filesize;
		}
		if(nowState != State.Download)
		{
			DebugTool.Log("Canceled");
			yield break;
		}
		if(onProgress != null)
		{
			// This sends exactly 1, because no progress report includes the bytes of the last
			// bundle.
			onProgress(1.0f);
		}
		nowState = State.Wait;
		needDownload = false;
		errorMessage = string.Empty;
		{
			PlayerPrefsManager.SetInt(DownLoadCompleteKey, 1);
			PlayerPrefsManager.Save();
		}
		DebugTool.Log("Cache Success");
		if(this.downloadAction != null)
		{
			downloadAction(true);
			downloadAction = null;
		}
	}

	IEnumerator DownloadAssetBundle(string url, int version, long filesize, long progress_size, int wait_milliseconds)
	{
		DebugTool.Log(string.Format("LoadStart version:{0:x8} url:{1}", version, url));
		downloadAssetBundleError = string.Empty;
		// Resets the reported progress to the start of this bundle, so a retry moves the bar back
		// from where the failed attempt stopped.
		InvokeProgress(progress_size);
		if(wait_milliseconds > 0)
		{
			GC.Collect();
			DateTime t_time = DateTime.Now;
			while(((DateTime.Now - t_time).TotalMilliseconds < wait_milliseconds) && nowState == State.Download)
			{
				yield return 0;
			}
			if(nowState != State.Download)
			{
				downloadAssetBundleError = "Canceled";
				yield break;
			}
		}
		using(WWW www = WWW.LoadFromCacheOrDownload(url, version))
		{
			bool progress_error = false;
			float progress = 0;
			DateTime progress_time = DateTime.Now;
			DateTime log_time = DateTime.Now;
			while(www.error == null && !www.isDone && nowState == State.Download && !progress_error)
			{
				if(progress < www.progress)
				{
					progress_time = DateTime.Now;
					progress = www.progress;
					InvokeProgress(progress_size + (long)(filesize * www.progress));
				}
				if((DateTime.Now - progress_time).TotalMilliseconds >= ProgressTimeOutMilliseconds)
				{
					DebugTool.LogWarning(string.Format("Progress Error {0}", (DateTime.Now - progress_time).TotalMilliseconds));
					progress_error = true;
					break;
				}
				if((DateTime.Now - log_time).TotalMilliseconds >= ProgressLogIntervalMilliseconds)
				{
					log_time = DateTime.Now;
					DebugTool.Log(string.Format("progress:{0} waittime:{1:0.00}", www.progress, (DateTime.Now - progress_time).TotalSeconds));
				}
				yield return 0;
			}
			// The outcome is checked in this order: cancel, then a WWW error, then the timeout,
			// then a finished request without a bundle.
			if(nowState != State.Download)
			{
				downloadAssetBundleError = "Canceled";
				yield break;
			}
			if(www.error != null)
			{
				downloadAssetBundleError = string.Format("アセットバンドルロードエラー\nurl:{0}\nerror:{1}", url, www.error);
				yield break;
			}
			if(progress_error)
			{
				downloadAssetBundleError = string.Format("アセットバンドルロードエラー\nurl:{0}\nerror:Timeout", url);
				yield break;
			}
			if(!www.isDone || www.assetBundle == null)
			{
				downloadAssetBundleError = string.Format("アセットバンドルロードエラー\nアセットバンドルの対応プラットフォームが違っている可能性があります。\nurl:{0}", url);
				yield break;
			}
			// The bundle only has to sit in the cache, so it is unloaded at once together with its
			// loaded objects.
			www.assetBundle.Unload(true);
			DebugTool.Log(string.Format("LoadEnd version:{0:x8}", version));
		}
	}
	/// <summary>
	/// Returns the state to None, so a new Ready must run before StartDownload. The end callback
	/// receives false once.
	/// </summary>
	void InvokeDownloadError(string errormsg)
	{
		errorMessage = errormsg;
		nowState = State.None;
		needDownload = false;
		DebugTool.LogWarning("errorMessage:" + errorMessage);
		if(this.downloadAction != null)
		{
			this.downloadAction(false);
			downloadAction = null;
		}
	}
	/// <summary>
	/// Reports done bytes divided by the table's total. For example, 500 of 2000 reports 0.25. A
	/// total of zero or less sends nothing, which also avoids dividing by zero.
	/// </summary>
	void InvokeProgress(long progress_size)
	{
		long fileSizeTotal = versionTable.GetTotalFileSize();
		if(fileSizeTotal <= 0)
		{
			return;
		}
		if(onProgress != null)
		{
			float total = (float)progress_size / (float)fileSizeTotal;
			onProgress(total);
		}
	}
}
