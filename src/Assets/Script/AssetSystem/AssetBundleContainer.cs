/*
 * Loads one asset bundle for an asset directory and serves assets from it. LoadStart returns a
 * coroutine that first waits for Unity's cache and for the shared AssetBundleVersionTable to be
 * ready. It then fetches the bundle through the cache at the version the table gives for its file
 * name, and shows the retry panel and tries again whenever the download fails. LoadCancel only
 * raises a flag that the coroutine checks while downloading. After that, the lookup methods read
 * from the held bundle, and Destruct unloads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アセットバンドルからアセットをロードする
/// </summary>
public class AssetBundleContainer : AssetContainer {
	/// <summary>
	/// Set only when a download succeeds; null before loading, after a cancel and after Destruct.
	/// </summary>
	private AssetBundle assetBundle;
	/// <summary>
	/// Raised by LoadCancel and cleared by LoadEnumerator both when it honours a cancel and when it
	/// finishes, so an earlier request cannot cancel the next load.
	/// </summary>
	private bool		loadCancel;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AssetBundleContainer() {
		assetBundle = null;
		loadCancel = false;
		assetBundleDirectoryURL = string.Empty;
	}

	/// <summary>
	/// アセットバンドル保存ディレクトリ
	/// </summary>
	public string assetBundleDirectoryURL {
		get;
		set;
	}

	/// <summary>
	/// アセットバンドルバージョンテーブル
	/// </summary>
	public AssetBundleVersionTable versionTable {
		get;
		set;
	}

	/// <summary>
	/// 破棄処理
	/// </summary>
	public override void Destruct() {
		if( assetBundle != null ) {
			DebugTool.Log( string.Format( "assetPath:{0}", assetPath ) );
			// Passing true also unloads every object already loaded from the bundle, so assets
			// obtained through LoadObject must not be used after this.
			assetBundle.Unload( true );
			assetBundle = null;
		}
	}

	/// <summary>
	/// ロード処理をはじめる
	/// </summary>
	/// <param name="assetpath">ロード対象ディレクトリ</param>
	public override IEnumerator LoadStart( string assetpath ) {
		return LoadEnumerator( assetpath );
	}

	/// <summary>
	/// ロード処理をキャンセルする。
	/// </summary>
	public override void LoadCancel() {
		loadCancel = true;
	}

	/// <summary>
	/// アセットをロードする。
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <param name="type">アセットタイプ</param>
	public override Object LoadObject( string name, System.Type type ) {
		return assetBundle.Load( name, type );
	}

	/// <summary>
	/// アセットをロードする。
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <param name="type">アセットタイプ</param>
	public override Object TryLoadObject( string name, System.Type type ) {
		return assetBundle.Load( name, type );
	}

	/// <summary>
	/// 文字列のアセットをロードする。なければnullを返す。
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <returns></returns>
	public override string GetString( string name ) {
		TextAsset asset = LoadObject( name, typeof( TextAsset ) ) as TextAsset;
		if( asset == null ) {
			return null;
		}
		return asset.ToString();
	}

	/// <summary>
	/// バイト列のアセットをロードする。なければnullを返す。
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <returns></returns>
	public override byte[] GetBytes( string name ) {
		// Byte data is stored in the bundle as a TextAsset, so this uses the same lookup as
		// GetString and returns the raw bytes.
		TextAsset asset = LoadObject( name, typeof( TextAsset ) ) as TextAsset;
		if( asset == null ) {
			return null;
		}
		return asset.bytes;
	}

	private IEnumerator LoadEnumerator( string assetpath ) {
		while( !Caching.ready ) {
			yield return 0;
		}
		// The table is filled asynchronously by AssetBundleVersionTable.LoadTable, and GetVersion
		// below needs its version map filled.
		while( !versionTable.isReady ) {
			yield return 0;
		}

		string abstarget = GetAssetBundleAbsolutePath( assetpath );
		// The version key is the bundle file name: a target whose root-stripped path is
		// Chara/Model becomes Chara+Model.unity3d, and GetVersion drops the extension to look up
		// Chara+Model.
		int version = versionTable.GetVersion( GetAssetBundleFilename( assetpath ) );

		if( !Caching.IsVersionCached(abstarget, version) ) {
			DebugTool.LogWarning( string.Format( "abstarget:{0}はキャッシュされてない", abstarget ) );
		}

		while( true ) {
			using( WWW www = WWW.LoadFromCacheOrDownload(abstarget, version) ) {

				DebugTool.Log(string.Format("LoadStart version:{0:x8} path:{1}", version, abstarget));
				// Cancel is checked only inside this loop, so a cancel raised during the earlier
				// waits takes effect on the first poll here.
				while( !www.isDone && !loadCancel ) {
					yield return 0;
				}
				
				// A cancel leaves assetBundle unset and isLoadComplete false, and clears the flag
				// so the container can be loaded again.
				if( loadCancel ) {
					DebugTool.Log( string.Format( "AssetBundleContainer Canceled path:{0}", abstarget ) );
					loadCancel = false;
					isLoadComplete = false;
					assetPath = string.Empty;
					yield break;
				} else if( www.error != null ) {
					DebugTool.LogError( string.Format( "WWW Error アセットバンドルWWWエラー error:{0}\npath:{1}", www.error, abstarget ) );
					// Waits until the user presses retry; the loop then builds a fresh WWW for the
					// same URL and version.
					yield return WebUtil.StartCorutine( coShowRetryPanel() );
					continue;
				} else if( www.assetBundle == null ) {
					DebugTool.LogError( string.Format( "WWW Error アセットバンドルをロードできません。\nアセットバンドルのプラットフォームが違っている可能性がある。\npath:{0}", abstarget ) );
					yield return WebUtil.StartCorutine( coShowRetryPanel() );
					continue;
				}
				
				DebugTool.Log(string.Format("LoadEnd version:{0:x8}", version));

				assetBundle = www.assetBundle;
			}
			break;
		}

		loadCancel = false;
		assetPath = assetpath;
		isLoadComplete = true;
	}

	/// <summary>
	/// アセットバンドルの絶対パスを返す
	/// </summary>
	/// <param name="target">AssetBundleのアセットパス</param>
	/// <returns></returns>
	public string GetAssetBundleAbsolutePath( string target ) {
		return Util.ToAbsoluteUri( Util.AddSlashTail( assetBundleDirectoryURL ), GetAssetBundleFilename(target) );
	}

	/// <summary>
	/// アセットバンドルのファイル名を返す
	/// </summary>
	/// <param name="target">AssetBundleのアセットパス</param>
	/// <returns></returns>
	public string GetAssetBundleFilename( string target ) {
		target = AssetUtil.RemoveRootDirectory( target, false );
		target = Util.RemoveSlashTail( target );
		return target.Replace( '/', '+' ) + ".unity3d";
	}
}
