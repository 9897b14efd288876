/*
 * Pause panel. Opening it fills the audio toggles and the coin and distance labels from saved
 * progress, freezes game time and pauses the car's AudioSource; closing it resumes both.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPauseView : UINotificationView
{
    public Toggle MusicToggle;
    public Toggle SFXToggle;
    public Text CoinsLabel;
    public Text ScoreLabel;

    protected float prevTimeScale;

    protected override void Initialize()
    {
        base.Initialize();

        MusicToggle.isOn = UserDataManager.Instance.gameProgress.musicVolume > 0;
        SFXToggle.isOn = UserDataManager.Instance.gameProgress.sfxVolume > 0;
        // A space in this custom format is a literal character, so 1234 prints as 1 234 whatever
        // the culture.
        CoinsLabel.text = UserDataManager.Instance.gameProgress.currentGameCoins.ToString("# ##0");
        ScoreLabel.text = UserDataManager.Instance.gameProgress.distance.ToString("# ##0");

        // Only a nonzero scale is remembered, so opening the pause while time is already frozen
        // keeps the earlier speed. If no nonzero scale was ever recorded, closing falls back to 1.
        if (Time.timeScale > 0)
        {
            prevTimeScale = Time.timeScale;
        }
        Time.timeScale = 0;
		GameManager.car.GetComponent<AudioSource>().Pause();
    }

    protected override void DeInitialize()
    {
        base.DeInitialize();
		GameManager.car.GetComponent<AudioSource>().Play();
		if (prevTimeScale == 0) Time.timeScale = 1;
        else Time.timeScale = prevTimeScale;
    }

    public void OnPlayBtn()
    {
        CloseNotification();
    }

    public void OnBackToMenu()
    {
        Debug.Log("timeScale res ::");
        GameManager.Instance.Playing = false;
        // Restores speed before leaving, since the next scene would otherwise start frozen; normal
        // speed if no nonzero scale was ever recorded.
        if (prevTimeScale == 0) Time.timeScale = 1;
        else Time.timeScale = prevTimeScale;
        Loader.GoBack();
    }

    public void OnMusicToggle(bool value)
    {
        // Music on means half volume, not full.
        AudioManager.SetMusicVolume(value ? 0.5f : 0);
    }

    public void OnSoundToggle(bool value)
    {
        AudioManager.SetSFXVolume(value?1:0);
    }
}
