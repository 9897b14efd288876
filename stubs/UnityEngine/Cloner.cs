// Stand-in for the Unity engine: Instantiate, copying objects the way Unity's serialization does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 10;

		internal static Object Instantiate(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Component component = original as Component;
			GameObject source = (object)component != null ? component.m_GameObject : original as GameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if ((object)source == null)
			{
				if (!(original is ScriptableObject)) return original.CloneRaw();
				Object copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, original.GetType(), typeof(ScriptableObject), map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject clone;
			Engine.Hold();
			try
			{
				clone = CopyTree(source, map);
				foreach (KeyValuePair<object, object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, pair.Key.GetType(), typeof(Component), map, 0);
				clone.name = source.name + "(Clone)";
				Transform t = clone.transform;
				if ((object)parent != null) t.AttachTo(parent);
				if (setPose)
				{
					t.position = position;
					t.rotation = rotation;
				}
				else if ((object)parent == null)
				{
					t.position = source.transform.position;
					t.rotation = source.transform.rotation;
				}
			}
			finally { Engine.Release(); }
			return (object)component != null ? (Object)map[component] : clone;
		}

		// New objects and components (created as Unity does, so field initializers run), before any field is copied.
		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			Transform st = source.transform;
			GameObject copy = new GameObject(source.name, st is RectTransform);
			map[source] = copy;
			map[st] = copy.transform;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.m_Active = source.m_Active;
			copy.transform.localPosition = st.localPosition;
			copy.transform.localRotation = st.localRotation;
			copy.transform.localScale = st.localScale;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.e_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				Behaviour b = c as Behaviour;
				if ((object)b != null) ((Behaviour)n).m_BehaviourEnabled = b.m_BehaviourEnabled;
				Engine.Attach(copy, n);
				map[c] = n;
			}
			foreach (Transform child in st.m_Children)
				CopyTree(child.gameObject, map).transform.AttachTo(copy.transform);
			return copy;
		}

		// Unity's rule: public or [SerializeField] instance fields that are not [NonSerialized], static, readonly
		// or const, of a type Unity serializes.
		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return Serializable(f.FieldType, true);
		}

		static bool Serializable(Type t, bool container)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
			if (t.IsArray) return container && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
			if (t.IsGenericType)
				return container && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0], false);
			// The engine's own value types and classes (Vector3, Color, AnimationCurve, UnityEvent ...) or [Serializable] ones.
			return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		static void CopyFields(object from, object to, Type type, Type stop, Dictionary<object, object> map, int depth)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour) || t == typeof(Behaviour)) break;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (Serialized(f)) f.SetValue(to, Copy(f.GetValue(from), map, depth));
			}
		}

		static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			// A null field stays null in the copy here, while Unity's serializer gives a null
			// field of a [Serializable] class a new default instance in the clone.
			if (value == null) return null;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string) return value;
			if (depth >= MaxDepth) return t.IsValueType ? value : null;
			Array array = value as Array;
			if (array != null)
			{
				Array a = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) a.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(Copy(item, map, depth + 1));
				return list;
			}
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return value;
			object copy = New(t);
			CopyFields(value, copy, t, null, map, depth + 1);
			return copy;
		}

		static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return RuntimeHelpers.GetUninitializedObject(t);
			return Activator.CreateInstance(t, true);
		}
	}
}
