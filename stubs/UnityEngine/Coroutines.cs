// Stand-in for the Unity engine: coroutines, yield instructions and Invoke, run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Yielded by a coroutine, it waits while keepWaiting is true.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string m_Scene;
		internal bool m_Sync, m_Done;
		internal float m_Progress;

		public bool isDone { get { return m_Done; } }

		public float progress { get { return m_Progress; } }

		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Method;
		internal bool m_Done;
		internal Wait m_Wait;
		internal object m_On;
		internal double m_ResumeAt;
		internal int m_Frame, m_Pass;
		internal Coroutine m_Child;           // started by yielding an IEnumerator: stops with this one
		internal List<Coroutine> m_Waiters;   // coroutines that yielded this one

		internal Coroutine() { }
	}

	internal enum Wait { Frame, Seconds, EndOfFrame, Coroutine, Async, Custom }

	internal static class Scheduler
	{
		static readonly List<Coroutine> s_Running = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static int s_Pass;

		sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal bool cancelled;
		}

		static bool Running(MonoBehaviour mb) { return Object.Alive(mb) && mb.m_GameObject.activeInHierarchy; }

		// Runs the routine to its first yield now, as Unity does.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!Running(owner))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_Method = method;
			s_Running.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.m_Done) return;
			if (!Running(co.m_Owner)) { Stop(co); return; }
			object current;
			try
			{
				if (!co.m_Routine.MoveNext()) { Finish(co); return; }
				current = co.m_Routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish(co);
				return;
			}
			if (co.m_Done) return;
			co.m_On = current;
			co.m_Frame = Time.frameCount;
			co.m_Pass = s_Pass;
			co.m_Wait = Wait.Frame;
			Coroutine other = current as Coroutine;
			IEnumerator nested = current as IEnumerator;
			if (current is WaitForSeconds)
			{
				co.m_Wait = Wait.Seconds;
				co.m_ResumeAt = Time.s_Time + ((WaitForSeconds)current).m_Seconds;
			}
			else if (current is WaitForEndOfFrame) co.m_Wait = Wait.EndOfFrame;
			else if (current is AsyncOperation) co.m_Wait = Wait.Async;
			else if (current is CustomYieldInstruction) co.m_Wait = Wait.Custom;
			else if (nested != null)
			{
				other = Start(co.m_Owner, nested, null);
				co.m_Child = other;
			}
			if (other != null && !other.m_Done)
			{
				co.m_On = other;
				co.m_Wait = Wait.Coroutine;
				if (other.m_Waiters == null) other.m_Waiters = new List<Coroutine>();
				other.m_Waiters.Add(co);
			}
		}

		// A coroutine that ends resumes those that yielded it, in the same frame.
		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			List<Coroutine> waiters = co.m_Waiters;
			co.m_Waiters = null;
			if (waiters == null) return;
			foreach (Coroutine w in waiters)
				if (!w.m_Done && w.m_On == co) Step(w);
		}

		static void Stop(Coroutine co)
		{
			for (; co != null && !co.m_Done; co = co.m_Child) co.m_Done = true;
		}

		// endOfFrame: the WaitForEndOfFrame pass; otherwise the pass after Update.
		internal static void RunCoroutines(bool endOfFrame)
		{
			s_Pass++;
			int frame = Time.frameCount;
			foreach (Coroutine co in s_Running.ToArray())
			{
				if (co.m_Done) continue;
				if (!Running(co.m_Owner)) { Stop(co); continue; }
				bool resume = false;
				switch (co.m_Wait)
				{
					case Wait.Frame: resume = !endOfFrame && co.m_Frame < frame; break;
					case Wait.Seconds: resume = !endOfFrame && co.m_Frame < frame && Time.s_Time >= co.m_ResumeAt; break;
					case Wait.EndOfFrame: resume = endOfFrame && co.m_Pass != s_Pass; break;
					case Wait.Coroutine: resume = !endOfFrame && ((Coroutine)co.m_On).m_Done; break;
					case Wait.Async: resume = !endOfFrame && ((AsyncOperation)co.m_On).isDone; break;
					case Wait.Custom:
						if (endOfFrame) break;
						try { resume = !((CustomYieldInstruction)co.m_On).keepWaiting; }
						catch (Exception e) { Debug.LogException(e); Stop(co); }
						break;
				}
				if (resume) Step(co);
			}
			s_Running.RemoveAll(c => c.m_Done);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Running)
				if ((object)co.m_Owner == owner) co.m_Done = true;
		}

		internal static void StopByMethod(MonoBehaviour owner, string method)
		{
			foreach (Coroutine co in s_Running.ToArray())
				if ((object)co.m_Owner == owner && co.m_Method == method) Stop(co);
		}

		internal static void StopByRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in s_Running.ToArray())
				if ((object)co.m_Owner == owner && co.m_Routine == routine) Stop(co);
		}

		internal static void Stop(MonoBehaviour owner, Coroutine co)
		{
			if (co != null && (object)co.m_Owner == owner) Stop(co);
		}

		// A destroyed behaviour loses its coroutines and pending Invokes.
		internal static void Forget(MonoBehaviour owner)
		{
			StopAll(owner);
			CancelInvoke(owner, null);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay)
		{
			if (!Engine.HasMethod(owner.GetType(), method))
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			Invocation inv = new Invocation();
			inv.owner = owner;
			inv.method = method;
			inv.due = Time.s_Time + delay;
			s_Invokes.Add(inv);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (Invocation inv in s_Invokes)
				if ((object)inv.owner == owner && (method == null || inv.method == method)) inv.cancelled = true;
		}

		// Invokes run on scaled time, also while the object is inactive, as in Unity.
		internal static void RunInvokes()
		{
			foreach (Invocation inv in s_Invokes.ToArray())
			{
				if (inv.cancelled) continue;
				if (!Object.Alive(inv.owner)) { inv.cancelled = true; continue; }
				if (Time.s_Time < inv.due) continue;
				inv.cancelled = true;
				object ignored;
				Engine.Call(inv.owner, inv.method, null, false, out ignored);
			}
			s_Invokes.RemoveAll(i => i.cancelled);
		}

		internal static void Reset()
		{
			s_Running.Clear();
			s_Invokes.Clear();
		}
	}
}
