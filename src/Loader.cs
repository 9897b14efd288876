/*
 * Handles scene transitions through one static-accessed instance. Each load fades a CanvasGroup in
 * over 0.25 s, loads the scene asynchronously, refreshes the season particles, collects garbage,
 * unloads unused assets and fades out again. A static stack of scene names provides back
 * navigation. Awake must have run on a Loader before any static method is called, because every
 * method uses _instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class Loader : MonoBehaviour 
{
	private static Loader _instance;

	public CanvasGroup Group;

	public SeasonParticles Particles;

	/// <summary>
	/// The stack is recreated in every Awake, so a newly awakened Loader starts with an empty
	/// history.
	/// </summary>
	protected static Stack<string> Navigation;

	void Awake()
	{
		_instance = this;
		Navigation = new Stack<string>();
	}

	public static void Reload()
	{
		_instance.StartCoroutine(_instance.Load( Application.loadedLevelName ));
	}

	public static void GoBack()
	{
		if(Navigation.Count > 0){
			// Entries equal to the current scene are discarded and the search continues. Example:
			// in Game with the stack [Menu, Game], Game is popped and then Menu is loaded. If the
			// stack empties, nothing is loaded.
			if(Navigation.Peek() == Application.loadedLevelName){
				Navigation.Pop();
				GoBack();
			} else {
				_instance.StartCoroutine(_instance.Load (Navigation.Pop()));
			}
		}
	}

	public static void PopRoot()
	{
		// Pops everything, so the entry loaded is the bottom one, the first scene that was pushed,
		// and the history ends up empty.
		string level = "";
		while(Navigation.Count > 0){
			level = Navigation.Pop();
			Debug.Log("Pop " + level);
		}
		_instance.StartCoroutine(_instance.Load (level));
	}

	public static void LoadLevel(string lvl, bool navigation = true)
	{
		// Passing false loads the scene without recording the current one, so GoBack will not
		// return to it.
		if(navigation){
			Navigation.Push( Application.loadedLevelName );
		}
		_instance.StartCoroutine(_instance.Load (lvl));
	}

	protected IEnumerator Load( string lvl )
	{
		EventSystem eventSystem = FindObjectOfType<EventSystem>();
		// Disables UI input while the transition runs, so buttons cannot start a second load in
		// the middle of the fade.
		if(eventSystem != null) eventSystem.enabled = false;
		
		float t = 0;
		while(t < 1f)
		{
			// Dividing by 0.25 makes t reach 1 after about 0.25 seconds, whatever the frame rate.
			t+=Time.deltaTime / 0.25f;
			Group.alpha = Mathf.Lerp(0,1,t);
			yield return 0;
		}
		
		AsyncOperation async = Application.LoadLevelAsync( lvl );
		yield return async;
		//Load the SeasonTypeParticle
		Particles.UpdateSettings();
		
		// Garbage is collected before UnloadUnusedAssets, so assets held only by objects collected
		// here can also be released.
		System.GC.Collect(); 
		
		async = Resources.UnloadUnusedAssets();
		
		yield return async;
		
		yield return new WaitForSeconds(0.1f);
		
		t = 0;
		while(t < 1f)
		{
			t+=Time.deltaTime / 0.25f;
			Group.alpha = Mathf.Lerp(1,0,t);
			yield return 0;
		}
	}
}
