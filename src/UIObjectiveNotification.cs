/*
 * Fades a notification in over about half a second, holds it for one second, then closes it,
 * fading it out over the same half second.
 */
using UnityEngine;
using System.Collections;

public class UIObjectiveNotification : UINotificationView
{
	void Start ()
	{
	
	}

    protected override IEnumerator ShowNotificationAnim(UIView target)
    {
        float t = 0;
        while (t < 1)
        {
            // Dividing by 0.5 makes t reach 1 after about 0.5 s; Lerp clamps the last step that
            // overshoots.
            t += Time.deltaTime / 0.5f;
            target.Group.alpha = Mathf.Lerp(0, 1, t);
            yield return 0;
        }

        yield return new WaitForSeconds(1);
        CloseNotification();
    }

    protected override IEnumerator CloseNotificationAnim(UIView target)
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime / 0.5f;
            target.Group.alpha = Mathf.Lerp(1, 0, t);
            yield return 0;
        }
    }
}
