using System.Collections;

/// <summary>
/// UITabContainer should be inherited by derived classes to work inside a tab container
/// </summary>
public class UITabView : UIView
{
    /// <summary>
    /// Caller method from tab container, this will init the object
    /// </summary>
    public void InitTab()
    {
        // Lets a tab container run the cached-component setup in UIView.Awake on demand, for
        // example before the tab object has been activated.
        base.Awake();
    }

    /// <summary>
    /// Called when this objects it's enabled
    /// </summary>
    protected override void Initialize()
    {
        // Activation must happen here because ShowView only starts its coroutines when the object
        // is already active.
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Called when this object it's disabled
    /// </summary>
    protected override void DeInitialize()
    {
        // Runs at the end of the close coroutine, after the close animation has finished.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Tab show animation routine
    /// </summary>
    /// <param name="target"> UIView this tab view</param>
    protected virtual IEnumerator ShowViewAnim(UIView target)
    {
        yield return 0;
    }

    /// <summary>
    /// Tab close animation routine
    /// </summary>
    /// <param name="target"> UIView this tab view</param>
    protected virtual IEnumerator CloseViewAnim(UIView target)
    {
        yield return 0;
    }

    /// <summary>
    /// Show or Hide this view
    /// </summary>
    /// <param name="status">true for show, false for hide</param>
    public void OnTabStatusChange(bool status)
    {
        // True shows the tab and false hides it, each with its own overridable animation.
        if (status)
        {
            OnShowTab();
        }
        else
        {
            OnCloseTab();
        }
    }

    /// <summary>
    /// Show this tab view with an animation override ShowViewAnim to define a custom behaviour.
    /// </summary>
    public virtual void OnShowTab()
    {
        ShowView(ShowViewAnim);
    }

    /// <summary>
    /// Hide this tab view with an animation override CloseViewAnim to define a custom behaviour.
    /// </summary>
    public virtual void OnCloseTab()
    {
        CloseView(CloseViewAnim);
    }
}
