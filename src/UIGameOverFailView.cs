/*
 * Game-over panel for a failed run. Initialize fills the shop badge, the first mission's text and
 * the stored high score. ShowNotificationAnim then counts coins and distance up from zero over
 * about a second. Next it fills the mission progress bar, lighting a star toggle each time the
 * bar's Stars count reaches the next one. Both animation phases read the current level and
 * progress from the shared UserDataManager, and they are skipped when there is no level or the
 * level has no missions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGameOverFailView : UINotificationView
{
    public Text CurrentObjective;
    public UIMissionProgress ObjectiveProgress;
    public Text CoinsLabel;
    public Text ScoreLabel;
    public Text HighScoreLabel;
    public GameObject ShopNotification;
    public Text ShopNotificationLabel;
    public Toggle[] Stars;

    protected override void Initialize()
    {
        base.Initialize();

        EvaluateShopNotification();

        ObjectiveProgress.Value = 0;
        // Switches the Canvas two levels above this view to screen-space overlay, so it draws over
        // the scene regardless of camera.
        CacheTransform.parent.parent.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;

        if(MonoSingleton<UserDataManager>.Instance.CurrentLevel != null)
        {
            if(MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions.Length > 0)
            {
                CurrentObjective.text = MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].GetDescription();
            }
            else
            {
                CurrentObjective.text = "Unknown";
            }
            HighScoreLabel.text = MonoSingleton<UserDataManager>.Instance.CurrentLevelData.Score.ToString("# ##0");
        }
    }

    protected override void DeInitialize()
    {
        base.DeInitialize();
    }

    protected override IEnumerator ShowNotificationAnim(UIView target)
    {
        if(MonoSingleton<UserDataManager>.Instance.CurrentLevel != null && MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions.Length > 0)
        {
            float coins = MonoSingleton<UserDataManager>.Instance.gameProgress.currentGameCoins;
            float score = MonoSingleton<UserDataManager>.Instance.gameProgress.distance;
            float progress = MonoSingleton<MissionManager>.Instance.GetTotalProgress();
            float t = 0;

            while (t < 1)
            {
                // Dividing by 1 makes the duration one second: at 60 frames per second, t reaches
                // 1 after about 60 frames.
                t += Time.deltaTime / 1;
                CoinsLabel.text = Mathf.Lerp(0, coins, t).ToString("# ##0");
                ScoreLabel.text = Mathf.Lerp(0, score, t).ToString("# ##0");
                yield return 0;
            }

            // Only the label changes here; the stored score is compared but not written.
            if(score > MonoSingleton<UserDataManager>.Instance.CurrentLevelData.Score)
            {
                HighScoreLabel.text = score.ToString("# ##0");
            }

            t = 0;
            int star = 0;
            while (t < 1)
            {
                t += Time.deltaTime / 1;
                ObjectiveProgress.Value = Mathf.Lerp(0, progress, t);

                // Stars is expected to rise one at a time. When it reaches star + 1, the next
                // toggle is lit and the objective text moves to that star's mission, so star
                // indexes both Missions and Stars.
                if(ObjectiveProgress.Stars == star+1)
                {
                    AudioManager.PlayUISFX("alrator_sfx_estrellas", 1, 1, false, false);
                    CurrentObjective.text = MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[star].GetDescription();
                    Stars[star++].isOn = true;
                }

                yield return 0;
            }
        }

        yield return 0;
    }

    protected void EvaluateShopNotification()
    {
        // The badge shows the number of available purchases and is hidden when that number is
        // zero.
        if(UserDataManager.AvailablePurchases > 0)
        {
            ShopNotification.SetActive(true);
            ShopNotificationLabel.text = UserDataManager.AvailablePurchases.ToString();
        }
        else
        {
            ShopNotification.SetActive(false);
        }
    }

    public void OnBackToMenu()
    {
        Loader.GoBack();
    }
}
