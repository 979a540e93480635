using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the example's scenes, as `dotnet run --project example` does.
public static class Game
{
	static GameServer server;

	public static GameServer Server
	{
		get
		{
			if (server == null)
			{
				server = new GameServer(0);
				server.Start();
				Scenes.ServerUrl = "http://127.0.0.1:" + server.Port + "/";
				Environment.SetEnvironmentVariable("http_proxy", Scenes.ServerUrl);
			}
			return server;
		}
	}

	public static string SaveFolder { get; private set; }

	// A fresh save folder unless one is given; the splash runs and GDPR is accepted when asked.
	public static void Start(string saveFolder = null, bool acceptGdpr = true)
	{
		GameServer s = Server;
		SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Scenes.Start(SaveFolder, null);
		if (acceptGdpr)
		{
			Cmd("call GDPR OnAcceptButton");
			Host.Run(1);
		}
	}

	// Runs one typed command and returns what it printed.
	public static string Cmd(string line)
	{
		return Host.Execute(line);
	}

	// Quits and starts again on the same save, as a restart of the program.
	public static void Restart()
	{
		Cmd("quit");
		Start(SaveFolder);
	}
}
