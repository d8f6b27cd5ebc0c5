// The start: registers the scene and prefab tables, starts the stand-in game server on a free loopback port, points the game's
// server setting at it, loads the first scene and hands standard input to the runner.
// Settings: GAME_SERVER_STATE names a JSON file that the server's state is read from when it is there and written
// back to at the end (a returning player; a second run logs the same user in),
// GAME_SERVER_MAINTENANCE a maintenance code (150) the server answers with; UNITY_PREFS_DIR keeps the prefs.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static GameServer.Server Start(GameServer.State state)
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
		var server = new GameServer.Server(state) { Archive = Path.Combine(root, "src", "Resources") }.Start();
		// The store's catalogue: the gem products that the game's server lists, at their prices.
		server.State.Products.ForEach(p => FennefenStoreKit.SetProductPrice(p.product_id, p.price));
		GameSetting.serverURL = server.Url;
		Console.Error.WriteLine("game server: " + server.Url);
		Runner.InFlight.Clear();
		Runner.InFlight.Add(() => WebUtil.WebSync != null && WebUtil.WebSync.state == WebFunc.SyncState.STATE.CONNECT);
		Application.LoadLevel("Title2");
		return server;
	}

	public static void Main()
	{
		string seed = Environment.GetEnvironmentVariable("GAME_SERVER_STATE");
		using (GameServer.Server server = Start(File.Exists(seed) ? GameServer.State.Load(seed) : null))
		{
			int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_MAINTENANCE"), out server.Maintenance);
			Runner.Run(Console.In, Console.Out);
			if (!string.IsNullOrEmpty(seed))
			{
				lock (server.State)
				{
					server.State.Save(seed);
				}
			}
		}
	}
}
