/*
 * Drives a racing car as a state machine with Start Race, Drive, Burned and Stopped states; Drive
 * runs track position, lane switching, wheel and effect updates each frame through virtual hooks
 * that subclasses fill. Swipes arrive through ProcessSwipeDirection and become lane changes or
 * jumps. A jump runs as a coroutine started by name that lifts the stunt transform along a curve,
 * raycasts down for obstacles to count toward missions, and then starts the landing coroutine that
 * bounces the body back. During jumps the car also writes AlratorCamera.yOffset so the camera
 * rises with it.
 */
using UnityEngine;
using System.Collections;

public class BaseCar : FiniteStateMachine
{
    public Animator anim;
	public Transform carChild;
	public Transform bodyRootTransform;
	public Transform stuntTransform;
	public Transform driftingTransform;

	/// <summary>
	/// Jump lift over normalized time: 0 at both ends, peaking at 1.25 at the midpoint.
	/// </summary>
	protected static AnimationCurve jumpAnimationCurve = new AnimationCurve(
            new Keyframe(0, 0, 0, 0),
			new Keyframe(.5f, 1.25f),
			new Keyframe(1, 0, -5, 0));

	/// <summary>
	/// Shadow scale during a jump: 1 on the ground, shrinking to 0.75 at the peak.
	/// </summary>
	private static AnimationCurve jumpShadowAnimationCurve = new AnimationCurve(
            new Keyframe(0, 1, 0, -2),
			new Keyframe(.5f, 0.75f),
			new Keyframe(1, 1, 2, 0));

	/// <summary>
	/// Landing bounce over 2 time units: it dips to -0.1, rises to 0.025 and settles at 0, scaled
	/// by bounceAmplitude.
	/// </summary>
	private static AnimationCurve bounceCurve = new AnimationCurve(new Keyframe(0, 0, 0, -0.5f), new Keyframe(0.5f, -0.1f),
                                        new Keyframe(1.25f, 0.025f), new Keyframe(2, 0));

    public FloatSDInterpolator speedI = new FloatSDInterpolator();
    public float speed = 15;

    public const float CRASH_FILL_INCREMENT = .05f;
    public const float BASE_SPEED = 15;
    public const float BASE_ACCELERATION = 5;

    public AudioClip engineSound;
    
    [System.NonSerialized]
    public float maxSpeed = 15;
    
    public const float LANE_SWICTH_DURATION = 0.25f;
    public float bounceAmplitude = 1;
    /// <summary>
    /// Lane position from -1 to 1; the target moves in whole steps while the value eases with
    /// smoothTime set to handling in Start.
    /// </summary>
    public FloatSDInterpolator lane = new FloatSDInterpolator();
    [System.NonSerialized]
    public FloatSDInterpolator laneHeight = new FloatSDInterpolator(0.1f);

    /// <summary>
    /// Each frame's lane movement is added to this value and eased back, yawing driftingTransform
    /// while a lane change runs.
    /// </summary>
    protected FloatSDInterpolator laneSwitchDrift = new FloatSDInterpolator();
    protected FloatSDInterpolator laneSwitchDriftBounce = new FloatSDInterpolator();

    public FloatSDInterpolator boost = new FloatSDInterpolator();
    protected FloatSDInterpolator stuntTransformHeight = new FloatSDInterpolator(0.125f);

    public Vector3 tireRotationOffset;
    protected UpgradeManager upgradeManager;
    
    [System.NonSerialized]
    public TrackSegment currentTrackSegment;
    [System.NonSerialized]
    public TrackSegment previousTrackSegment;

    [System.NonSerialized]
    public int currentLoftIndex;

    protected bool currentLoftSwapped;
    
    [System.NonSerialized]
    public float distance;
    
    [System.NonSerialized]
    public float totalDistance;
    
    protected float trackDrift;

    [System.NonSerialized]
    public TrackSegmentStunt trackSegmentStunt;

    protected float speedVel;
	
	public float megaAlratorYFix;
    protected float totalSpeed;

    protected bool boostEnabled;

    public CarUserInput userInput;
    protected AnimationCurve jumpRotationAnimationCurve;
    public SimpleDelegate landDelegate;
    public Collider previousRayCastCollider;

    Color _color = Color.white;
    public Color color
    {
        get { return _color; }
        set
        {
            _color = value;
        }
    }

    float _lightIntensity = 1;
    /// <summary>
    /// Setting it writes _LightIntensity on the material of every child renderer, inactive ones
    /// included; Renderer.material gives each renderer its own material instance.
    /// </summary>
    public float lightIntensity
    {
        get { return _lightIntensity; }
        set
        {
            _lightIntensity = value;

            foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
                renderer.material.SetFloat("_LightIntensity", value);
        }
    }

    /// <summary>
    /// Write-only: enables or disables every child renderer, inactive objects included.
    /// </summary>
    public bool renderersActive
    {
        set { foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true)) renderer.enabled = value; }
    }

	/// <value>The acceleration.</value>
	public float acceleration
    {
        get
        {
            return BASE_ACCELERATION;
        }
    }

	public float crash
	{
		get
		{
            return CRASH_FILL_INCREMENT;
        }
	}

    public float handling
    {
        get
        {
            return 0.145f;
        }
    }

    /// <summary>
    /// Built per instance because the landing tilt scales with bounceAmplitude. The stunt
    /// transform's height from the scene is kept as the rest height that race start and landing
    /// restore.
    /// </summary>
    protected virtual void Awake()
    {
        jumpRotationAnimationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(.2f, -25),
                                                        new Keyframe(1, 30 * bounceAmplitude, 0, -5 * bounceAmplitude));
        
        stuntTransformDefaultHeight = stuntTransform.localPosition.y;
        stuntTransformHeight.value = stuntTransformHeight.targetValue = stuntTransformDefaultHeight;
    }
    
    /// <summary>
    /// With handling at 0.145, lane eases with 0.145, and the drift interpolators get 0.145 × 0.25
    /// ≈ 0.036 and 0.145 × 1.25 ≈ 0.181.
    /// </summary>
    protected virtual void Start()
    {
		userInput = GetComponent<CarUserInput>();

        lane.smoothTime = handling;
        
        laneSwitchDrift = new FloatSDInterpolator(0, handling * LANE_SWICTH_DURATION);
        laneSwitchDriftBounce = new FloatSDInterpolator(0, handling * 1.25f);

        lightIntensity = 1;

        InitEffects();
    }

    /// <summary>
    /// Only Drive has a per-frame update; the other states act on entry or do nothing.
    /// </summary>
    public override void SetupStates()
    {
        AddState(new State("Start Race", StartRaceOnEnter));
        
        AddState(new State("Drive", null, StateDriveOnUpdate));
        AddState(new State("Burned", StateBurnedOnEnter));
        AddState(new State("Stopped"));
    }

    public void StartRace()
    {
        SetState("Start Race");
    }

    /// <summary>
    /// Fades the engine audio on carChild instead of cutting it.
    /// </summary>
    public void Stop()
    {
        SetState("Stopped");
        AudioManager.FadeOutAudioSource(carChild.GetComponent<AudioSource>());
    }
    
    /// <summary>
    /// Clears any pose left from an earlier jump: stunt height back to rest, rotations reset, boost
    /// at 0 with no blend, and a starting speed of 10.
    /// </summary>
    protected virtual void StartRaceOnEnter()
    {
        startTime = Time.time;

        speed = 10;

        stuntTransformHeight.value = stuntTransformHeight.targetValue = stuntTransformDefaultHeight;
        stuntTransform.localRotation = Quaternion.identity;
        shadowTransform.localRotation = Quaternion.identity;

        boost.value = boost.targetValue = 0;
    }

    private float startTime;

    protected virtual void StateDriveOnUpdate()
    {
        TrackPositionUpdate();
        LaneSwitchUpdate();
        WheelsUpdate(speed);
        EffectsAndVisualsUpdate();
    }

    private void StateBurnedOnEnter()
    {
        color = Color.black;
    }
	
    /// <summary>
    /// Boost eases to 0 over LANE_SWICTH_DURATION.
    /// </summary>
    protected virtual void DisableBoost()
    {	
        boostEnabled = false;

        boost.SetTargetVale(0, LANE_SWICTH_DURATION);
    }
	
	protected float stuntTransformDefaultHeight;

	protected int jumpCount;
	protected bool jumping;
	protected bool landing;
    
    /// <summary>
    /// A jump triggered from outside that can start mid-air: it restarts the coroutine and leaves
    /// jumpCount at 0, so a swipe jump is still allowed afterwards. It is ignored in the Crash
    /// state.
    /// </summary>
    public void Jump(int height)
    {
        if (currentState == States["Crash"])
            return;

        // Start and stop both use the name; StopCoroutine with a name only stops coroutines that
        // were started by that name.
        StopCoroutine("JumpCoroutine");
        
        jumpCount = 0;

		jumpSpeed = 1.25f;

        StartCoroutine("JumpCoroutine" , height);
    }

    /// <summary>
    /// Casts up from pos along the stunt's up axis; the first hit whose name matches is counted
    /// once.
    /// </summary>
    public void CheckSlideCollisions(Vector3 pos)
    {
        RaycastHit[] hitCheck = Physics.RaycastAll(pos ,stuntTransform.up);
        // Only one obstacle is counted per clear. The jump and the slide (Car.EnableSlide) each
        // reset the collider at their start.
        if( previousRayCastCollider == null)
        {
            for (int i = 0; i < hitCheck.Length && previousRayCastCollider == null; i++)
            {
                if(hitCheck[i].collider.gameObject.name.Contains("VallaAlta"))
                {
                    UserDataManager.globalTriggerData.vallaAltaSlide++;
                    MissionManager.Instance.UpdateCompletionStatus();
                    previousRayCastCollider = hitCheck[i].collider;
                }
                else if (hitCheck[i].collider.gameObject.name.Contains("BeachSign"))
                {
                    UserDataManager.globalTriggerData.slideBeachSign++;
                    MissionManager.Instance.UpdateCompletionStatus();
                    previousRayCastCollider = hitCheck[i].collider;
                }
            }
        }
      
    }

    /// <summary>
    /// Casts straight down from pos; tags narrow the hit before names are checked, and in the
    /// PhysicsGroup case the first child's name is read as well.
    /// </summary>
    private void CheckJumpCollisions(Vector3 pos)
    {
        RaycastHit[] hitCheck = Physics.RaycastAll(pos ,-Vector3.up);
        if (previousRayCastCollider == null) 
        {
            for (int i = 0; i < hitCheck.Length && previousRayCastCollider == null; i++)
            {
                if(hitCheck[i].collider.name.Contains("Tacos"))
                {
                    UserDataManager.globalTriggerData.jumpedTacos++;
                    MissionManager.Instance.UpdateCompletionStatus();
                    previousRayCastCollider = hitCheck[i].collider;
                }       
                else if (hitCheck[i].collider.CompareTag("PhysicsGroup"))
                {
                    if (hitCheck[i].collider.transform.GetChild(0).name.Contains("valla baja"))
                    {
                        UserDataManager.globalTriggerData.jumpedVallaBaja++;
                        MissionManager.Instance.UpdateCompletionStatus();
                        previousRayCastCollider = hitCheck[i].collider;
                    }
                    else if (hitCheck[i].collider.gameObject.name.Contains("MayanCalendar"))
                    {
                        UserDataManager.globalTriggerData.jumpedMayanCalendar++;
                        MissionManager.Instance.UpdateCompletionStatus();
                        previousRayCastCollider = hitCheck[i].collider;
                    }
                    else if (hitCheck[i].collider.gameObject.name.Contains("JetSki"))
                    {
                        UserDataManager.globalTriggerData.jumpedJetSki++;
                        MissionManager.Instance.UpdateCompletionStatus();
                        previousRayCastCollider = hitCheck[i].collider;
                    }
                }
                else if (hitCheck[i].collider.CompareTag("NPCCar"))
                {
                    Debug.Log("Jumping over something ");
                    if (hitCheck[i].collider.gameObject.name.Contains("vocho"))
                    {
                        UserDataManager.globalTriggerData.jumpedVochos++;
                        MissionManager.Instance.UpdateCompletionStatus();
                        previousRayCastCollider = hitCheck[i].collider;
                    }
                    if (hitCheck[i].collider.gameObject.name.Contains("jetta"))
                    {
                        UserDataManager.globalTriggerData.jumpedJettas++;
                        MissionManager.Instance.UpdateCompletionStatus();
                        previousRayCastCollider = hitCheck[i].collider;
                    }
                }
            }
        }
     
    }

    /// <summary>
    /// jumpTime runs up to 0.95 at jumpSpeed per second, so at 1.25 a jump lasts about 0.76 s.
    /// Height is the start height fading to 0 plus the curve scaled by 1 + jumpHeight/3: jumpHeight
    /// 0 peaks at 1.25 and jumpHeight 3 at about 2.5.
    /// </summary>
    IEnumerator JumpCoroutine(float jumpHeight)
    {
        jumping = true;

        // A new jump cuts short any landing bounce and resets the body pose that bounce was
        // moving.
        StopCoroutine("LandCoroutine");

        bodyRootTransform.localEulerAngles = Vector3.zero;
        bodyRootTransform.localPosition = Vector3.zero;

        DisableFloorSparks();

        float startHeight = stuntTransform.localPosition.y;
        Vector3 prevJumpPosition = stuntTransform.position;
        // Cleared so that this jump can count one new obstacle.
        previousRayCastCollider = null;
        for (float jumpTime = 0; jumpTime <= 0.95f; jumpTime += Time.deltaTime * jumpSpeed)
        {
            float bodyHeight = Mathf.Lerp(startHeight, 0, jumpTime);

            // The camera lift follows the same curve times 8 times boost, so without boost the
            // camera does not rise.
            AlratorCamera.yOffset = bodyHeight * jumpAnimationCurve.Evaluate(jumpTime) * 8 * boost.cachedValue;

            stuntTransformHeight.value = stuntTransformHeight.targetValue = bodyHeight + jumpAnimationCurve.Evaluate(jumpTime) * (1 + jumpHeight * 0.3333f);
			
			shadowTransform.localScale = Vector3.one * jumpShadowAnimationCurve.Evaluate(jumpTime);

            // Four samples per frame, the current position and three between the previous and
            // current ones, so a fast frame cannot step over a thin obstacle.
            CheckJumpCollisions(stuntTransform.position);
            CheckJumpCollisions(Vector3.Lerp(prevJumpPosition ,stuntTransform.position ,0.25f));
            CheckJumpCollisions(Vector3.Lerp(prevJumpPosition, stuntTransform.position, 0.5f));
            CheckJumpCollisions(Vector3.Lerp(prevJumpPosition, stuntTransform.position, 0.75f));
            prevJumpPosition = stuntTransform.position;
            yield return null;
        }
        // Clearing jumpCount lets ControlUpAction jump again.
        jumpCount = 0;
        jumping = false;
        anim.SetBool("jump", jumping);
        StartCoroutine("LandCoroutine");
    }

    protected float jumpSpeed = 1.125f;

    /// <summary>
    /// Snaps the stunt back to rest, then bounces bodyRoot for 1 s, with bounceTime going from 0 to
    /// 2 at 2 per second.
    /// </summary>
    IEnumerator LandCoroutine()
    {
        stuntOnJump = false;
        landing = true;

        if (landDelegate != null)
            landDelegate();
        
        // Half the stunt's pitch at landing, scaled by bounceAmplitude, becomes the body's
        // starting tilt.
        float startBodyXRot = stuntTransform.localEulerAngles.x * 0.5f * bounceAmplitude;

        stuntTransformHeight.value = stuntTransformHeight.targetValue = stuntTransformDefaultHeight;

        stuntTransform.localEulerAngles = Vector3.zero;
		
		EnableFloorSparks();

        for (float bounceTime = 0; bounceTime <= 2; bounceTime += Time.deltaTime * 2)
        {
            // SmoothStep clamps its input, so the tilt is gone by bounceTime 0.5, a quarter second
            // in.
            bodyRootTransform.localEulerAngles = new Vector3(Mathf.Lerp(startBodyXRot, 0,
                        Mathf.SmoothStep(0, 1, bounceTime * 2)), 0, 0);

            bodyRootTransform.localPosition = new Vector3(0, bounceCurve.Evaluate(bounceTime) * bounceAmplitude, 0);
            
            yield return null;
        }

        // Reset to the exact rest pose, since the loop's last step can stop short of the curve's
        // end.
        bodyRootTransform.localEulerAngles = Vector3.zero;
        bodyRootTransform.localPosition = Vector3.zero;

        landing = false;
    }
    protected bool stuntOnJump = false;

    public GameObject caer;

    protected virtual void InitEffects()
    {
        
        // The landing effect is loaded from Resources, parented 0.2 above the stunt transform and
        // kept hidden until EnableFloorSparks.
        caer = (GameObject)Instantiate(Resources.Load("Effects/Regular/caer Dr"));
        caer.transform.parent = stuntTransform.transform;
        caer.transform.localPosition = new Vector3(0, 0.2f, 0);
        caer.SetActive(false);


        // yOffset is static and shared with the camera, so only a Car instance clears it.
        if(this is Car)
        {
            AlratorCamera.yOffset = 0;
        }



        DisableFloorSparks();
    }

    /// <summary>
    /// Plays the landing sound, shows the effect and restores the shadow scale that the jump curve
    /// shrank.
    /// </summary>
    protected void EnableFloorSparks()
    {

        AudioManager.PlaySFX("alrator_sfx_caida", carChild.gameObject, 1, 1, 0);


        caer.SetActive(true);

        shadowTransform.localScale = Vector3.one;
    }

    protected void DisableFloorSparks()
    {
        caer.SetActive(false);
    }

    public virtual void TrackPositionUpdate()
    {

    }

    /// <summary>
    /// prevLane is read before lane.updateValue steps the lane, so the difference is this frame's
    /// lane movement; it goes into drift once and into bounce doubled. A lane step of 0.1 adds 0.1
    /// to drift, up to 20 degrees of yaw, and 0.2 to bounce, up to -2 degrees of roll.
    /// </summary>
    public virtual void LaneSwitchUpdate()
    {
        float prevLane = lane.cachedValue;

        // Fraction of the current loft's length covered so far, used to sample the lane height.
        float relativeDistance = distance / currentTrackSegment.GetLength(currentLoftIndex);

        laneSwitchDrift.value += lane.updateValue - prevLane;
        laneSwitchDriftBounce.value += (lane.value - prevLane) * 2;

        // Lanes -1, 0 and 1 sit at x -1.25, 0 and 1.25.
        carChild.localPosition = new Vector3(lane.cachedValue * 1.25f, 0 + megaAlratorYFix, 0);
		driftingTransform.localEulerAngles = new Vector3(0, laneSwitchDrift.updateValue * 200 + trackDrift, 0);

        bodyRootTransform.localEulerAngles = new Vector3(0, 0, laneSwitchDriftBounce.updateValue * -10);

        // The lane, -1 to 1, is rounded and shifted to index 0 to 2 for the segment's lane
        // heights.
        laneHeight.targetValue = currentTrackSegment.GetLaneHeight(Mathf.RoundToInt(lane.cachedValue) + 1, relativeDistance);

        cachedTransform.Translate(new Vector3(0, laneHeight.updateValue, 0));
    }

    public void WheelsUpdate(float speed)
    {
    }

    public virtual void EffectsAndVisualsUpdate()
    {
		
    }

    //INPUT SYSTEM para cualquier plataforma
	public void ProcessSwipeDirection(ESwipeDirection direction)
	{
		switch(direction)
		{
			case ESwipeDirection.Up:
                ControlUpAction();
				break;
				
			case ESwipeDirection.Right:
				ControlRightAction();
				break;
				
			case ESwipeDirection.Down:
				ControlDownAction();
				break;
				
			case ESwipeDirection.Left:
				ControlLeftAction();
				break;
		}
	}

    /// <summary>
    /// Blocked while crashed, on Orange segments, or during a swipe jump: jumpCount 1 holds until
    /// JumpCoroutine finishes.
    /// </summary>
    protected virtual void ControlUpAction()
    {
        if (currentState.name == "Crash" || currentTrackSegment.type == ETrackSegmentType.Orange || jumpCount != 0)
            return;

        StopCoroutine("JumpCoroutine");
        
        jumpCount = 1;
        
        jumpSpeed = 1.25f;

        StartCoroutine("JumpCoroutine", 0);
    }

    /// <summary>
    /// Starts the turn animation only when a move is possible; at lane 1 the clamp keeps the target
    /// at 1.
    /// </summary>
    protected virtual void ControlRightAction()
    {
        if (lane.targetValue != 1)
        {
            anim.SetBool("rightMovement", true);
        }
        StartCoroutine("ResetLaneAnim");
        lane.targetValue = Mathf.Clamp(lane.targetValue + 1, -1, 1);
    }

    protected virtual void ControlDownAction()
    {
        
    }

    /// <summary>
    /// Clears both turn flags after five frames' worth of time, measured by the frame that started
    /// the wait.
    /// </summary>
    IEnumerator ResetLaneAnim()
    {
        yield return new WaitForSeconds(Time.deltaTime * 5);
        anim.SetBool("rightMovement", false);
        anim.SetBool("leftMovement", false);
    }

    protected virtual void ControlLeftAction()
    {
        if (lane.targetValue != -1)
        {
            anim.SetBool("leftMovement", true);
        }
        StartCoroutine("ResetLaneAnim");
        lane.targetValue = Mathf.Clamp(lane.targetValue - 1, -1, 1);
    }
    #region JumpControl

    #endregion
    public Transform shadowTransform;
}
