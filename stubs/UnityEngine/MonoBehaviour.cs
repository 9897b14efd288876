// Stand-in for the Unity engine: MonoBehaviour (script base; coroutines and Invoke). Messages such as Awake/Update
// are found by name on the script's own type, so this class declares none of them.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null, false); }

		public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine(methodName, value, true); }

		Coroutine StartCoroutine(string methodName, object value, bool withValue)
		{
			object result;
			if (!Engine.Call(this, methodName, value, withValue, out result))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Scheduler.Start(this, result as IEnumerator, methodName);
		}

		public void StopCoroutine(string methodName) { Scheduler.StopByMethod(this, methodName); }

		public void StopCoroutine(IEnumerator routine) { Scheduler.StopByRoutine(this, routine); }

		public void StopCoroutine(Coroutine routine) { Scheduler.Stop(this, routine); }

		public void StopAllCoroutines() { Scheduler.StopAll(this); }

		public void Invoke(string methodName, float time) { Scheduler.Invoke(this, methodName, time); }

		public void CancelInvoke() { Scheduler.CancelInvoke(this, null); }

		public void CancelInvoke(string methodName) { Scheduler.CancelInvoke(this, methodName); }
	}
}
