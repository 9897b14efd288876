/*
 * Shows the logo panel and then the title panel for two seconds each, while the "Game" scene loads
 * in the background with activation held back. The splashesDone flag links the two coroutines:
 * once it is set and loading has reached 0.9, the loader waits one more second and then lets the
 * scene activate.
 */
using UnityEngine;
using System.Collections;

public class SplashScreens : MonoBehaviour
{
    public UIPanel valmedorLogoPanel;
    public UIPanel gameTitleScreen;

    public Camera uiCam;

    private bool splashesDone;

    IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = 120;


        PlayerPrefs.DeleteKey("restartGame");
        PlayerPrefs.DeleteKey("showGarage");

        // Loading starts before the panels are shown, so it overlaps both splash screens.
        StartCoroutine(LoadLevelAsync("Game"));

        valmedorLogoPanel.gameObject.SetActive(true);
        gameTitleScreen.gameObject.SetActive(false);

        yield return new WaitForSeconds(2);

        valmedorLogoPanel.gameObject.SetActive(false);
        gameTitleScreen.gameObject.SetActive(true);

        yield return new WaitForSeconds(2);

        splashesDone = true;
    }

    IEnumerator LoadLevelAsync(string levelName)
    {
        AsyncOperation status = Application.LoadLevelAsync(levelName);

        // With activation disabled, Unity stops progress at 0.9 and isDone stays false, which is
        // why the loop below breaks on 0.9 instead of waiting for isDone.
        status.allowSceneActivation = false;

        while (!status.isDone)
        {
            if (status.progress >= 0.9f && splashesDone)
            {
                break;
            }

            yield return null;
        }

        yield return new WaitForSeconds(1);

        status.allowSceneActivation = true;

        yield return status;
    }
}
