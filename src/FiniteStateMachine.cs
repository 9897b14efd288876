using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Named states with enter/update/exit callbacks. Subclasses register states in SetupStates and
// call it themselves (in Awake, Start or a pool's instantiateDelegate).
public class FiniteStateMachine : OptimizedGameObject
{
	public class State
	{
		public delegate void SimpleDelegate();

		public string name;
		// Seconds spent in this state since it was last entered.
		public float time;
		public SimpleDelegate onEnter;
		public SimpleDelegate onUpdate;
		public SimpleDelegate onExit;

		public State(string name, SimpleDelegate onEnter = null, SimpleDelegate onUpdate = null, SimpleDelegate onExit = null)
		{
			this.name = name;
			this.onEnter = onEnter;
			this.onUpdate = onUpdate;
			this.onExit = onExit;
		}
	}

	private Dictionary<string, State> states = new Dictionary<string, State>();
	private State _currentState;
	private State _previousState;
	// SetState waits here until the machine's next Update (and its delay); any later SetState replaces it. Coin
	// and the pooled cars set a state while being spawned, before they are placed, and enter it once placed.
	private string pendingState;
	private float pendingDelay;

	public Dictionary<string, State> States { get { return states; } }
	public State currentState { get { return _currentState; } }
	public State previousState { get { return _previousState; } }

	public virtual void SetupStates()
	{
	}

	protected virtual void GlobalUpdate()
	{
	}

	public void AddState(State state)
	{
		states[state.name] = state;
	}

	public void SetState(string stateName, float delay = 0)
	{
		pendingState = stateName;
		pendingDelay = delay;
	}

	public Coroutine StartExternalCoroutine(IEnumerator routine)
	{
		return StartCoroutine(routine);
	}

	private void ChangeState(string stateName)
	{
		State next;
		if (!states.TryGetValue(stateName, out next))
		{
			Debug.LogError(name + ": no state named \"" + stateName + "\"");
			return;
		}
		if (_currentState != null && _currentState.onExit != null)
		{
			_currentState.onExit();
		}
		_previousState = _currentState;
		_currentState = next;
		next.time = 0;
		if (next.onEnter != null)
		{
			next.onEnter();
		}
	}

	// Protected, not private, so a message lookup on the subclass's type finds it.
	protected void Update()
	{
		if (pendingState != null)
		{
			pendingDelay -= Time.deltaTime;
			if (pendingDelay <= 0)
			{
				string stateName = pendingState;
				pendingState = null;
				ChangeState(stateName);
			}
		}
		GlobalUpdate();
		if (_currentState != null)
		{
			_currentState.time += Time.deltaTime;
			if (_currentState.onUpdate != null)
			{
				_currentState.onUpdate();
			}
		}
	}
}
