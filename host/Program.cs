// The start: plays the Unity player's part. It registers the scenes and Resources assets, starts the score
// server stand-in, loads the first scene and runs the frame loop on the typed commands read from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		ScoreServer server = new ScoreServer();
		server.Start();
		GameHost.Register(server);
		Application.LoadLevel(args.Length > 0 ? args[0] : GameHost.FirstScene);
		// The scene is built at the end of the first frame; its Start runs in the second.
		UnityPlayer.Frame();
		UnityPlayer.Frame();
		string line;
		while (!UnityPlayer.quitRequested && (line = Console.ReadLine()) != null)
		{
			if (!HostCommands.Run(line))
			{
				break;
			}
		}
		UnityPlayer.Quit();
		server.Stop();
		return 0;
	}
}
