using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

// Runs the host (the game from its first scene) as its own process, with its own data folder, feeding it typed
// commands; returns everything it printed. A fresh process gives a fresh game: the game keeps much in statics.
public class HostRun
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "alrator-test-" + Guid.NewGuid().ToString("N"));

	// environment: more settings for this run (e.g. FB_STANDIN_USER, SCORE_SERVER_DATA).
	public string Run(string commands, string scene = null, IDictionary<string, string> environment = null)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet");
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		if (scene != null)
		{
			info.ArgumentList.Add(scene);
		}
		info.Environment["ALRATOR_DATA_PATH"] = DataPath;
		if (environment != null)
		{
			foreach (KeyValuePair<string, string> setting in environment)
			{
				info.Environment[setting.Key] = setting.Value;
			}
		}
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		using (Process process = Process.Start(info))
		{
			process.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
			process.StandardInput.Close();
			System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output + error.Result;
		}
	}

	// In this process: the host's scenes and assets registered and the persistent managers up, as the first
	// scene's ManagersInitializator brings them.
	public static void Boot(ScoreServer server)
	{
		GameHost.Register(server);
		UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("GameManager")));
	}

	// In this process: typed commands, separated by ';'.
	public static void Play(string commands)
	{
		foreach (string command in commands.Split(';'))
		{
			HostCommands.Run(command);
		}
	}
}
