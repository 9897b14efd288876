using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base class for users interface windows
/// </summary>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CanvasGroup))]
public class UIView : MonoBehaviour
{
    /// <summary>
    /// A custom animation receives the view it animates and is awaited before the animator wait
    /// starts.
    /// </summary>
    public delegate IEnumerator AnimationCoroutine(UIView target);

    /// <summary>
    /// Cached RectTransform
    /// </summary>
    [HideInInspector]
    public RectTransform CacheTransform;

    /// <summary>
    /// Cached go
    /// </summary>
    [HideInInspector]
    public GameObject CacheGameObject;

    /// <summary>
    /// CanvasGroup component
    /// </summary>
    [HideInInspector]
    public CanvasGroup Group;

    protected Animator ViewAnimator; 

    /// <summary>
    /// Get the component and initialize things
    /// </summary>
    protected virtual void Awake()
    {
        CacheTransform = transform as RectTransform;
        CacheGameObject = gameObject;
        Group = GetComponent<CanvasGroup>();
		// RequireComponent normally supplies the Animator; adding one here covers objects where it
		// is missing.
		ViewAnimator = GetComponent<Animator>();
		if(ViewAnimator == null){
			ViewAnimator = CacheGameObject.AddComponent<Animator>();
		}
    }

    /// <summary>
    /// Initialize the subview and their events
    /// </summary>
    protected virtual void Initialize()
    {
    }

    /// <summary>
    /// DeInitialize the subview and their events
    /// </summary>
    protected virtual void DeInitialize()
    {
    }

    /// <summary>
    /// Generic show coroutine
    /// </summary>
    /// <param name="anim">custom animation</param>
    protected IEnumerator ShowCoroutine(AnimationCoroutine anim)
    {
        // The custom coroutine runs to completion before the animator state is checked.
        if (anim != null)
        {
            yield return StartCoroutine(anim(this));
        }

        // Waits while the current state on layer 0 is still in its first play: normalized time
        // counts plays, so 1 is its end whatever its length in seconds.
        while (ViewAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return 0;
        }

        // Views without a controller skip the trigger and just finish.
        if (ViewAnimator.runtimeAnimatorController != null)
        {
            ViewAnimator.SetTrigger("Idle");
        }
    }

    /// <summary>
    /// Generic close coroutine
    /// </summary>
    /// <param name="anim">custom animation</param>
    protected IEnumerator CloseCoroutine(AnimationCoroutine anim)
    {
        if (anim != null)
        {
            yield return StartCoroutine(anim(this));
        }

        while (ViewAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return 0;
        }

        // Deactivation happens only after both animations are done, so a deactivated object never
        // cuts its own close animation short.
        DeInitialize();

        if (ViewAnimator.runtimeAnimatorController != null)
        {
            ViewAnimator.SetTrigger("Exit");
        }
    }

    /// <summary>
    /// This method must be overrided to recieve notification results
    /// </summary>
    /// <param name="sender">Notification view</param>
    /// <param name="option">Notification response</param>
    public virtual void OnNotificationResult(UINotificationView sender, int option)
    {
    }

    /// <summary>
    /// Start show view coroutine
    /// </summary>
    /// <param name="anim">Animation routine will played as a coroutine</param>
    public void ShowView(AnimationCoroutine anim = null)
    {
        // Initialize runs first so the activeSelf check below sees the object activated by
        // subclasses.
        Initialize();

        if (gameObject.activeSelf)
        {
            // Stops a pending show or close so a later call wins and a close cannot deactivate a
            // view that is being shown again.
            StopAllCoroutines();

            if (ViewAnimator.runtimeAnimatorController != null)
            {
                ViewAnimator.SetTrigger("Show");
            }
            StartCoroutine(ShowCoroutine(anim));
        }
    }

    /// <summary>
    /// Start close view coroutine
    /// </summary>
    /// <param name="anim">Animation will played as a coroutine</param>
    public void CloseView(AnimationCoroutine anim = null)
    {
        // An inactive view is already hidden, so nothing is started.
        if (gameObject.activeSelf)
        {
            StopAllCoroutines();

            if (ViewAnimator.runtimeAnimatorController != null)
            {
                ViewAnimator.SetTrigger("Close");
            }
            StartCoroutine(CloseCoroutine(anim));
        }
    }
}
