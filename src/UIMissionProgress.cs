/*
 * Shows a level's mission progress as a slider with three star toggles, and fills the target icon
 * and target labels from the current level's missions. Callers set Value on a 0 to 3 scale, which
 * is remapped onto the slider. The slider's change event runs OnValueChange, which lights stars at
 * fixed thresholds. While the game is playing, each newly reached star also shows a notification
 * and plays sounds. Awake must run before Value is set, since it fetches the Slider.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMissionProgress : MonoBehaviour
{
    public Image MissionTarget;
    public Toggle Star1;
    public Toggle Star2;
    public Toggle Star3;
    public UIObjectiveNotification ObjectiveCompletedNotification; 
    public Text[] MissionTargets;

    public float Value
    {
        get { return MissionProgress.value; }
        // Input 0..3 maps onto 0.55..3, so the bar never looks empty: 0 gives 0.55, 1.5 gives
        // 1.775 and 3 gives 3. Lerp clamps, so inputs above 3 stay at 3. The getter returns the
        // mapped slider value, not the input.
        set { MissionProgress.value = Mathf.Lerp(0.55f, 3, value / 3); }
    }

    protected Slider MissionProgress;

    public int Stars
    {
        get { return (Star1.isOn ? 1 : 0)+(Star2.isOn ? 1 : 0)+(Star3.isOn ? 1 : 0); }
    }

    void Awake()
    {
        MissionProgress = GetComponent<Slider>();
        MissionProgress.onValueChanged.AddListener(OnValueChange);
        MissionProgress.maxValue = 3;
        Value = 0;

        if (UserDataManager.Instance != null && UserDataManager.Instance.CurrentLevel != null && UserDataManager.Instance.CurrentLevel.Missions.Length > 0)
        {
            MissionTarget.sprite = UserDataManager.Instance.CurrentLevel.Missions[0].GetSprite();
            for (int i = 0; i < UserDataManager.Instance.CurrentLevel.Missions.Length; i++)
            {
                // MissionTargets needs at least as many labels as the level has missions; only the
                // first mission's sprite is shown.
                MissionTargets[i].text = UserDataManager.Instance.CurrentLevel.Missions[i].targetValue.ToString();
            }
        }
    }

    public void Refresh()
    {
        if (UserDataManager.Instance != null && UserDataManager.Instance.CurrentLevel != null && UserDataManager.Instance.CurrentLevel.Missions.Length > 0)
        {
            MissionTarget.sprite = UserDataManager.Instance.CurrentLevel.Missions[0].GetSprite();
            for (int i = 0; i < UserDataManager.Instance.CurrentLevel.Missions.Length; i++)
            {
                MissionTargets[i].text = UserDataManager.Instance.CurrentLevel.Missions[i].targetValue.ToString();
            }
        }
    }

    public void OnValueChange(float value)
    {
        if(GameManager.Instance.Playing){
            // Effects fire only when a threshold is crossed. The stars are updated after these
            // checks, so a star that is still off here means the value has just reached its
            // threshold. Rising from 2.0 to 2.5 skips Star1, which is already on, and triggers
            // Star2 once.
            if(!Star1.isOn && value >= 1.32f){
                if(ObjectiveCompletedNotification != null)
                    ObjectiveCompletedNotification.ShowNotification();
                AudioManager.PlayUISFX("alrator_sfx_estrellas");
            }
            if(!Star2.isOn && value >= 2.17f){
                if(ObjectiveCompletedNotification != null)
                    ObjectiveCompletedNotification.ShowNotification();
                AudioManager.PlayUISFX("alrator_sfx_estrellas");
            }
            if(!Star3.isOn && value >= 3f){
                if(ObjectiveCompletedNotification != null)
                    ObjectiveCompletedNotification.ShowNotification();
                AudioManager.PlayUISFX("alrator_sfx_estrellas");
                // Range with int bounds excludes 3, so this picks one of the three voice lines.
                switch(UnityEngine.Random.Range(0,3)){
                    case 0 : AudioManager.PlayUISFX("voice_llegue");break;
                    case 1 : AudioManager.PlayUISFX("voice_llegueLoLogre");break;
                    case 2 : AudioManager.PlayUISFX("voice_loLogre");break;
                }
            }  
        }
        Star1.isOn = value >= 1.32f;
        Star2.isOn = value >= 2.17f;
        Star3.isOn = value >= 3f;
    }
}
