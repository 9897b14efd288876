// Stand-in for the Unity engine: Application (scene loading, platform, data folder, quit).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		LinuxPlayer = 13
	}

	public static class Application
	{
		public static bool isEditor { get { return false; } }

		public static bool isPlaying { get { return true; } }

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		public static int targetFrameRate { get; set; } = -1;

		// The folder from the setting ALRATOR_DATA_PATH (default ~/.alrator-runner), created on first use.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("ALRATOR_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".alrator-runner");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// The device's language: Spanish, the one the game forces anyway.
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Spanish; } }

		public static string loadedLevelName { get { return Engine.activeScene; } }

		public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }

		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName, true); }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			UnityPlayer.quitRequested = true;
		}
	}
}
