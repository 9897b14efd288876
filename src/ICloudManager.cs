/*
 * Passes game progress to and from iCloud through native functions linked into the player. A
 * single component, created on demand, holds the availability flag. Outgoing progress strings are
 * passed through unchanged. A returned progress string replaces the locally stored one, and user
 * data is then reloaded.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class ICloudManager : MonoBehaviour {

	private static ICloudManager 	_instance;
	public 		  bool 				isICloudAvailable;
	
	[DllImport ("__Internal")]
	private static extern void SaveGameProgress( string gameProgress );

	[DllImport ("__Internal")]
	private static extern void GetHWSave();

	[DllImport ("__Internal")]
	private static extern void InitHWICloudFromUnity();

	[DllImport ("__Internal")]
	private static extern void SolveConflictOverwriteLocalSaveWithICloudSave();

	public static ICloudManager GetInstance() {
		// A new object is created only when none is cached; a destroyed one compares null and is
		// replaced.
		if(_instance == null) {
			// Create a game object and attach ICloud Manager to it.
			_instance = new GameObject("iCloudManager").AddComponent<ICloudManager>();
		}
		
		return _instance;
	}

	public void InitICloudObserver(){
		InitHWICloudFromUnity();
	}

	public void SaveGameProgressToICloud(string gameProgress){
		Debug.Log("Sending Progress to XCode. Progress : " + gameProgress);
		SaveGameProgress(gameProgress);
	}

	protected void ICloudConfirmDialog(string s){
		Debug.Log("XCode Confirm Message: " + s);
	}

	public void GetGameProgressFromICloud(){
		GetHWSave();
	}

	protected void ICloudGameProgressReturnConfirm(string s){
		Debug.Log("Progress saved: " + s);
		// Stored before Load so that the reload reads the returned progress.
		PlayerPrefs.SetString("GameProgress", s);
		MonoSingleton<UserDataManager>.Instance.Load();
	}

	protected void ICloudMapProgressReturnConfirm(string s){
		Debug.Log("Progress saved: " + s);
	}

	protected void ICloudConflictChallenge(string s){
		Debug.LogWarning("Conflict At Unity");
	}

	public void OverwriteLocalSaveWithICloudSave(){
		SolveConflictOverwriteLocalSaveWithICloudSave();
	}

	protected void ConflictSolved(string solution){
		Debug.Log("Conflict Solved: " + solution);
	}

	protected void UpdateUserDataManagerWithICloudData(string s){
		Debug.Log("ICloud Save Changed!");
		Debug.Log("New ICloud Value: " + s);
	}


	protected void iCloudAvailable(string s){
		Debug.LogWarning("ICloud Available: " + s);
		// Only the exact, case-sensitive string "true" sets the flag; "True" or "1" clears it.
		if(s.Equals("true")){
			isICloudAvailable = true;
		}else{
			isICloudAvailable = false;
		}
	}
}
