/*
 * Runs the swipe tutorial one step at a time. StartStep stops the car, records the step and starts
 * a coroutine that turns the tutorial view's graphic toward the swipe direction. EndStep sets the
 * car driving, stops the view's animation and, once the SwipeDown step ends, finishes the
 * tutorial. While the tutorial is unfinished the UI canvas renders as a screen-space overlay, and
 * finishing switches it to camera space.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialLogic : MonoSingleton<TutorialLogic> {

	Car car;
	public enum TutorialStep {Introduction, SwipeRight, SwipeLeft, SwipeUp, SwipeDown, None}
	public TutorialStep lastTutorialStep;
	public int currentTutorialCount;
	public TutorialStep currentTutorialStep = TutorialStep.None;
	// Use this for initialization
	void Start () {
		GameObject tagged = GameObject.FindWithTag("Car");
		if (tagged != null) car = tagged.GetComponent<Car>();
		if (!MonoSingleton<UserDataManager>.Instance.gameProgress.tutorialDone) {
			GameObject.Find("UI").GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The car may not exist yet at Start, so the lookup by tag repeats each frame until one is
		// found. StartStep and EndStep use car without a null check.
		if (car == null) {
			GameObject tagged = GameObject.FindWithTag("Car");
			if (tagged != null) car = tagged.GetComponent<Car>();
		}
	}

	IEnumerator TutorialUpdate(TutorialStep step){
		switch(step){
		case TutorialStep.SwipeRight:
			MonoSingleton<UITutorialView>.Instance.SetAssetsRotation("Right");
			break;
		case TutorialStep.SwipeLeft:
			MonoSingleton<UITutorialView>.Instance.SetAssetsRotation("Left");
			break;
		case TutorialStep.SwipeUp:
			MonoSingleton<UITutorialView>.Instance.SetAssetsRotation("Up");
			break;
		case TutorialStep.SwipeDown:
			MonoSingleton<UITutorialView>.Instance.SetAssetsRotation("Down");
			break;
		case TutorialStep.Introduction:
			break;
		}
		yield return null;
	}

	public void StartStep(TutorialStep step, float timeScale){
		car.SetState("Stopped", 0f);
		currentTutorialStep = step;
		StartCoroutine(TutorialUpdate(step));
	}

	public void EndStep(){
		car.SetState("Drive", 0f);
		lastTutorialStep = currentTutorialStep;
		currentTutorialStep = TutorialStep.None;
		MonoSingleton<UITutorialView>.Instance.StopAnimation();

		// Ending the SwipeDown step is what marks the tutorial as done and restores the canvas
		// mode.
		if(lastTutorialStep == TutorialStep.SwipeDown){
			TutorialFinished();
		}
	}

	public void TutorialFinished(){
		GameObject.Find("UI").GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
		MonoSingleton<UserDataManager>.Instance.gameProgress.tutorialDone = true;
		lastTutorialStep = TutorialStep.None;
	}
}
