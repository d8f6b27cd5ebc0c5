// ゲーム全体で共有するアセットローダ
// "/Archive/" 以下のパスは GameSetting.archiveMappingPath のディレクトリからロードする
public static class AssetResource {
	public const string ArchiveDirectory = "/Archive/";
	// AssetBundleCaching がダウンロードを飛ばすフォルダはアプリ内のリソースから読む
	// (タイトルの事前読込のマスター・メッセージは、ログイン後のアセットバンドルの準備より先に読む)
	private static readonly string[] AppDirectories = { "Tutorial/", "Help/", "Card/", "Quest/SF4/", "Quest/SF4Thumbnail/", "MasterDB/", "Message/" };

	public static AssetLoader assetLoader {
		get;
		private set;
	}

	// ローダを用意する。キャッシング済みのアセットバンドル情報が渡されたら、そのバージョンテーブルを使う
	// 何度呼んでもよく、nullで呼んだときは前のアセットバンドル設定を残す
	public static void Initialize( AssetBundleCaching caching = null ) {
		// The loader is created once and kept, so later calls add to the same factory's settings.
		if( assetLoader == null ) {
			assetLoader = new AssetLoader();
		}
		AssetContainerFactory factory = assetLoader.containerFactory;
		factory.AddMapping( ArchiveDirectory, GameSetting.archiveMappingPath );
		// These deeper entries apply only when the archive maps to asset bundles. A longest-prefix
		// conversion, such as AssetMapping.ConvertPath, sends the listed subfolders to
		// "/Resources/" and everything else under "/Archive/" to "/AssetBundle/".
		if( GameSetting.archiveMappingPath == "/AssetBundle/" ) {
			foreach( string dir in AppDirectories ) {
				factory.AddMapping( ArchiveDirectory + dir, "/Resources/" + dir );
			}
		}
		// Bundle settings are set only when a version table is ready; otherwise the earlier ones
		// stay.
		if( caching != null && caching.versionTable.isReady ) {
			// The trailing '/' is dropped here, so the directory URL ends in "/AssetBundle".
			factory.SetAssetBundle( Util.RemoveSlashTail( GameSetting.assetBundleDirectoryURL ), caching.versionTable );
		}
	}

	// ロード中のものを止めて、マッピングとアセットバンドル設定を捨てる (タイトルに戻るとき)
	public static void Clear() {
		// Before Initialize has run there is no loader and nothing to stop.
		if( assetLoader != null ) {
			assetLoader.Clear();
		}
	}
}
