/*
 * Gathers asset directories to load, asks AssetLoader to load each one, and keeps the resulting
 * containers so assets can be fetched by full path. Callers queue paths with AddLoadAsset, and
 * StartLoadAsset then submits them and records each queue serial. OnLoadEndAssetContainer removes
 * a serial as its container arrives and fires the completion callback once none remain. Each
 * stored container is held with one reference, which Clear gives back. Lookups split a path into
 * directory and file name and forward to the container for that directory.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アセットを保持するクラス
/// </summary>
public class AssetHolder {
	private AssetLoader assetLoader;
	/// <summary>
	/// Serials of requests still pending in the loader; when the list is empty, the load is
	/// finished.
	/// </summary>
	private List<int> addQueueSerial;
	/// <summary>
	/// Keyed by directory path, the same form AddLoadAsset stores, and the key that the lookup
	/// methods split off a path.
	/// </summary>
	private Dictionary<string, AssetContainer> assetContainerSet;
	private System.Action loadEnd;
	private WaitTimerFrame waitTimer;
	private List<string> loadAssetList;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="loader">アセットローダ</param>
	public AssetHolder( AssetLoader loader ) {
		DebugTool.Assert( loader != null, "loader is null" );
		assetLoader = loader;
		assetContainerSet = new Dictionary<string, AssetContainer>();
		addQueueSerial = new List<int>();
		loadAssetList = new List<string>();
		waitTimer = new WaitTimerFrame();
		nowLoading = false;
	}

	/// <summary>
	/// クリア処理
	/// 持っているアセットをすべて破棄する
	/// </summary>
	public void Clear() {
		// Pending requests are withdrawn before anything is released, and each held container then
		// gets back the one reference this holder added.
		addQueueSerial.ForEach(	(int serial) => {
			assetLoader.RemoveLoadQueue( serial );
		} );
		addQueueSerial.Clear();
		// 各アセットをすべて破棄する
		foreach( KeyValuePair<string,AssetContainer> pair in assetContainerSet ) {
			pair.Value.Release();
		}
		assetContainerSet.Clear();

		loadAssetList.Clear();
		loadEnd = null;
		nowLoading = false;
		waitTimer.Clear();
	}

	/// <summary>
	/// ロードするリストに追加する。
	/// </summary>
	/// <param name="path">解決する絶対パス</param>
	public void AddLoadAsset( string path ) {
		DebugTool.Assert( !nowLoading, "すでにロード中です" );
		DebugTool.Assert( AssetUtil.IsAbsolutePath( path ), string.Format( "絶対パスでないパスが指定されています。path:{0}", path ) );

		// Files are reduced to their directory because containers are loaded per directory, so two
		// files in one folder add the same directory twice.
		if( !AssetUtil.IsDirectory( path ) ) {
			path = AssetUtil.GetDirectoryName( path );
		}
		loadAssetList.Add( path );
	}

	/// <summary>
	/// ファイルを読み出しにいく
	/// </summary>
	public void StartLoadAsset( System.Action action ) {
		DebugTool.Assert( !nowLoading, "すでにロード中です" );
		nowLoading = true;
		loadEnd = action;

		if( loadAssetList.Count == 0 ) {
			DebugTool.Log( "ロードするファイルが無い。" );
			// With nothing to load, completion is handed to the wait timer rather than invoked
			// here, and CancelLoadAsset can still stop it by clearing the timer.
			waitTimer.Start( 1, (int n) => {
				nowLoading = false;
				InvokeLoadEnd();
			} );
		} else {
			foreach( string p in loadAssetList ) {
				int serial = assetLoader.AddLoadQueue( p, OnLoadEndAssetContainer );
				addQueueSerial.Add( serial );
			}
			// The list is emptied once submitted, so the next AddLoadAsset batch starts fresh.
			loadAssetList.Clear();
		}
	}

	/// <summary>
	/// ロード中のキャンセル
	/// </summary>
	public void CancelLoadAsset() {
		if( !nowLoading ) {
			return;
		}

		// アセットローダから削除する
		addQueueSerial.ForEach(	(int serial) => {
			assetLoader.RemoveLoadQueue( serial );
		} );
		addQueueSerial.Clear();

		// Containers that already arrived stay in the holder; only pending requests are dropped.
		nowLoading = false;
		loadEnd = null;
		waitTimer.Clear();
	}

	/// <summary>
	/// ロード中かを返す
	/// </summary>
	public bool nowLoading {
		get;
		private set;
	}

	/// <summary>
	/// アセットコンテナをロードした時の処理
	/// </summary>
	/// <param name="path">ロードしたパス</param>
	/// <param name="container">入っていたアセットコンテナ</param>
	private void OnLoadEndAssetContainer( int serial, string path, AssetContainer container ) {
		addQueueSerial.Remove( serial );
		// A directory already held keeps its existing container, so a duplicate request adds no
		// second reference.
		if( !assetContainerSet.ContainsKey( path ) ) {
			container.AddRef();
			assetContainerSet[path] = container;
		}

		// Completion fires only when every submitted serial has reported; with three directories
		// queued, the third arrival clears nowLoading and calls loadEnd.
		if( addQueueSerial.Count == 0 ) {
			nowLoading = false;
			InvokeLoadEnd();
		}
	}

	private void InvokeLoadEnd() {
		if( loadEnd != null ) {
			// loadEnd is cleared before the call, so a callback that starts another load can set a
			// new loadEnd without it being wiped afterwards.
			System.Action end = loadEnd;
			loadEnd = null;
			end();
		}
	}

	/// <summary>
	/// 指定したパスに入っているアセットバンドルからテクスチャをロードする
	/// </summary>
	/// <param name="path">アセットパス</param>
	public Texture2D GetTexture2D( string path ) {
		Texture2D tex = LoadObject( path, typeof( Texture2D ) ) as Texture2D;
		DebugTool.Assert( tex != null, string.Format( "テクスチャをロードできません。path:{0}", path ) );
		return tex;
	}

	/// <summary>
	/// 指定したパスに入っているアセットバンドルからテクスチャをロードする
	/// 無ければnullを返し、ログも出しません
	/// </summary>
	/// <param name="path">アセットパス</param>
	public Texture2D TryGetTexture2D( string path ) {
		Texture2D tex = TryLoadObject( path, typeof( Texture2D ) ) as Texture2D;
		return tex;
	}

	/// <summary>
	/// 指定したパスに入っているアセットバンドルからマテリアルをロードする
	/// </summary>
	/// <param name="path">アセットパス</param>
	public Material GetMaterial( string path ) {
		Material mat = LoadObject( path, typeof( Material ) ) as Material;
		DebugTool.Assert( mat != null, string.Format( "マテリアルをロードできません。path:{0}", path ) );
		return mat;
	}

	/// <summary>
	/// テキストをロードする
	/// </summary>
	/// <param name="path">アセットパス</param>
	public string GetString( string path ) {
		string str = PathToContainer( path ).GetString( AssetUtil.GetFileName( path ) );
		DebugTool.Assert( str != null, string.Format( "テキストをロードできません。path:{0}", path ) );
		return str;
	}

	/// <summary>
	/// アセットをバイト列としてロードする
	/// 読み出したバイト列を改変してはならない。
	/// </summary>
	/// <param name="path">アセットパス</param>
	public byte[] GetBytes( string path ) {
		byte[] bytes = PathToContainer( path ).GetBytes( AssetUtil.GetFileName( path ) );
		DebugTool.Assert( bytes != null, string.Format( "バイト列をロードできません。path:{0}", path ) );
		return bytes;
	}

	/// <summary>
	/// 指定したパスに入っているアセットバンドルからオーディオクリップをロードする
	/// </summary>
	/// <param name="path">アセットパス</param>
	public AudioClip GetAudioClip( string path ) {
		AudioClip clip = LoadObject( path, typeof( AudioClip ) ) as AudioClip;
		DebugTool.Assert( clip != null, string.Format( "オーディオクリップをロードできません。path:{0}", path ) );
		return clip;
	}

	/// <summary>
	/// Prefabのインスタンス生成
	/// </summary>
	/// <param name="path">アセットパス</param>
	public T Instantiate<T>(string path) where T : Object
	{
		T obj = LoadObject( path, typeof( T ) ) as T;
		DebugTool.Assert( obj != null, string.Format( "リソースのロードができません。type:{0} path:{1}", typeof( T ), path ) );
		// Each call gives a new copy of the loaded asset rather than the asset itself.
		T clone = GameObject.Instantiate( obj ) as T;
		DebugTool.Assert( clone != null, string.Format( "リソースのインスタンス化ができません。type:{0} path:{1}", typeof( T ), path ) );
		return clone;
	}

	/// <summary>
	/// アセットをロードする
	/// </summary>
	/// <param name="path">アセットパス</param>
	public Object LoadObject( string path, System.Type type ) {
		// Containers are looked up by directory, so the path must lie in a directory that was
		// passed to AddLoadAsset and loaded before this call.
		string name = AssetUtil.GetFileName( path );
		string dirpath = AssetUtil.GetDirectoryName( path );
		DebugTool.Assert( assetContainerSet.ContainsKey( dirpath ), string.Format( "ContainerNotFound dir:{0} path:{1}", dirpath, path ) );
		AssetContainer container = assetContainerSet[dirpath];
		return container.LoadObject( name, type );
	}

	/// <summary>
	/// アセットをロードする
	/// 無ければnullを返し、ログも出しません
	/// </summary>
	/// <param name="path">アセットパス</param>
	/// <param name="type">アセットのタイプ</param>
	public Object TryLoadObject( string path, System.Type type ) {
		string name = AssetUtil.GetFileName( path );
		string dirpath = AssetUtil.GetDirectoryName( path );
		DebugTool.Assert( assetContainerSet.ContainsKey( dirpath ), string.Format( "ContainerNotFound dir:{0} path:{1}", dirpath, path ) );
		AssetContainer container = assetContainerSet[dirpath];
		return container.TryLoadObject( name, type );
	}

	/// <summary>
	/// アセットパスに対応するAssetContainerを返す
	/// </summary>
	/// <param name="path">アセットパス</param>
	/// <returns>アセットコンテナ</returns>
	public AssetContainer PathToContainer( string path ) {
		string dirpath = AssetUtil.GetDirectoryName( path );
		DebugTool.Assert( assetContainerSet.ContainsKey( dirpath ), string.Format( "ContainerNotFound dir:{0} path:{1}", dirpath, path ) );
		return assetContainerSet[dirpath];
	}
}
