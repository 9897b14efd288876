/*
 * Instantiates the GameManager prefab once per application run as a persistent object named
 * "SystemManager", then destroys its own GameObject.
 */
using UnityEngine;

public class ManagersInitializator : MonoBehaviour 
{
	/// <summary>
	/// The flag is static, so later scenes that contain this component skip the instantiation and
	/// still destroy themselves in Start.
	/// </summary>
	private static bool _initialized = false;

	void Awake()
	{
		if(!_initialized)
		{
			Object go = (GameObject)Instantiate(Resources.Load("GameManager"),new Vector3(0.0f,0.0f,-5.0f),Quaternion.identity);
			go.name = "SystemManager";
			DontDestroyOnLoad(go);
			_initialized=true;
		}
	}

	void Start()
	{
		Destroy(gameObject);
	}
}
