// The start: registers the scene and prefab tables, starts the stand-in game server on a free loopback port, points the game's
// server setting at it, loads the first scene and hands standard input to the runner.
// Settings: GAME_SERVER_STATE names a JSON file that the server's state is read from when it is there and written
// back to at the end (a returning player; a second run logs the same user in),
// GAME_SERVER_MAINTENANCE a maintenance code (150) the server answers with; UNITY_PREFS_DIR keeps the prefs;
// GAME_SERVER_URL the server of another run to use instead of starting one (a second player, the tag battle).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static GameServer.Server Start(GameServer.State state, string url = null)
	{
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "src", "Game.csproj")))
		{
			root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
		}
		if (!World.ResourceRoots.Contains(Path.Combine(root, "src")))
		{
			World.ResourceRoots.Add(Path.Combine(root, "src"));
		}
		Scenes.Register();
		Prefabs.Register();
		var server = string.IsNullOrEmpty(url) ? new GameServer.Server(state) { Archive = Path.Combine(root, "src", "Resources"), Development = GameSetting.isDebug }.Start() : null;
		// The store's catalogue: the gem products that the game's server lists, at their prices.
		server?.State.Products.ForEach(p => FennefenStoreKit.SetProductPrice(p.product_id, p.price));
		GameSetting.serverURL = server?.Url ?? url;
		Console.Error.WriteLine("game server: " + GameSetting.serverURL);
		Runner.InFlight.Clear();
		Runner.InFlight.Add(() => WebUtil.WebSync != null && WebUtil.WebSync.state == WebFunc.SyncState.STATE.CONNECT);
		// a tag room's socket connected and waiting for the room's answer to its entry
		Runner.InFlight.Add(() => GameObject.Find("WebSocketHandler")?.GetComponent<SfsConnection.WebSocketHandler>() is SfsConnection.WebSocketHandler ws
			&& ws.Useable() && !ws.IsWaitState);
		Application.LoadLevel("Title2");
		return server;
	}

	public static void Main()
	{
		string seed = Environment.GetEnvironmentVariable("GAME_SERVER_STATE");
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		using (GameServer.Server server = Start(File.Exists(seed) ? GameServer.State.Load(seed) : null, url))
		{
			if (server != null)
			{
				int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_MAINTENANCE"), out server.Maintenance);
			}
			Runner.Run(Console.In, Console.Out);
			if (server != null && !string.IsNullOrEmpty(seed))
			{
				lock (server.State)
				{
					server.State.Save(seed);
				}
			}
		}
	}
}
