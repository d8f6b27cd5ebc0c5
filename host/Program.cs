// The start: registers the scene table, starts the stand-in game server on a free loopback port, points the game's
// server setting at it, loads the first scene and hands standard input to the runner.
// Settings: GAME_SERVER_STATE names a JSON file to seed the server from (a returning player),
// GAME_SERVER_MAINTENANCE a maintenance code (150) the server answers with; UNITY_PREFS_DIR keeps the prefs.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static GameServer.Server Start()
	{
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "src", "Game.csproj")))
		{
			root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
		}
		World.ResourceRoots.Add(Path.Combine(root, "src"));
		Scenes.Register();
		string seed = Environment.GetEnvironmentVariable("GAME_SERVER_STATE");
		var server = new GameServer.Server(string.IsNullOrEmpty(seed) ? null : GameServer.State.Load(seed)).Start();
		int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_MAINTENANCE"), out server.Maintenance);
		GameSetting.serverURL = server.Url;
		Runner.InFlight.Add(() => WebUtil.WebSync != null && WebUtil.WebSync.state == WebFunc.SyncState.STATE.CONNECT);
		Application.LoadLevel("Title2");
		return server;
	}

	public static void Main()
	{
		using (Start())
		{
			Runner.Run(Console.In, Console.Out);
		}
	}
}
