// Stand-in for the Unity engine: Animator, AnimatorStateInfo, RuntimeAnimatorController, Animation, AnimationState.
// Nothing is animated: parameters are stored, and every state reports itself as played to its end.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		// The controller's transitions in their plainest form, filled by the host: a trigger, or a bool
		// set to true, whose name is a key here enters the state named by its value.
		// Without an entry a trigger enters the state of its own name.
		public readonly Dictionary<string, string> parameterStates = new Dictionary<string, string>();
	}

	public struct AnimatorStateInfo
	{
		readonly string m_Name;

		internal AnimatorStateInfo(string name) { m_Name = name; }

		public float length { get { return 1f; } }
		public float normalizedTime { get { return 1f; } }
		public bool IsName(string name) { return m_Name != null && m_Name == name; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;

		readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		string m_State;

		public bool GetBool(string name)
		{
			bool b;
			return m_Bools.TryGetValue(name, out b) && b;
		}

		public void SetBool(string name, bool value)
		{
			m_Bools[name] = value;
			if (value) Enter(name, null);
		}

		public void SetTrigger(string name) { Enter(name, name); }

		void Enter(string parameter, string fallback)
		{
			string state;
			if (runtimeAnimatorController != null && runtimeAnimatorController.parameterStates.TryGetValue(parameter, out state))
				m_State = state;
			else if (fallback != null)
				m_State = fallback;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_State); }
	}

	public class AnimationState
	{
		public float length = 1f;
		public float speed = 1f;
		public float time;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		// Clips are not loaded: a state is made on first use.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!m_States.TryGetValue(name, out s)) m_States[name] = s = new AnimationState();
				return s;
			}
		}

		public void CrossFade(string animation) { }
	}
}
