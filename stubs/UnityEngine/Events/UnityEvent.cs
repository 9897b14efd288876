// Stand-in for the Unity engine: UnityEvent, UnityEvent<T0> and UnityAction (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Made on first use: a copy made by Instantiate does not carry runtime listeners, as in Unity.
		List<Delegate> m_Listeners;

		internal List<Delegate> listeners
		{
			get
			{
				if (m_Listeners == null) m_Listeners = new List<Delegate>();
				return m_Listeners;
			}
		}

		// A snapshot, so listeners may add or remove listeners while the event runs.
		internal Delegate[] Snapshot() { return listeners.ToArray(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (Delegate d in Snapshot()) ((UnityAction)d)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
		}
	}
}
