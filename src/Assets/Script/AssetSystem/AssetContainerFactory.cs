/*
 * Chooses which AssetContainer subclass loads a given asset path, and holds the settings those
 * containers need. MakeAssetContainer dispatches on the path's top directory. Bundle containers
 * get the directory URL and version table set by SetAssetBundle, and HTTP containers get the URL
 * set by SetHttpFile. WaitSetAssetBundle lets a caller wait for the bundle settings first, and
 * path remapping is passed on to AssetMapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アセットの入れ物を作るファクトリ
/// </summary>
public class AssetContainerFactory {
	private AssetMapping assetMapping;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AssetContainerFactory() {
		assetMapping = new AssetMapping();
		Clear();
	}

	/// <summary>
	/// クリア
	/// </summary>
	public void Clear() {
		assetBundleVersionTable = null;
		assetMapping.Clear();
		assetBundleDirectoryURL = string.Empty;
		httpFileDirectoryURL	= string.Empty;
	}

	/// <summary>
	/// アセットバンドルのURLとバージョンテーブルを設定する。
	/// </summary>
	/// <param name="assetbundleurl">アセットバンドルURL</param>
	/// <param name="table">アセットバンドルバージョンテーブル</param>
	public void SetAssetBundle( string assetbundleurl, AssetBundleVersionTable table ) {
		assetBundleVersionTable = table;
		// The resource version is empty until the table is ready, so the table should finish
		// loading first. With base URL base and version 12 the result is base/12; otherwise it is
		// base/.
		assetBundleDirectoryURL = assetbundleurl + "/" + assetBundleResourceVersion;
	}

	public IEnumerator WaitSetAssetBundle( string path ) {
		// Paths outside /AssetBundle/ need neither setting, so they return without waiting.
		if( !AssetUtil.IsParentDirectory( "/AssetBundle/", path ) ) {
			yield break;
		}

		while( string.IsNullOrEmpty( assetBundleDirectoryURL ) ) {
			yield return 0;
		}
		while( assetBundleVersionTable == null ) {
			yield return 0;
		}
	}

	/// <summary>
	/// HTTPファイルの出力先URLを設定する。
	/// </summary>
	/// <param name="url">URL文字列</param>
	public void SetHttpFile( string url ) {
		Dictionary<string, string> map = new Dictionary<string, string>();
		// A CurrentDir entry lets the URL refer to the working directory; backslashes become
		// slashes so the directory fits in a URL.
		map["CurrentDir"] = System.IO.Directory.GetCurrentDirectory().Replace( '\\', '/' );
		url = Util.ReplaceMapString( url, map, false);
		httpFileDirectoryURL = url;
	}

	/// <summary>
	/// アセットの入れ物を作る
	/// </summary>
	/// <param name="path">アセットパス</param>
	public AssetContainer MakeAssetContainer( string path ) {
		// The checks run in this order and the first matching top directory wins; a path that
		// matches none logs an error and yields null.
		if( AssetUtil.IsParentDirectory( "/AssetBundle/", path ) ) {
			DebugTool.Assert( !string.IsNullOrEmpty( assetBundleDirectoryURL ), "assetBundleDirectoryURLが指定されていません" );
			DebugTool.Assert( assetBundleVersionTable != null, "assetBundleVersionTableが指定されていません" );
			// Each bundle container copies the current URL and table when created, so a later
			// SetAssetBundle does not reach containers already made.
			return new AssetBundleContainer() { assetBundleDirectoryURL = assetBundleDirectoryURL, versionTable = assetBundleVersionTable };
		} else if( AssetUtil.IsParentDirectory( "/Resources/", path ) ) {
			return new AssetResourceContainer();
		} else if( AssetUtil.IsParentDirectory( "/File/", path ) ) {
			return new AssetFileContainer();
		} else if( AssetUtil.IsParentDirectory( "/UnityFile/", path ) ) {
			return new AssetUnityFileContainer();
		} else if( AssetUtil.IsParentDirectory( "/Http/", path ) ) {
			DebugTool.Assert( !string.IsNullOrEmpty( httpFileDirectoryURL ), "httpFileDirectoryURLが指定されていません" );
			return new AssetHttpFileContainer() { httpFileDirectoryURL = httpFileDirectoryURL };
		}

		DebugTool.LogError( string.Format( "アセットのタイプを特定できません path:{0}", path ) );

		return null;
	}

	/// <summary>
	/// リソースマッピングに基づいて、実際にロードするアセットのパスに変換する。
	/// </summary>
	/// <param name="path">求めたいアセットのパス</param>
	public string ConvertPath( string path ) {
		return assetMapping.ConvertPath( path );
	}

	/// <summary>
	/// アセットパスのマッピングを追加する
	/// </summary>
	/// <param name="dir1">mapするディレクトリ</param>
	/// <param name="dir2">mapしたディレクトリ</param>
	public void AddMapping( string dir1, string dir2 ) {
		assetMapping.AddMapping( dir1, dir2 );
	}

	/// <summary>
	/// アセットバンドルバージョンテーブル
	/// </summary>
	public AssetBundleVersionTable assetBundleVersionTable {
		get;
		private set;
	}

	/// <summary>
	/// アセットバンドルバージョンテーブルのリソースバージョンを返す
	/// </summary>
	public string assetBundleResourceVersion {
		get {
			// Returns empty rather than a stale value while the table is loading.
			if( assetBundleVersionTable == null || !assetBundleVersionTable.isReady ) {
				return string.Empty;
			}
			return assetBundleVersionTable.resourceVersion;
		}
	}

	/// <summary>
	/// アセットバンドルファイルが置いてあるURLのディレクトリ
	/// ここにアセットバンドルバージョンテーブルを返すリソースバージョンのディレクトリがあることになる
	/// </summary>
	public string assetBundleDirectoryURL {
		get;
		private set;
	}

	/// <summary>
	/// HTTPファイルの出力先URLを返す
	/// </summary>
	public string httpFileDirectoryURL {
		get;
		private set;
	}
}
