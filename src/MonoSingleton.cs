using UnityEngine;

// One instance per manager type. A manager placed in a scene takes the place and runs Init when
// it wakes (unless its class declares its own Awake); otherwise Instance finds the live object (or
// makes one) and runs Init once for it.
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T _instance;
	private bool initialized;

	public static T Instance
	{
		get
		{
			// Unity null: a destroyed instance counts as missing and is looked up again.
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			if (!_instance.initialized)
			{
				// Set first, so an Init that reaches Instance again does not run twice.
				_instance.initialized = true;
				_instance.Init();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = (T)this;
		}
		if (_instance == this && !initialized)
		{
			initialized = true;
			Init();
		}
	}

	public virtual void Init()
	{
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	protected virtual void OnApplicationQuit()
	{
	}
}
