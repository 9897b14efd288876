using UnityEngine;
using System.Collections;

/// <summary>
/// Base class for scene views, shows the view and activates the season UI on start
/// </summary>
public class UISceneView : UIView
{
    /// <summary>
    /// Shows this view and activates the season UI
    /// </summary>
    protected virtual void Start()
    {
        // Shown on start with no Initialize side effect, since the base Initialize does nothing.
        ShowView(ShowViewAnim);
        ActiveSeasonUI();
    }

    /// <summary>
    /// Template Coroutine internal override it to define show custom animation
    /// </summary>
    /// <param name="view">Tab view object</param>
    protected virtual IEnumerator ShowViewAnim(UIView view)
    {
        yield return 0;
    }
    
    /// <summary>
    /// Only decorations under this view's parent are searched, and inactive ones are included so
    /// hidden season items can be switched on.
    /// </summary>
    protected virtual void ActiveSeasonUI()
    {        
		if (MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar == (int)TrackSeasonSubItem.Hallowen)
        {
            // Items are only ever switched on here, never off, so a season's UI stays on until
            // something else hides it.
            SeasonUI[] items = CacheTransform.parent.GetComponentsInChildren<SeasonUI>(true);
            foreach (SeasonUI item in items)
            {
                if (item.Type == SeasonUIType.Hallowen)
                {
                    item.gameObject.SetActive(true);
                }
            }

        }       
		else if (MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar == (int)TrackSeasonSubItem.Valentine)
        {
            SeasonUI[] items = CacheTransform.parent.GetComponentsInChildren<SeasonUI>(true);
            foreach (SeasonUI item in items)
            {
                if (item.Type == SeasonUIType.Valentine)
                {
                    item.gameObject.SetActive(true);
                }
            }
        }
    }
}
