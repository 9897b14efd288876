// Stand-in for the Unity engine: PlayerPrefs, kept as JSON in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		const string FileName = "PlayerPrefs.json";
		static Store s_Store;
		static string s_Path;

		// Loaded on first use, and again when the data folder changes (a test pointing elsewhere).
		static Store Data
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, FileName);
				if (s_Store == null || path != s_Path)
				{
					s_Path = path;
					s_Store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : null;
					if (s_Store == null) s_Store = new Store();
				}
				return s_Store;
			}
		}

		// Every change is written at once (to a temporary file, then moved over), so a killed process keeps it.
		public static void Save()
		{
			Store data = Data;
			Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
			string tmp = s_Path + ".tmp";
			File.WriteAllText(tmp, JsonConvert.SerializeObject(data, Formatting.Indented));
			File.Move(tmp, s_Path, true);
		}

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.strings.Remove(key);
		}

		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void DeleteKey(string key) { Remove(key); Save(); }

		public static void DeleteAll()
		{
			Store data = Data;
			data.ints.Clear();
			data.strings.Clear();
			Save();
		}
	}
}
