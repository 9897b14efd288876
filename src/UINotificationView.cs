using UnityEngine;
using System.Collections;

/// <summary>
/// Base class the the Notification views
/// </summary>
public class UINotificationView : UIView
{
    /// <summary>
    /// Notification sender getting a view
    /// </summary>
    protected UIView Sender;

    public void Update()
    {
        // The two game-over views are matched by object name and ignore the back key, so renaming
        // them in the scene changes this.
        if (Input.GetKeyDown(KeyCode.Escape) && gameObject.name != "GameOverFailView" && gameObject.name != "GameOverView")
        {
            Debug.Log("Back");
            // Back is reported to the sender as option -1, the same path a button click takes.
            OnOptionClick(-1);
        }
    }

    /// <summary>
    /// Activates the notification object
    /// </summary>
    protected override void Initialize()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivates the notification object
    /// </summary>
    protected override void DeInitialize()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Template Coroutine internal override it to define show custom animation
    /// </summary>
    /// <param name="target">Notification view object</param>
    protected virtual IEnumerator ShowNotificationAnim(UIView target)
    {
        yield return 0;
    }

    /// <summary>
    /// Template Coroutine internal override it to define close custom animation
    /// </summary>
    /// <param name="target">Notification view object</param>
    protected virtual IEnumerator CloseNotificationAnim(UIView target)
    {
        yield return 0;
    }

    /// <summary>
    /// Start de show notification coroutine
    /// </summary>
    /// <param name="sender">Recipient of the notification OnNotificationView call will be sent.</param>
    public void ShowNotification(UIView sender = null)
    {
        // Stored before showing so OnOptionClick can report back to whoever opened this
        // notification.
        Sender = sender;
        ShowView(ShowNotificationAnim);
    }

    /// <summary>
    /// Star the close notification coroutine
    /// </summary>
    public void CloseNotification()
    {
        CloseView(CloseNotificationAnim);
    }

    /// <summary>
    /// Fire Notification response, if Sender its not null Calls Sender.OnNotificationResult
    /// </summary>
    /// <param name="option">Result</param>
    public virtual void OnOptionClick(int option)
    {
        // A notification shown without a sender still closes; it just reports no result.
        if (Sender != null)
        {
            Debug.Log("Sender not null :: " + Sender.CacheGameObject.name);
            // The sender is told before the close animation starts, so it can react while this
            // view is still visible.
            Sender.OnNotificationResult(this, option);
        }

        CloseNotification();
    }
}
