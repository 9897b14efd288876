/*
 * Keeps itself alive and unloads unused assets. It then loads the scene named in the "loadScreen"
 * PlayerPref in the background, holds activation until loading reaches 0.9, waits one second,
 * activates the scene and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreenManager : MonoBehaviour {
	
	void Start () {
		DontDestroyOnLoad(gameObject);
		StartCoroutine(LoadAsync());
	}
	
	IEnumerator LoadAsync(){
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		AsyncOperation loadingOperation = Application.LoadLevelAsync(PlayerPrefs.GetString("loadScreen"));
		loadingOperation.allowSceneActivation = false;
		
		// With activation held back, progress stops at 0.9 and isDone stays false, so the progress
		// check ends this loop.
		while(!loadingOperation.isDone && (loadingOperation.progress < .9f)){
			yield return null;
		}
		
		yield return new WaitForSeconds(1);
		
		loadingOperation.allowSceneActivation = true;
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
