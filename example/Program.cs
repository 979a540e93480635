// The host: starts the game server stand-in (or uses the one GAME_SERVER_URL names) and the game at its
// splash, then reads the player's typed commands from standard input.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static void Main()
	{
		GameServer server = null;
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(url))
		{
			server = new GameServer(0);
			server.Start();
			url = "http://127.0.0.1:" + server.Port + "/";
		}
		Scenes.ServerUrl = url;
		Environment.SetEnvironmentVariable("http_proxy", url);
		string save = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(Environment.CurrentDirectory, "save");
		Scenes.Start(save, Console.Out);
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null)
			Console.Write(Host.Execute(line));
		if (server != null) server.Stop();
	}
}
