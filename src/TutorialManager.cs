/*
 * Drives the on-screen tutorial graphics: a hand that sweeps across the screen to show a swipe,
 * concentric circles that pulse to show a double tap, and a way to hide the tutorial elements and
 * later bring them back as they were. Most animation runs on real time, through WaitForRealSeconds
 * or iTween's ignoretimescale, so it keeps playing when Time.timeScale is zero. Hand sweeps chain
 * through iTween's onComplete callback and keep repeating while currentStep and currentStage still
 * call for them. The step is held as a string and compared against fixed names.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoSingleton<TutorialManager>
{
	public UILabel textObject;
	public UILabel tapToSkip;
	public GameObject doubleTapLabel;
	public GameObject instructionsHandDoubleTap;
	public UISprite innerCircle;
	public UISprite middleCircle;
	public UISprite outerCircle;
	public GameObject instructionsHand;
	public GameObject instructionsArrow;
	public GameObject swipeBackground;
	public GameObject tutorialBackground;
	public GameObject blackBackground;
	public GameObject garageButton;
	public GameObject coinsGroup;
	public GameObject mask;
	public GameObject mask2;
	public GameObject garageMask;
	public UISprite garageButtonBackground;
	public UISprite garageButtonIcon;
	public GameObject startRaceButton;
	public UISprite endlessRaceButtonSprite;
	public UILabel endlessRaceButtonLabel;
	public UISprite timeAttackRaceButtonSprite;
	public UILabel timeAttackRaceRaceButtonLabel;
	public GameObject upgradeButton;
	public GameObject upgradeCoinButton;
    public bool tutorialCrashModeDone = false;
    public bool canMoveCar = false;
    public string currentStep;
    public bool firstRampTrigger = false;
    public bool firstRampPassed = false;
    float distanceBack = 0f;
    public GameObject gameplayMask;
    public GameObject crashMeter;
    IEnumerator doubleTapAnimation;
    UISpriteAnimation doubleAnim;
    public enum TutorialStage{None, Gameplay, Gameover, Stunt};
    public TutorialStage currentStage = TutorialStage.None;
    public static bool showGarageTutorial = false;
    /// <summary>
    /// Holds the active state of each element as recorded by HideTutorialElements, and
    /// ShowTutorialElements reads it back. It stays null until the first hide.
    /// </summary>
    bool[] activatedTutorialElements;
    public bool showTutorial = false;

    public override void Init()
	{
	}

    /// <summary>
    /// Shifts the depth of every active UISprite on obj and its children by the given amount; for
    /// example a sprite at depth 5 with Add and 10 ends at 15, and Remove with 10 brings it back.
    /// Any other operation string leaves depths unchanged.
    /// </summary>
    void ObjectSpriteDepth(GameObject obj, int depth, string operation)
    {
        foreach (UISprite itemRenderer in obj.transform.GetComponentsInChildren<UISprite>())
        {
            if (operation.Equals("Add"))
            {
                itemRenderer.depth += depth;
            }else if(operation.Equals("Remove"))
            {
                itemRenderer.depth -= depth;
            }
        }
    }
    /// <summary>
    /// The three collision callbacks only log the other object's name.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        Debug.Log("name " + col.transform.name);
    }
    private void OnCollisionStay(Collision col)
    {
        Debug.Log("name " + col.transform.name);
    }
    private void OnCollisionExit(Collision col)
    {
        Debug.Log("name " + col.transform.name);
    }
    void ActivateTutorialUI()
    {
    
    }

	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Runs until stopped from outside. Each frame it takes 0.5 from the car's distance and
    /// totalDistance and adds 0.5 to distanceBack, so after four frames distanceBack has grown by
    /// 2. The step is per frame, so the rate follows the frame rate.
    /// </summary>
    IEnumerator MoveBack()
    {
        while (true)
        {
            Debug.Log("moving");
            GameManager.car.distance -= 0.5f;
            GameManager.car.totalDistance -= 0.5f;
            distanceBack += 0.5f;

            yield return null;
        }
    }

    /// <summary>
    /// Plays doubleAnim at 8 frames per second for half a real second, then hands over to
    /// DoubleTapAnimationStop. That coroutine pauses the animation for a second and starts this one
    /// again, so the pair cycles every 1.5 seconds until its coroutines are stopped.
    /// </summary>
    IEnumerator DoubleTapAnimation()
    {
        
        doubleAnim.framesPerSecond = 8;

        yield return StartCoroutine(WaitForRealSeconds(0.5f));
        StartCoroutine(DoubleTapAnimationStop());

        yield return null;
    }

    /// <summary>
    /// Loops over one pulse of the circles: inner circle full for 0.15 s, all hidden for 0.1 s,
    /// then CircleStep1v2 to CircleStep8v2 each held 0.05 s, and CircleStep9v2, which hides
    /// everything, held 1 s. One cycle lasts 1.65 s of real time plus a frame.
    /// </summary>
    IEnumerator DoubleTapAnimationNew()
    {
        while (true)
        {
            innerCircle.alpha = 1f;
            middleCircle.alpha = 0f;
            outerCircle.alpha = 0f;

            yield return StartCoroutine(WaitForRealSeconds(0.15f));

            innerCircle.alpha = 0f;
            middleCircle.alpha = 0f;
            outerCircle.alpha = 0f;
            yield return StartCoroutine(WaitForRealSeconds(0.1f));

            CircleStep1v2();

            yield return StartCoroutine(WaitForRealSeconds(0.05f));

            CircleStep2v2();

            yield return StartCoroutine(WaitForRealSeconds(0.05f));

            CircleStep3v2();

            yield return StartCoroutine(WaitForRealSeconds(0.05f));

            CircleStep4v2();

            yield return StartCoroutine(WaitForRealSeconds(0.05f));

            CircleStep5v2();

            yield return StartCoroutine(WaitForRealSeconds(0.05f));

            CircleStep6v2();

            yield return StartCoroutine(WaitForRealSeconds(0.05f));

            CircleStep7v2();

            yield return StartCoroutine(WaitForRealSeconds(0.05f));

            CircleStep8v2();

            yield return StartCoroutine(WaitForRealSeconds(0.05f));

            CircleStep9v2();

            yield return StartCoroutine(WaitForRealSeconds(1f));
            yield return null;
        }
    }

    /// <summary>
    /// CircleStep1 to CircleStep7 set an alpha pattern that moves from the inner circle outward,
    /// one ring brightening as the previous one dims, and ends with all three hidden.
    /// </summary>
    void CircleStep1()
    {
        innerCircle.alpha = 1f;
        middleCircle.alpha = 0.3f;
        outerCircle.alpha = 0f;
    }

    void CircleStep2()
    {
        innerCircle.alpha = 0.6f;
        middleCircle.alpha = 0.6f;
        outerCircle.alpha = 0.3f;
    }

    void CircleStep3()
    {
        innerCircle.alpha = 0.3f;
        middleCircle.alpha = 1f;
        outerCircle.alpha = 0.6f;
    }

    void CircleStep4()
    {
        innerCircle.alpha = 0f;
        middleCircle.alpha = 0.6f;
        outerCircle.alpha = 1f;
    }

    void CircleStep5()
    {
        innerCircle.alpha = 0f;
        middleCircle.alpha = 0.3f;
        outerCircle.alpha = 0.6f;
    }

    void CircleStep6()
    {
        innerCircle.alpha = 0f;
        middleCircle.alpha = 0f;
        outerCircle.alpha = 0.3f;
    }

    void CircleStep7()
    {
        innerCircle.alpha = 0f;
        middleCircle.alpha = 0f;
        outerCircle.alpha = 0f;
    }

    /// <summary>
    /// The v2 patterns fill the circles from the inside out, inner first, then middle and outer.
    /// They then fade them in the same inner-to-outer order until all three are hidden.
    /// </summary>
    void CircleStep1v2()
    {
        innerCircle.alpha = 0.6f;
        middleCircle.alpha = 0f;
        outerCircle.alpha = 0f;
    }

    void CircleStep2v2()
    {
        innerCircle.alpha = 1f;
        middleCircle.alpha = 0.3f;
        outerCircle.alpha = 0f;
    }

    void CircleStep3v2()
    {
        innerCircle.alpha = 1f;
        middleCircle.alpha = 0.6f;
        outerCircle.alpha = 0f;
    }

    void CircleStep4v2()
    {
        innerCircle.alpha = 1f;
        middleCircle.alpha = 0.6f;
        outerCircle.alpha = 0.3f;
    }

    void CircleStep5v2()
    {
        innerCircle.alpha = 0.6f;
        middleCircle.alpha = 0.6f;
        outerCircle.alpha = 0.3f;
    }

    void CircleStep6v2()
    {
        innerCircle.alpha = 0.3f;
        middleCircle.alpha = 0.3f;
        outerCircle.alpha = 0.3f;
    }

    void CircleStep7v2()
    {
        innerCircle.alpha = 0f;
        middleCircle.alpha = 0.3f;
        outerCircle.alpha = 0.3f;
    }

    void CircleStep8v2()
    {
        innerCircle.alpha = 0f;
        middleCircle.alpha = 0f;
        outerCircle.alpha = 0.3f;
    }

    void CircleStep9v2()
    {
        innerCircle.alpha = 0f;
        middleCircle.alpha = 0f;
        outerCircle.alpha = 0f;
    }

    IEnumerator DoubleTapAnimationStop()
    {
        doubleAnim.framesPerSecond = 0;

        yield return StartCoroutine(WaitForRealSeconds(1f));
        StartCoroutine(DoubleTapAnimation());

        yield return null;
    }

    /// <summary>
    /// Waits by polling Time.realtimeSinceStartup once per frame, so Time.timeScale has no effect
    /// on it. A time of zero or less ends at once without yielding.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Each sweep ends by calling this method again through onComplete, so the hand repeats its
    /// two-second sweep as long as the step and stage match. Once currentStep changes or
    /// currentStage leaves Gameplay, no new tween starts and the loop stops. The z coordinate comes
    /// from this manager's transform, not the hand's.
    /// </summary>
    void OnCompleteCallback()
    {
        // The hand's y goes back to 0 first; the up and down sweeps below then set their own start.
        instructionsHand.transform.localPosition = new Vector3(instructionsHand.transform.localPosition.x, 
            0f, 
            transform.localPosition.z);

        // SwipeRight starts the hand at x -284 and moves it to 284; SwipeLeft below is the mirror
        // image.
        if (currentStep == "SwipeRight" && currentStage == TutorialStage.Gameplay) 
        {
            instructionsHand.transform.localPosition = new Vector3(-284f, 
                instructionsHand.transform.localPosition.y, 
                transform.localPosition.z);
            
            iTween.MoveTo(instructionsHand, iTween.Hash("x", 284f, 
                "time", 2, 
                "isLocal", true, 
                "onComplete", "OnCompleteCallback", 
                "onCompleteTarget", this.gameObject, 
                "ignoretimescale", true));
        }

        if (currentStep == "SwipeLeft" && currentStage == TutorialStage.Gameplay) 
        {
            instructionsHand.transform.localPosition = new Vector3(284f, 
                instructionsHand.transform.localPosition.y, 
                transform.localPosition.z);
            
            iTween.MoveTo(instructionsHand, iTween.Hash("x", -284f, 
                "time", 2, 
                "isLocal", true, 
                "onComplete", "OnCompleteCallback", 
                "onCompleteTarget", this.gameObject, 
                "ignoretimescale", true));
        }

        // SwipeUp and DoubleJumpInput share the same upward sweep, from y -284 to 284 with x
        // centred.
        if (currentStep == "SwipeUp" || currentStep == "DoubleJumpInput") 
        {
            if (currentStage == TutorialStage.Gameplay) 
            {
                instructionsHand.transform.localPosition = new Vector3(0f, 
                    -284f, 
                    transform.localPosition.z);

                iTween.MoveTo(instructionsHand, iTween.Hash("y", 284f, 
                    "time", 2, 
                    "isLocal", true, 
                    "onComplete", "OnCompleteCallback", 
                    "onCompleteTarget", this.gameObject, 
                    "ignoretimescale", true));
            }
        }

        // These four steps all show a downward sweep from y 284 to -284.
        if (currentStep == "SmashBarricades" 
            || currentStep == "SmashCrates" 
            || currentStep == "MeterAlmostFull"
            || currentStep == "SmashBarrel") 
        {
            if (currentStage == TutorialStage.Gameplay) 
            {
                instructionsHand.transform.localPosition = new Vector3(0f, 
                    284f, 
                    transform.localPosition.z);

                iTween.MoveTo(instructionsHand, iTween.Hash("y", -284f, 
                    "time", 2, 
                    "isLocal", true, 
                    "onComplete", "OnCompleteCallback", 
                    "onCompleteTarget", this.gameObject, 
                    "ignoretimescale", true));
            }
        }
    }

    /// <summary>
    /// Snaps the hand back to identity rotation and tilts it to 50 degrees about x over half a
    /// second, then calls itself again. The hand keeps nodding until its tweens are stopped.
    /// </summary>
    void OnCompleteCallbackRotation()
    {
        instructionsHand.transform.rotation = Quaternion.identity;
        iTween.RotateTo(instructionsHand, iTween.Hash("x", 50f, 
            "time", 0.5f, 
            "islocal", true, 
            "onComplete", "OnCompleteCallbackRotation", 
            "onCompleteTarget", this.gameObject,
            "ignoretimescale", true));
    }
    /// <summary>
    /// Records each element's active state before hiding it, so ShowTutorialElements can restore
    /// exactly what was visible. A second call before a show records the already hidden state, and
    /// the later show then leaves everything hidden.
    /// </summary>
    public void HideTutorialElements()
    {
        activatedTutorialElements = new bool[6];
        
        activatedTutorialElements[0] = textObject.gameObject.activeSelf;
        activatedTutorialElements[1] = tutorialBackground.activeSelf;
        activatedTutorialElements[2] = instructionsHand.activeSelf;
        activatedTutorialElements[3] = instructionsArrow.activeSelf;
        activatedTutorialElements[5] = instructionsHandDoubleTap.activeSelf;
        
        textObject.gameObject.SetActive(false);
        tutorialBackground.SetActive(false);
        instructionsHand.SetActive(false);
        instructionsArrow.SetActive(false);
        instructionsHandDoubleTap.SetActive(false);
    }
    /// <summary>
    /// Calling this before any HideTutorialElements finds the array null and throws.
    /// </summary>
    public void ShowTutorialElements()
    {
        textObject.gameObject.SetActive(activatedTutorialElements[0]);
        tutorialBackground.SetActive(activatedTutorialElements[1]);
        instructionsHand.SetActive(activatedTutorialElements[2]);
        instructionsArrow.SetActive(activatedTutorialElements[3]);
        instructionsHandDoubleTap.SetActive(activatedTutorialElements[5]);
    }

    /// <summary>
    /// Adds a new UISpriteAnimation on every call, looping sprites whose names start with prefix.
    /// Calling it twice on the same object leaves two animations.
    /// </summary>
    void UISpriteAnimateObject(GameObject g, string prefix, int framesPerSecond)
    {
        UISpriteAnimation anim = g.AddComponent<UISpriteAnimation>();
        anim.framesPerSecond = framesPerSecond;
        anim.namePrefix = prefix;
        anim.loop = true;
    }

    public float tutorialReturnTime()
    {
        return Time.timeSinceLevelLoad;
    }
}
