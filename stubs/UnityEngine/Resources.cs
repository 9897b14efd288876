// Stand-in for the Unity engine: Resources, over the assets the host registered by their Resources path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly List<KeyValuePair<string, Object>> s_Assets = new List<KeyValuePair<string, Object>>();

		internal static void Register(string path, Object asset) { s_Assets.Add(new KeyValuePair<string, Object>(path.Trim('/'), asset)); }

		internal static void Reset() { s_Assets.Clear(); }

		// The asset itself when it is a type, or that component of a GameObject asset.
		static Object Match(Object asset, Type type)
		{
			if (!Object.Alive(asset)) return null;
			if (type.IsInstanceOfType(asset)) return asset;
			GameObject go = asset as GameObject;
			if ((object)go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			path = path.Trim('/');
			foreach (KeyValuePair<string, Object> a in s_Assets)
			{
				if (a.Key != path) continue;
				Object found = Match(a.Value, systemTypeInstance);
				if ((object)found != null) return found;
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// Everything under a folder (and its subfolders), in registration order.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			path = path.Trim('/');
			List<Object> found = new List<Object>();
			foreach (KeyValuePair<string, Object> a in s_Assets)
			{
				if (path.Length > 0 && a.Key != path && !a.Key.StartsWith(path + "/")) continue;
				Object o = Match(a.Value, systemTypeInstance);
				if ((object)o != null) found.Add(o);
			}
			return found.ToArray();
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Done = true;
			op.m_Progress = 1f;
			return op;
		}
	}
}
