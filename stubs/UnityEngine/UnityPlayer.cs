// Stand-in for the Unity engine: the player's controls, used by the host (scenes, assets, the frame loop).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class UnityPlayer
	{
		// build creates the scene's objects with messages held; afterwards Awake and OnEnable run for the active
		// ones in creation order, and Start before their first Update. Load it with Application.LoadLevel.
		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

		public static void RegisterAsset(string path, Object asset) { Resources.Register(path, asset); }

		// Every GameObject created inside build is an asset (a prefab): no messages, in no scene, not found.
		public static T BuildAsset<T>(Func<T> build) where T : Object
		{
			Engine.assetDepth++;
			try { return build(); }
			finally { Engine.assetDepth--; }
		}

		// One frame of 1/60 s of unscaled time.
		public static void Frame() { Engine.Frame(); }

		// Frames until that much unscaled time has passed, or until Application.Quit is called.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.FrameStep - 1e-3);
			for (int i = 0; i < frames && !quitRequested; i++) Engine.Frame();
		}

		public static void Pause(bool paused) { Engine.SendToAll("OnApplicationPause", paused, true); }

		public static void Quit() { Engine.SendToAll("OnApplicationQuit", null, false); }

		public static bool quitRequested { get; internal set; }

		// For in-process tests: destroys everything and forgets scenes, assets, input and time.
		public static void Reset()
		{
			Engine.Reset();
			quitRequested = false;
		}

		public static List<GameObject> SceneObjects() { return Engine.Roots(); }
	}
}
