// The host: starts the game server stand-in and the game at its splash, then reads the player's typed
// commands from standard input.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static void Main()
	{
		GameServer server = new GameServer(0);
		server.Start();
		Scenes.ServerUrl = "http://127.0.0.1:" + server.Port + "/";
		Environment.SetEnvironmentVariable("http_proxy", Scenes.ServerUrl);
		string save = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(Environment.CurrentDirectory, "save");
		Scenes.Start(save, Console.Out);
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null)
			Console.Write(Host.Execute(line));
		server.Stop();
	}
}
