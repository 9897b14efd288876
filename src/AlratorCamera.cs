/*
 * Places the camera each frame by blending several rigs in LateUpdate: an orbiting garage view, a
 * race view that follows the target's lane at a polar offset set per segment, a wider boost view,
 * and a fixed placement taken from a segment camera. Blend weights come partly from static fields
 * that other code writes (boostWeight, shakeWeight, fixedWeight, yOffset), so every instance
 * shares them and Reset clears them. SetGarageCamera or SetRaceCamera must run before LateUpdate,
 * since both the garage and race rigs read targetTransform; Start calls SetRaceCamera for that. A
 * random shake is layered on last, scaled by boost and shakeWeight.
 */
using UnityEngine;
using System.Collections;

public class AlratorCamera : BaseCamera{

	public float zoom;
    /// <summary>
    /// A new random shake target is picked once more than 0.05 s has built up; between picks the
    /// current shake slerps toward it.
    /// </summary>
    private const float MAX_SHAKE_TIME = .05f;
    public static float boostWeight = 0;
    public static float shakeWeight = 0;
    /// <summary>
    /// Blend toward the fixed segment camera: 0 keeps the race rig, 1 uses the placement from
    /// SetFixed or UpdateFixed.
    /// </summary>
    public static FloatSDInterpolator fixedWeight = new FloatSDInterpolator(0);

    private float lastClickTime;
    public float laneFollowFactor = 1;
    
    /// <summary>
    /// Scales how far ahead the race rig aims; at 1 the aim point sits 2 units ahead of the target.
    /// </summary>
    public static float targetAheadOffssetWeight = 1;
    public static FloatSDInterpolator miniCrashFOV = new FloatSDInterpolator(0.125f);
    public static bool stopFollowing = false;
    /// <summary>
    /// Vertical lift shared with the car: BaseCar's jump writes it and AdjustYOffset ramps it; it
    /// is added to the race position and the race aim point.
    /// </summary>
    public static float yOffset = 0;

    /// <summary>
    /// 1 uses the garage orbit rig, 0 the race rig; SetGarageCamera and SetRaceCamera switch it
    /// outright with no blend.
    /// </summary>
    private float  garageWeight = 1;
    
    /// <summary>
    /// Garage orbit in the polar form RadialOffset reads: distance, height and angle in degrees.
    /// </summary>
    private float distance = 1.6f;
    private float height = 0.975f;
    private float angle = 195 ;

    private float targetAngle = 195;
    private float targetHeight = 0.975f;
    
    public FloatSDInterpolator upgradeGunCameraWeight = new FloatSDInterpolator(0.5f);

    private Transform targetTransform;
    /// <summary>
    /// Race aim point in target space: x follows the lane, so lane -1 with laneFollowFactor 1 gives
    /// -1.25, and z looks 2 units ahead, dropping to 0 as fixedWeight reaches 1.
    /// </summary>
    private Vector3 raceTargetOffset
    {
        get
        {   
             return new Vector3(GameManager.car.lane.cachedValue * 1.25f * laneFollowFactor, 1,2 *targetAheadOffssetWeight * (1-fixedWeight.cachedValue));
        }
    }
    private Vector3 garageTargetOffset
    {
        get
        {   
            return new Vector3(0, 0.25f, 0);
        }
    }

    private Vector3SDInterpolator segmentPositionInterpolator = new Vector3SDInterpolator();
    private FloatSDInterpolator segmentDodgeInterpolator = new FloatSDInterpolator();

    /// <summary>
    /// Boost rig: fixed distance 1.5 and height 1, but it keeps the angle the current segment asks
    /// for.
    /// </summary>
    private Vector3 boostPosition
    {
        get
        {
                return new Vector3(1.5f, 1, segmentPositionInterpolator.cachedValue.z);
        }
    }
	
	private float boostFOV = 60;
	private Quaternion fixedRotation = Quaternion.identity;
    
    private float fixedFOV = 60;
	private float shakeIntensity = 1;

    // Use this for initialization
    void Start()
    {
        SetRaceCamera();
    }


    private void OnEnable()
    {
        Car.OnFloatingAlrator += FloatingAlrator;
    }

    private void OnDisable()
    {
        Car.OnFloatingAlrator -= FloatingAlrator;
    }

    private Coroutine adjustYOffset;

    /// <summary>
    /// Raises yOffset toward 1 when active and lowers it toward 0 otherwise.
    /// </summary>
    public void FloatingAlrator(bool active)
    {
        // A raise and a lower running together would cancel each other out and never end.
        if (adjustYOffset != null) StopCoroutine(adjustYOffset);
        adjustYOffset = StartCoroutine(AdjustYOffset(active ? 1 : 0));
    }

    /// <summary>
    /// Moves yOffset 2 units per second, so going from 0 to 1 takes about half a second. The
    /// do-while always takes at least one step, even when yOffset already sits at the target.
    /// </summary>
    IEnumerator AdjustYOffset(float value)
    {
        do
        {
            if(value > 0)
            {
                yOffset += Time.deltaTime * 2;
            }
            else 
            {
                yOffset -= Time.deltaTime * 2;
            }
            
            yield return null;
        } while (value > 0 ? yOffset < value : yOffset > 0);
    }

    /// <summary>
    /// The static fields outlive races and instances, so they must be cleared here; setting value
    /// and targetValue together drops fixedWeight to 0 with no blend.
    /// </summary>
    public void Reset()
    {
        boostWeight = 0;
        shakeWeight = 0;
        fixedWeight.value = fixedWeight.targetValue = 0;
        targetAheadOffssetWeight = 1;
        stopFollowing = false;
    }

    /// <summary>
    /// Snaps the segment offset to its target so the race rig does not glide in from its previous
    /// offset.
    /// </summary>
    public void ResetInterpolation()
    {
        segmentPositionInterpolator.ReachTargetValue();
    }

    Quaternion newShakeRotation, shakeRotation;

    /// <summary>
    /// Each rig is computed in target space and blended in a fixed order: the garage orbit with the
    /// gun-upgrade view, then race against garage by garageWeight, then boost, then the fixed
    /// placement, and shake last so it rides on the final rotation.
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();

        // The garage orbit drifts 2 degrees per second on its own; drags add to the same target
        // angle.
        targetAngle += Time.deltaTime * 2;

        angle = Mathf.LerpAngle(angle, targetAngle, Time.deltaTime * 5);
        height = Mathf.Lerp(height, targetHeight, Time.deltaTime * 5);

        // With distance 1.6, height 0.975 and angle 195, RadialOffset gives about (0.41, 0.975,
        // 1.55) relative to the target.
        Vector3 basePosition = RadialOffset(new Vector3(distance, height, angle));
        Vector3 targetBasePosition = targetTransform.TransformPoint(garageTargetOffset);
        float baseFOV = 75;

        Vector3 gunDistanceUpgradeBasePosition = RadialOffset(new Vector3(2, 0.5f, 225));
        Vector3 gunDistanceUpgradeTargetBasePosition = targetTransform.TransformPoint(garageTargetOffset);

        // upgradeGunCameraWeight is read through updateValue first and through cachedValue
        // afterwards in the same frame.
        basePosition = Vector3.Lerp(basePosition, gunDistanceUpgradeBasePosition, upgradeGunCameraWeight.updateValue);
        targetBasePosition = Vector3.Lerp(targetBasePosition, gunDistanceUpgradeTargetBasePosition, upgradeGunCameraWeight.cachedValue);

        // The lane x is added outside RadialOffset, so the segment offset circles a point that
        // already follows the lane.
        Vector3 racePosition = targetTransform.TransformPoint(new Vector3(GameManager.car.lane.cachedValue * 1.25f * laneFollowFactor, yOffset, 0) + RadialOffset(segmentPositionInterpolator.value));
        Vector3 raceTargetPosition = targetTransform.TransformPoint(raceTargetOffset + new Vector3(0, yOffset, 0));
        float raceFOV = 50;
        
        racePosition = Vector3.Lerp(racePosition, basePosition, garageWeight);
        raceTargetPosition = Vector3.Lerp(raceTargetPosition, targetBasePosition, garageWeight);
        raceFOV = Mathf.Lerp(raceFOV, baseFOV, garageWeight);

        Vector3 boostCameraPosition = targetTransform.TransformPoint(new Vector3(GameManager.car.lane.cachedValue * 1.25f * laneFollowFactor, 0, 0) + RadialOffset(boostPosition));
        Vector3 boostTargetPosition = targetTransform.TransformPoint(raceTargetOffset);
        float boostCameraFOV = 90;

        if (boostWeight >= 0 || boostWeight <= 1)
        {
            // At boostWeight 1 the boost rig replaces the race rig completely, with a 90 degree
            // FOV.
            racePosition = Vector3.Lerp(racePosition, boostCameraPosition, boostWeight);
            raceTargetPosition = Vector3.Lerp(raceTargetPosition, boostTargetPosition, boostWeight);
            raceFOV = Mathf.Lerp(raceFOV, boostCameraFOV, boostWeight);
        }
        
        Vector3 fixedPos = fixedPosition;
		
		// With manualTargetUpdate off, the fixed aim point tracks the race aim point each frame;
		// with it on, only UpdateFixed moves it.
		if(!manualTargetUpdate) fixedTargetPositionResult = targetTransform.TransformPoint(raceTargetOffset);

        // Fixed shots zoom steadily: FOV grows by fixedZoomSpeed degrees per second from the
        // segment camera's FOV, and SetFixed restarts it at 0.
        fixedZoom += fixedZoomSpeed * Time.deltaTime;
        float fixedFinalFOV = fixedFOV + fixedZoom;

        // Added after the garage and boost blends, so it offsets whichever race FOV results.
        raceFOV += miniCrashFOV.updateValue;

        // With stopFollowing set, position, rotation and FOV keep last frame's values, and only
        // the shake below still applies.
        if(!stopFollowing)
        {
            cachedTransform.position = Vector3.Lerp(racePosition, fixedPos, fixedWeight.updateValue);
            cachedTransform.rotation = Quaternion.LookRotation(Vector3.Lerp(raceTargetPosition, fixedTargetPositionResult, fixedWeight.value) - cachedTransform.position);
            // Roll in degrees taken from the segment's dodge value.
            cachedTransform.rotation *= Quaternion.Euler(0, 0, segmentDodgeInterpolator.updateValue);
            cachedCamera.fieldOfView = Mathf.Lerp(raceFOV, fixedFinalFOV, fixedWeight.value) + zoom;
            
            
        }
        
        // shakeWeight fades toward 0 at rate 3 per second, so a kick set elsewhere dies out on its
        // own.
        shakeWeight = Mathf.Lerp(shakeWeight, 0, Time.deltaTime * 3);
        // Example: boostWeight 1 and fixedWeight 0 give full intensity; a fixed shot removes the
        // boost part but not shakeWeight.
        shakeIntensity = boostWeight * (1 - fixedWeight.cachedValue) + Mathf.Clamp01(shakeWeight);

        shakeTime += Time.deltaTime;
        if (shakeTime > MAX_SHAKE_TIME)
        {
            newShakeRotation = GetShakeRotation();
            shakeTime = 0;
        }
        if (shakeIntensity >= 0)
        {
            shakeRotation = Quaternion.Slerp(shakeRotation, newShakeRotation, Time.deltaTime * 30);
            // SmoothStep clamps intensity to 0..1, so values above 1 shake no harder than 1.
            cachedTransform.rotation *= Quaternion.Slerp(Quaternion.identity, shakeRotation, Mathf.SmoothStep(0, 1, shakeIntensity));

        }
    }

    private float shakeTime;

    /// <summary>
    /// Reaches this object through UICamera.fallThrough, set in SetGarageCamera. A 10 pixel
    /// horizontal drag turns the orbit 5 degrees; a 20 pixel vertical drag lowers it by 0.25, kept
    /// within 0.25 to 2.
    /// </summary>
    void OnDrag()
    {
        Vector2 drag = UICamera.currentTouch.delta;

        targetAngle += drag.x * 0.5f;
        targetHeight -= drag.y * 0.0125f;

        targetHeight = Mathf.Clamp(targetHeight, 0.25f, 2);
    }

    /// <summary>
    /// Looks up the "Garage Target" object by name on each call and snaps straight to the garage
    /// rig.
    /// </summary>
    public void SetGarageCamera()
    {
        UICamera.fallThrough = gameObject;
        targetTransform = GameObject.Find("Garage Target").transform;
        garageWeight = 1;
    }

    public void SetRaceCamera()
    {
        targetTransform = GameManager.car.cachedTransform;
        garageWeight = 0;
    }

    /// <summary>
    /// Turns (distance, height, angle in degrees) into an offset: angle 0 puts the point distance
    /// units along -z, and angle 180 along +z.
    /// </summary>
    Vector3 RadialOffset(Vector3 v)
    {
        return new Vector3(Mathf.Sin(v.z * Mathf.Deg2Rad) * -v.x, v.y, Mathf.Cos(v.z * Mathf.Deg2Rad) * -v.x);
    }

	#region INTERFACE
	//Segment
	public void SetPolarPosition(PolarVector3 targetSegmentPosition, bool randomizeAngleAxis, float targetSegmentDodge, float segmentTransitionDuration)
    {
        // Random.Range(-1, 1) on ints returns -1 or 0, and Mathf.Sign(0) is 1, so the angle is
        // mirrored about half the time.
        if (randomizeAngleAxis) targetSegmentPosition.angle *= Mathf.Sign(Random.Range(-1, 1));
        
        // Stored as (distance, height, angle) for RadialOffset and passed with the transition
        // duration.
        segmentPositionInterpolator.SetTargetVale(new Vector3(targetSegmentPosition.distance,
                targetSegmentPosition.height, targetSegmentPosition.angle), segmentTransitionDuration);
        
        segmentDodgeInterpolator.SetTargetVale(targetSegmentDodge, segmentTransitionDuration);
    }

    //Segment
    public void SetFixed(CameraPlacementData segmentCamera)
    {
        // Only the segment camera's position and FOV feed the blend; the aim point comes from the
        // race target or from UpdateFixed.
        fixedPosition = segmentCamera.camera.transform.position;
        fixedRotation = segmentCamera.camera.transform.rotation;
        fixedFOV = segmentCamera.camera.fieldOfView;
        fixedZoom = 0;
        fixedZoomSpeed = segmentCamera.zoomSpeed;
        fixedTransitionDuration = segmentCamera.transitionDuration;
        
        targetFixedWeight = 1;
        manualTargetUpdate = segmentCamera.manualTargetUpdate;
        // fixedWeight eases to 1 with the segment's transition duration as smoothTime, and
        // ReleaseFixed eases it back with the same value.
        fixedWeight.targetValue = 1;
        fixedWeight.smoothTime = fixedTransitionDuration;
    }

    private float fixedVelocity;
    private Vector3 fixedTargetPositionResult;
    private bool manualTargetUpdate;

    /// <summary>
    /// Lets a caller move the fixed placement while a fixed shot is active; the aim point holds
    /// only when SetFixed turned manualTargetUpdate on.
    /// </summary>
    public void UpdateFixed(Vector3 fixedPosition, Vector3 targetPosition)
    {
        this.fixedPosition = fixedPosition;
        this.fixedTargetPositionResult = targetPosition;
    }

    private float targetFixedWeight, fixedZoomSpeed, fixedZoom, fixedTransitionDuration;
	private Vector3 fixedPosition;

    public void ReleaseFixed()
    {
        fixedWeight.targetValue = 0;
        fixedWeight.smoothTime = fixedTransitionDuration;
    }

    /// <summary>
    /// Eases garageWeight over duration with SmoothStep, then sets the exact target in case the
    /// last step fell short of it.
    /// </summary>
    IEnumerator SetGarageWeightCoroutine(float targetGarageWeight, float duration)
    {
        float startGarageWeight = garageWeight;

        for (float t = 0; t <= duration; t += Time.deltaTime)
        {
            garageWeight = Mathf.Lerp(startGarageWeight, targetGarageWeight, 
                Mathf.SmoothStep(0, 1, t / duration));

            yield return null;
        }

        garageWeight = targetGarageWeight;
    }

    /// <summary>
    /// Euler takes degrees, so a unit vector gives a tilt of at most 1 degree per axis.
    /// </summary>
    Quaternion GetShakeRotation()
    {
        return Quaternion.Euler(Random.onUnitSphere);
    }
	
	#endregion
	
}
