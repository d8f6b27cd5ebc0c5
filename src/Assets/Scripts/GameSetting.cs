using System;

// Settings of this client build: its version, the debug flag, and where the game server and its files are.
// The server's base URL is read at start from GAME_SERVER_URL (the host may also set serverURL before the first request);
// where the game's /Archive/ files come from, from GAME_ARCHIVE_MAPPING ("/AssetBundle/": the server's asset bundles).
public class GameSetting
{
	public const string ClientVersion = "1.0.0";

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
