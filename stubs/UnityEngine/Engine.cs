// Stand-in for the Unity engine: the player's core — live objects, messages by name, activation, destruction, frame loop, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<Component> s_Held = new List<Component>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		internal static int holdDepth, assetDepth;
		static bool s_Dirty;

		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string activeScene = "";
		static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();

		// ---- components and activation ----

		internal static void Attach(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (!go.m_Live) return;
			c.e_Live = true;
			components.Add(c);
			if (holdDepth > 0)
			{
				c.e_Held = true;
				s_Held.Add(c);
			}
			else if (go.activeInHierarchy) Activate(c);
		}

		internal static void ReplaceComponent(Component old, Component now)
		{
			GameObject go = old.m_GameObject;
			go.m_Components[go.m_Components.IndexOf(old)] = now;
			now.m_GameObject = go;
			now.e_Live = old.e_Live;
			now.e_Awoken = now.e_OnEnabled = now.e_Started = true;
			if (now.e_Live) components.Add(now);
			old.e_Destroyed = true;
			s_Dirty = true;
		}

		// Holds Awake/OnEnable of new components until the outermost Release (scene build, Instantiate).
		internal static void Hold() { holdDepth++; }

		internal static void Release()
		{
			if (--holdDepth > 0) return;
			Component[] list = s_Held.ToArray();
			s_Held.Clear();
			foreach (Component c in list) c.e_Held = false;
			foreach (Component c in list)
				if (!c.e_Destroyed && c.m_GameObject.activeInHierarchy) Activate(c);
		}

		static bool BehaviourEnabled(Component c)
		{
			Behaviour b = c as Behaviour;
			return (object)b == null || b.m_BehaviourEnabled;
		}

		// Awake on first activation, then OnEnable when enabled.
		static void Activate(Component c)
		{
			if (!c.e_Live || c.e_Held || c.e_Destroyed) return;
			if (!c.e_Awoken)
			{
				c.e_Awoken = true;
				Message(c, "Awake");
				if (c.e_Destroyed || !c.m_GameObject.activeInHierarchy) return;
			}
			if (!c.e_OnEnabled && BehaviourEnabled(c))
			{
				c.e_OnEnabled = true;
				Message(c, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			if (!c.e_OnEnabled) return;
			c.e_OnEnabled = false;
			Message(c, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.e_Live || b.e_Held || b.e_Destroyed || !b.m_GameObject.activeInHierarchy) return;
			if (b.m_BehaviourEnabled) Activate(b);
			else Deactivate(b);
		}

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root.transform, list);
			return list;
		}

		static void AddSubtree(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform c in t.m_Children) AddSubtree(c, list);
		}

		// Runs change (activeSelf or parent) and sends OnDisable/Awake/OnEnable where activeInHierarchy changed.
		internal static void ChangeActivity(GameObject root, Action change)
		{
			List<GameObject> sub = Subtree(root);
			bool[] before = new bool[sub.Count];
			for (int i = 0; i < sub.Count; i++) before[i] = sub[i].activeInHierarchy;
			change();
			if (!root.m_Live) return;
			for (int i = 0; i < sub.Count; i++)
				if (before[i] && !sub[i].activeInHierarchy) DeactivateObject(sub[i]);
			for (int i = 0; i < sub.Count; i++)
			{
				if (before[i] || sub[i].e_Destroyed) continue;
				foreach (Component c in sub[i].m_Components.ToArray())
				{
					if (!sub[i].activeInHierarchy) break;
					Activate(c);
				}
			}
		}

		// Deactivation stops the object's coroutines (disabling a behaviour alone does not).
		static void DeactivateObject(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null) Scheduler.StopAll(mb);
				Deactivate(c);
			}
		}

		// ---- destruction ----

		internal static void Destroy(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (!s_PendingDestroy.Contains(o)) s_PendingDestroy.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if ((object)go != null) DestroyObject(go);
			else if (c is Transform) DestroyObject(c.m_GameObject);
			else if ((object)c != null) DestroyComponent(c);
			else o.e_Destroyed = true;
		}

		static void DestroyObject(GameObject go)
		{
			if (go.e_Destroyed || go.m_Destroying) return;
			List<GameObject> sub = Subtree(go);
			foreach (GameObject g in sub) g.m_Destroying = true;
			foreach (GameObject g in sub) DeactivateObject(g);
			foreach (GameObject g in sub)
				foreach (Component c in g.m_Components.ToArray())
					if (c.e_Awoken && !c.e_Destroyed) Message(c, "OnDestroy");
			foreach (GameObject g in sub)
			{
				foreach (Component c in g.m_Components)
				{
					c.e_Destroyed = true;
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null) Scheduler.Forget(mb);
				}
				g.e_Destroyed = true;
			}
			go.transform.AttachTo(null);
			s_Dirty = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.e_Destroying) return;
			c.e_Destroying = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) Scheduler.StopAll(mb);
			Deactivate(c);
			if (c.e_Awoken) Message(c, "OnDestroy");
			c.e_Destroyed = true;
			if ((object)mb != null) Scheduler.Forget(mb);
			c.m_GameObject.m_Components.Remove(c);
			s_Dirty = true;
		}

		static void ProcessDestroys()
		{
			while (s_PendingDestroy.Count > 0)
			{
				Object[] list = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		static void Compact()
		{
			if (!s_Dirty) return;
			s_Dirty = false;
			gameObjects.RemoveAll(g => g.e_Destroyed);
			components.RemoveAll(c => c.e_Destroyed);
		}

		// Live objects of a type on active GameObjects (FindObjectOfType).
		internal static IEnumerable<Object> FindAll(Type type)
		{
			if (type.IsAssignableFrom(typeof(GameObject)))
				foreach (GameObject go in gameObjects.ToArray())
					if (!go.e_Destroyed && go.activeInHierarchy) yield return go;
			foreach (Component c in components.ToArray())
				if (!c.e_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy) yield return c;
		}

		internal static List<GameObject> Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in gameObjects)
				if (!go.e_Destroyed && (object)go.transform.m_Parent == null) roots.Add(go);
			return roots;
		}

		// ---- messages by name ----

		sealed class Receiver
		{
			internal MethodInfo method;
			internal int count;
			internal Type first;
		}

		static readonly Dictionary<Type, Dictionary<string, Receiver[]>> s_Methods = new Dictionary<Type, Dictionary<string, Receiver[]>>();
		static readonly Receiver[] s_None = new Receiver[0];

		// The overloads of a method declared on the most derived type that declares one (private ones too).
		static Receiver[] Methods(Type type, string name)
		{
			Dictionary<string, Receiver[]> byName;
			if (!s_Methods.TryGetValue(type, out byName)) s_Methods[type] = byName = new Dictionary<string, Receiver[]>();
			Receiver[] found;
			if (byName.TryGetValue(name, out found)) return found;
			found = s_None;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				List<Receiver> list = new List<Receiver>();
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsAbstract || m.ContainsGenericParameters) continue;
					ParameterInfo[] ps = m.GetParameters();
					list.Add(new Receiver { method = m, count = ps.Length, first = ps.Length > 0 ? ps[0].ParameterType : null });
				}
				if (list.Count == 0) continue;
				found = list.ToArray();
				break;
			}
			byName[name] = found;
			return found;
		}

		internal static bool HasMethod(Type type, string name) { return Methods(type, name).Length > 0; }

		static bool Fit(Type type, object arg, out object value)
		{
			value = arg;
			if (arg == null) return !type.IsValueType;
			if (type.IsInstanceOfType(arg)) return true;
			if (type.IsPrimitive && arg is IConvertible)
			{
				try { value = Convert.ChangeType(arg, type); return true; }
				catch (Exception) { }
			}
			return false;
		}

		// Calls the method name on target: with arg (a method with no parameter is called too) or without.
		// Returns false when target has no such method. Exceptions are logged and stop only this call.
		internal static bool Call(object target, string name, object arg, bool withArg, out object result)
		{
			result = null;
			Receiver[] ms = Methods(target.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			object[] args = null;
			foreach (Receiver r in ms)
			{
				object v;
				if (withArg && r.count == 1 && Fit(r.first, arg, out v)) { pick = r.method; args = new object[] { v }; break; }
				if (r.count == 0 && (object)pick == null) pick = r.method;
			}
			if ((object)pick == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": no overload takes " + (withArg ? "that argument." : "no argument."));
				return true;
			}
			try { result = pick.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}

		static void Message(Component c, string name)
		{
			object ignored;
			Call(c, name, null, false, out ignored);
		}

		internal static void SendMessage(GameObject go, string name, object arg, bool withArg, SendMessageOptions options, bool broadcast)
		{
			bool received = false;
			foreach (GameObject g in broadcast ? Subtree(go) : new List<GameObject> { go })
			{
				if (g.e_Destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.m_Components.ToArray())
				{
					object ignored;
					if (!c.e_Destroyed && Call(c, name, arg, withArg, out ignored)) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Sends a message with an argument to every component of go (collision and trigger messages).
		internal static void SendToObject(GameObject go, string name, object arg)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				object ignored;
				if (!c.e_Destroyed && go.activeInHierarchy) Call(c, name, arg, true, out ignored);
			}
		}

		// To every live component on an active object (OnApplicationPause, OnApplicationQuit).
		internal static void SendToAll(string name, object arg, bool withArg)
		{
			foreach (Component c in components.ToArray())
			{
				object ignored;
				if (c.e_Awoken && !c.e_Destroyed && c.m_GameObject.activeInHierarchy) Call(c, name, arg, withArg, out ignored);
			}
		}

		// ---- the frame ----

		static void StartPass()
		{
			foreach (Component c in components.ToArray())
			{
				if (c.e_Started || !c.e_OnEnabled || c.e_Destroyed) continue;
				c.e_Started = true;
				object result;
				Call(c, "Start", null, false, out result);
				IEnumerator routine = result as IEnumerator;
				MonoBehaviour mb = c as MonoBehaviour;
				if (routine != null && (object)mb != null && !mb.e_Destroyed) mb.StartCoroutine(routine);
			}
		}

		// Takes the behaviours enabled when the pass begins: one enabled during the pass is first called next frame.
		static void UpdatePass(string name)
		{
			foreach (Component c in components.FindAll(b => b.e_Started && b.e_OnEnabled && !b.e_Destroyed))
				if (c.e_OnEnabled && !c.e_Destroyed) Message(c, name);
		}

		internal static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-7)
			{
				Time.s_FixedTime += Time.fixedDeltaTime;
				StartPass();
				Time.s_InFixed = true;
				try
				{
					UpdatePass("FixedUpdate");
					Physics.Step();
				}
				finally { Time.s_InFixed = false; }
				ProcessDestroys();
			}
			StartPass();
			UpdatePass("Update");
			Scheduler.RunCoroutines(false);
			Scheduler.RunInvokes();
			ProcessDestroys();
			StartPass();
			UpdatePass("LateUpdate");
			ProcessDestroys();
			Scheduler.RunCoroutines(true);
			ProcessDestroys();
			ProgressLoads();
			Compact();
		}

		// ---- scenes ----

		internal static AsyncOperation RequestLoad(string name, bool async)
		{
			if (name == null || !scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			op.m_Scene = name;
			op.m_Sync = !async;
			s_Loads.Add(op);
			return op;
		}

		// At the end of a frame: a LoadLevel loads now; a LoadLevelAsync rises to 0.9 over three frames and
		// loads once allowSceneActivation is true.
		static void ProgressLoads()
		{
			AsyncOperation op = s_Loads.Find(o => o.m_Sync);
			if (op == null && s_Loads.Count > 0)
			{
				op = s_Loads[0];
				// Progress rises a fixed 0.3 per frame (0.3, then 0.6, then 0.9 once Math.Min
				// clamps the sum), whereas Unity's progress follows the actual loading work.
				if (op.m_Progress < 0.9f) op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f);
				if (op.m_Progress < 0.9f || !op.allowSceneActivation) return;
			}
			if (op == null) return;
			s_Loads.Remove(op);
			LoadScene(op.m_Scene);
			op.m_Progress = 1f;
			op.m_Done = true;
		}

		static void LoadScene(string name)
		{
			foreach (GameObject go in Roots())
				if (!go.m_DontDestroy) DestroyObject(go);
			ProcessDestroys();
			activeScene = name;
			Time.s_LevelLoadTime = Time.s_Time;
			Hold();
			try { scenes[name](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { Release(); }
		}

		internal static void Reset()
		{
			foreach (GameObject go in Roots()) DestroyObject(go);
			ProcessDestroys();
			gameObjects.Clear();
			components.Clear();
			s_Held.Clear();
			s_PendingDestroy.Clear();
			holdDepth = assetDepth = 0;
			scenes.Clear();
			s_Loads.Clear();
			activeScene = "";
			Scheduler.Reset();
			Physics.Reset();
			Resources.Reset();
			Input.Reset();
			Time.Reset();
			Random.seed = Random.StartSeed;
		}
	}
}
