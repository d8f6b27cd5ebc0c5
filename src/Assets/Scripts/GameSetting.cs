/*
 * Holds build-wide settings as statics read from environment variables once, when the class is
 * first initialized. serverURL has any trailing '/' removed, so the derived properties always join
 * with a single slash before "AssetBundle/" and "Image". archiveMappingPath takes only
 * "/AssetBundle/" or "/Resources/", whatever the variable holds.
 */
using System;

// ビルドの設定: クライアントのバージョン、デバッグフラグ、ゲームサーバーとそのファイルの場所
// サーバーのURLは起動時に環境変数 GAME_SERVER_URL から読む (最初の通信の前にホストが serverURL を設定してもよい)
public class GameSetting
{
	public const string ClientVersion = "1.0.0";

	// デバッグビルド (環境変数 GAME_DEBUG=1)
	public static bool isDebug = Environment.GetEnvironmentVariable("GAME_DEBUG") == "1";

	public static string serverURL = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))
		? "http://127.0.0.1:8080"
		: Environment.GetEnvironmentVariable("GAME_SERVER_URL").TrimEnd('/');

	// "/Archive/" のマップ先: "/AssetBundle/" ならサーバーのアセットバンドル、それ以外は端末内のリソース
	// (環境変数 GAME_ARCHIVE_MAPPING で指定する)
	public static string archiveMappingPath = Environment.GetEnvironmentVariable("GAME_ARCHIVE_MAPPING") == "/AssetBundle/" ? "/AssetBundle/" : "/Resources/";

	public static string assetBundleDirectoryURL
	{
		get
		{
			return serverURL + "/AssetBundle/";
		}
	}

	public static string imageDirectoryURL
	{
		get
		{
			return serverURL + "/Image";
		}
	}
}
