/*
 * Countdown notification that shows the whole seconds left, a fill bar and an icon for the timer
 * type. Starting a timer of the same type while one is running extends it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UITimerNotificationView : UINotificationView
{
    public Text TimerText;
    public Image TimerFill;
    public Image Icon;

    public Sprite[] Icons;

    protected float Timer;
    protected bool Running;
    protected float CurrentTime;
    protected TimerType CurrentType;

    public void StartTimer(float time, TimerType type)
    {
        if (!Running)
        {
            Timer = time;
            CurrentType = type;
            // Icons is indexed by the TimerType value, so it needs one sprite per type, in enum
            // order.
            Icon.sprite = Icons[(int)type];
            ShowNotification();
        }
        else
        {
            // A timer of a different type is ignored while one is running.
            if (CurrentType == type)
            {
                // Raising both values keeps the elapsed part and rescales the fill. A Timer of 10
                // with 4 left, plus 5, becomes 15 with 9 left, which puts the fill at 0.4.
                Timer += time;
                CurrentTime += time;
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        TimerFill.fillAmount = 0;
        TimerText.text = ((int) Timer).ToString();
    }

    protected override IEnumerator ShowNotificationAnim(UIView target)
    {
        Running = true;

        CurrentTime = Timer;

        while (CurrentTime >= 0)
        {
            CurrentTime -= Time.deltaTime;
            // The fill is 0 at the start and 1 when time runs out; the loop exits once CurrentTime
            // drops below zero.
            TimerFill.fillAmount = Mathf.InverseLerp(Timer, 0, CurrentTime);
            TimerText.text = ((int)CurrentTime).ToString();
            
            yield return 0;
        }

        CloseNotification();
    }

    protected override IEnumerator CloseNotificationAnim(UIView target)
    {
        Running = false;
        yield return 0;
    }
}
