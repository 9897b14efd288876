// Stand-in for the Unity engine: Object, the base of everything the engine owns, with Unity's null for destroyed objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;

		int m_InstanceID;
		string m_Name = "";
		internal bool e_Destroyed;

		/// <summary>
		/// Every object here gets the next positive ID, counting up from 1, whereas Unity gives
		/// objects created at run time negative IDs.
		/// </summary>
		public Object() { m_InstanceID = ++s_NextId; }

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public int GetInstanceID() { return m_InstanceID; }

		// True when o is a real reference to an object that has not been destroyed.
		internal static bool Alive(Object o) { return (object)o != null && !o.e_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aLive = Alive(a), bLive = Alive(b);
			if (!aLive || !bLive) return aLive == bLive;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return Alive(o); }

		public override bool Equals(object other)
		{
			if (other == null) return !Alive(this);
			Object o = other as Object;
			return (object)o != null && this == o;
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override string ToString() { return e_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		// A shallow copy with its own identity (Instantiate of a plain asset such as a Material).
		internal Object CloneRaw()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = ++s_NextId;
			copy.e_Destroyed = false;
			return copy;
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject go = (object)c != null ? c.gameObject : target as GameObject;
			if (!Alive(go)) return;
			if ((object)go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_DontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in Engine.FindAll(typeof(T))) found.Add((T)o);
			return found.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
	}
}
