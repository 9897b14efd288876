/*
 * Drives the main menu scene. On start it hides settings and, when PlayerPrefs asks for the menu,
 * hides the garage objects and shows the main scene. Private handlers load the loading screen,
 * open or close settings, or animate panels with iTween before switching to the garage. The
 * player's location is recorded in PlayerPrefs.
 */
using UnityEngine;

public class MainMenu : MonoSingleton<MainMenu>
{
	public GameObject						settingsObject;
	public GameObject						shopObject01;
	public GameObject						shopObject02;
	public GameObject						menuButtons;
	public GameObject						mainScene02;
	public GameObject[]						garageScene;
	public GameObject						transitionUpMainMenu01;
	public GameObject						transitionDownGarage01,
											transitionDownGarage02,
											transitionDownGarage03,
											transitionDownGarage04,
											transitionLeftGarage01,
											transitionLeftGarage02,
											transitionRightGarage01,
											transitionRightGarage02;
	public GameObject						cam;

	void Start ()
	{
		settingsObject.SetActive(false);
		UICamera.fallThrough = null;
		Application.targetFrameRate = 60;
		// The default "MainMenu" covers a missing key. PressedGarage writes "Garage" to this key,
		// so a later start keeps the garage objects as they are.
		if (PlayerPrefs.GetString("loadScene", "MainMenu").Equals("MainMenu"))
		{
			foreach(var scene in garageScene)
			{
				scene.SetActive(false);
			}
			UICamera.fallThrough = null;
				mainScene02.SetActive(true);
		}
	}

	private void PressedPlay()
	{
		// Stores the target for the loading screen, then loads that scene by name.
		PlayerPrefs.SetString("loadScreen", "Game");
		Application.LoadLevel("LoadingScreen");
	}

	private void PressedGarage()
	{
		PlayerPrefs.SetString("loadScreen", "Garage");
		PlayerPrefs.SetString("comesFrom", "MainMenu");
		mainScene02.SetActive(false);
		foreach(var scene in garageScene)
		{
			scene.SetActive(true);
		}
		// NGUI sends events that no widget handles to this object while in the garage; Start
		// clears it again.
		UICamera.fallThrough = cam;
		PlayerPrefs.SetInt("isInGarage", 1);
		PlayerPrefs.SetString("loadScene", "Garage");
	}

	private void MoveMenuOnTransition()
	{
		mainScene02.SetActive(false);
		foreach(var scene in garageScene)
		{
			scene.SetActive(true);
		}
		iTween.MoveTo(transitionDownGarage01, iTween.Hash("x", 0, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad, "delay", 0.95f));
		iTween.MoveTo(transitionDownGarage02, iTween.Hash("x", 0, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad, "delay", 0.95f));
		iTween.MoveTo(transitionDownGarage03, iTween.Hash("y", 75, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad, "delay", 1.1f));
		iTween.MoveTo(transitionDownGarage04, iTween.Hash("y", 75, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad, "delay", 1.1f));
		iTween.MoveTo(transitionLeftGarage01, iTween.Hash("x", 100, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInOutCubic, "delay", 0.95f));
		// iTween calls PressedGarage on this object when this move completes, about 1.95 seconds
		// in (0.95 delay plus 1 second).
		iTween.MoveTo(transitionRightGarage01, iTween.Hash("x", -100, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInOutCubic, "oncomplete", "PressedGarage", "oncompletetarget", this.gameObject, "delay", 0.95f));
	}

	private void OpenSettings()
	{
		menuButtons.SetActive(false);
		settingsObject.SetActive(true);
	}

	private void CloseSettings()
	{
		menuButtons.SetActive(true);
		settingsObject.SetActive(false);
	}
}
