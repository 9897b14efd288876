/*
 * Runs the REV car through a timed chase against the player, as a state machine. Idle keeps the
 * car hidden until the player passes it. SpeedUp plays a camera pan and slows to cruising speed,
 * then ReleaseFog runs a trail effect. Drive weaves between lanes and drops obstacles at the car's
 * own position until the battle clock runs out. The public GetHit sends it into Hit, whose
 * coroutine returns it to Drive or, once the hit count passes 2, to Escape, where the car speeds
 * away, drops coins and restores regular track generation.
 */
using System.Collections;

using UnityEngine;

public class REVCarBattleDriver : FiniteStateMachine {
    /// <summary>
    /// Set in SpawnDelegate and cleared in DespawnDelegate, so it refers to the most recently
    /// spawned battle car and goes null when that car despawns.
    /// </summary>
    public static REVCarBattleDriver current = null;

    /// <summary>
    /// Set true by every counted hit; nothing in this class sets it back to false.
    /// </summary>
    public static bool justHit = false;

    public CameraPlacementData revCamera;
    public ParticleSystem[] tirePareticles;
    /// <summary>
    /// Write-only switch for emission on every tire particle system; HitUpdateCoroutine turns it on
    /// during the slowdown and off again once speed has recovered.
    /// </summary>
    public bool enableTireSmokeParticles {
        set {
            foreach (ParticleSystem p in tirePareticles)
                p.enableEmission = value;
        }
    }

    public ParticleSystem primaryTrailPaticles;

    /// <summary>
    /// Seconds of battleTime that Drive allows before switching to Escape.
    /// </summary>
    private const float BATTLE_DURATION = 60f;

    float laneSwitchTimer;

    float objectSpawnTimer;

    int hits;
    int spawnedObstacles;
    /// <summary>
    /// Spikes still to drop before the next random obstacle; refilled with 2, 3 or 4, since
    /// Random.Range with int bounds excludes its maximum.
    /// </summary>
    int spikesToSpawn;
    float battleTime;
    bool updateBattleTime = false;

    /// <summary>
    /// Picks among the three non-spike obstacles: in SpawnObject, index 0, 1 or 2 selects
    /// barricade, barrel or boxes.
    /// </summary>
    UniqueRandomSequence rabdomObjectIndex;

    /// <summary>
    /// Sideways sway over a hit's normalized time: down to -1 at a quarter, back through 0 at half,
    /// up to +1 at three quarters, and home at the end.
    /// </summary>
    static AnimationCurve hitCurve = new AnimationCurve(
        new Keyframe(0f, 0f),
        new Keyframe(0.25f, -1f),
        new Keyframe(0.5f, 0f),
        new Keyframe(0.75f, 1f),
        new Keyframe(1f, 0f)
        );

    bool closeUp = false;

    PoolManaged revTrails;

    [System.NonSerialized]
    public REVCar revCar;

    int escapeCoinsSpawned;
    TrackSegment escapeStartTrackSegment;

    /// <summary>
    /// Treats v as polar coordinates around the car: x is the radius, y the height and z an angle
    /// in degrees. Angle 0 with radius 7 gives (0, 1, -7), straight behind; angle -270 with radius
    /// 4 gives (-4, 1, 0), level with the car on its left.
    /// </summary>
    Vector3 RadialOffset(Vector3 v) {
        return new Vector3(Mathf.Sin(v.z * Mathf.Deg2Rad) * -v.x, v.y, Mathf.Cos(v.z * Mathf.Deg2Rad) * -v.x);
    }

    void Awake() {
        rabdomObjectIndex = new UniqueRandomSequence(3, false);
        revCar = GetComponent<REVCar>();
        // States are registered through the pool's instantiate delegate, while per-use resets
        // happen in the spawn and despawn delegates.
        cachedPoolManaged.instantiateDelegate += SetupStates;
        cachedPoolManaged.spawnDelegate += SpawnDelegate;
        cachedPoolManaged.despawnDelegate += DespawnDelegate;
    }

    void SpawnDelegate() {
        current = this;

        laneSwitchTimer = 0f;
        objectSpawnTimer = 0f;
        hits = 0;
        spawnedObstacles = 0;

        spikesToSpawn = 0;

        battleTime = 0;
        updateBattleTime = false;
        closeUp = false;

        revTrails = null;

        SetState("Idle", 0);

        // The first SpawnObject calls after a spawn drop 2 to 4 spikes before any random obstacle.
        spikesToSpawn = UnityEngine.Random.Range(2, 5);

        enableTireSmokeParticles = false;
        primaryTrailPaticles.enableEmission = true;
    }

    void DespawnDelegate() {
        // Only the trails object last stored in revTrails is despawned here.
        if (revTrails != null)
            revTrails.Despawn();

        current = null;
    }

    public override void SetupStates() {
        AddState(new FiniteStateMachine.State("Idle", StateIdleOnEnter, StateIdleOnUpdate, null));
        AddState(new FiniteStateMachine.State("SpeedUp", StateSpeedUpOnEnter, null, null));
        AddState(new FiniteStateMachine.State("Drive", StateDriveOnEnter, StateDriveOnUpdate, null));
        AddState(new FiniteStateMachine.State("Hit", StateHitOnEnter, null, null));
        AddState(new FiniteStateMachine.State("Hold", StateHoldOnEnter, null, StateHoldOnExit));
        AddState(new FiniteStateMachine.State("ReleaseFog", StateReleaseFogOnEnter, null, null));
        AddState(new FiniteStateMachine.State("Escape", StateEscapeOnEnter, StateEscapeOnUpdate, null));
    }

    protected override void GlobalUpdate() {
        // updateBattleTime is set in SpeedUp and cleared only in Hold, so the 60-second limit also
        // counts time spent in ReleaseFog and Hit.
        if (updateBattleTime) battleTime += Time.deltaTime;
    }

    #region Idle
    void StateIdleOnEnter() {
        revCar.speed = 0;

        // Zero scale keeps the parked car invisible until SpeedUp restores it.
        cachedTransform.localScale = Vector3.zero;
    }

    void StateIdleOnUpdate() {
        // Starts the chase once both cars share a segment and the player is more than 21.5 units
        // further along.
        if (revCar.currentTrackSegment == GameManager.car.currentTrackSegment && GameManager.car.distance - revCar.distance > 21.5f)
            SetState("SpeedUp", 0);
    }
    #endregion

    #region SpeedUp
    void StateSpeedUpOnEnter() {
        MonoSingleton<EnvironmentManager>.Instance.SetREVEnvironment(0f, 3f);
        MonoSingleton<UserDataManager>.Instance.Save();

        cachedTransform.localScale = Vector3.one;
        // Detaches the car from the segment's spawned objects and from its parent transform, so it
        // moves independently of that segment.
        revCar.currentTrackSegment.spawnedObjectsList.Remove(cachedPoolManaged);
        cachedTransform.parent = null;
        // Cleared here and set back to the player car at the end of ReleaseFog.
        UICamera.fallThrough = null;

        StartCoroutine(SpeedUpCoroutine());
    }

    /// <summary>
    /// Orbits the battle camera around the car in two phases. Over duration it moves from 7 units
    /// behind to 4 units at the side (angle 0 to -270). Then, with GameManager.timeScale at 0.125,
    /// it returns over a 0.75 duration, feeding each position to the game camera's fixed mode.
    /// </summary>
    IEnumerator PanCamera(float duration) {
        float t = 0f;

        while (t <= duration) {
            float a = Mathf.SmoothStep(0f, 1f, t / duration);

            revCamera.camera.transform.position = cachedTransform.TransformPoint(RadialOffset(new Vector3(Mathf.Lerp(7f, 4f, a), 1f, Mathf.Lerp(0f, -270f, a))));
            revCamera.camera.transform.LookAt(cachedTransform.position);
            GameManager.gameCamera.UpdateFixed(revCamera.camera.transform.position, cachedTransform.position);

            yield return null;

            // t advances after the yield, so the first frame samples a = 0.
            t += Time.deltaTime;
        }

        duration = 0.75f;

        GameManager.timeScale = 0.125f;

        t = 0f;

        while (t <= duration) {
            float a = Mathf.SmoothStep(0f, 1f, t / duration);

            // LerpAngle takes the short way from -270 (the same as 90) to 0, so this phase swings
            // back 90 degrees rather than unwinding the full 270.
            revCamera.camera.transform.position = cachedTransform.TransformPoint(RadialOffset(new Vector3(Mathf.Lerp(4f, 7f, a), 1f, Mathf.LerpAngle(-270, 0, a))));
            revCamera.camera.transform.LookAt(cachedTransform.position);
            GameManager.gameCamera.UpdateFixed(revCamera.camera.transform.position, cachedTransform.position);

            yield return null;

            t += Time.deltaTime;
        }

        Debug.Log("timeScale res ::");
        GameManager.timeScale = 1f;
    }

    /// <summary>
    /// Starts the REV car at 20 and runs the pan in parallel, then waits until the player is at
    /// most 2 units ahead before sending the up swipe.
    /// </summary>
    IEnumerator SpeedUpCoroutine() {
        revCar.SetState("Drive", 0);
        revCar.speed = 20;

        revCamera.transitionDuration = 2f;
        GameManager.gameCamera.SetFixed(revCamera);

        StartCoroutine(PanCamera(4f));

        while (GameManager.car.distance - revCar.distance > 2f) yield return null;

        revCar.ProcessSwipeDirection(ESwipeDirection.Up);

        while (GameManager.timeScale == 0) yield return null;

        // Reached only after any GameManager.timeScale of zero has ended; then the camera is
        // handed back and the battle clock starts from zero.
        GameManager.gameCamera.ReleaseFixed();

        battleTime = 0f;
        updateBattleTime = true;

        yield return new WaitForSeconds(1.5f);

        // Eases from 20 down to the cruising speed of 15 over about one second, then hands over to
        // ReleaseFog.
        for (float t = 0f; t <= 1f; t += Time.deltaTime) {
            revCar.speed = Mathf.SmoothStep(20, 15, t);

            yield return null;
        }

        SetState("ReleaseFog", 0);
    }
    #endregion

    #region Drive
    void StateDriveOnEnter() {
        revCar.SetState("Drive", 0);

        laneSwitchTimer = 0f;
        objectSpawnTimer = 0f;

        updateBattleTime = true;
    }

    void StateDriveOnUpdate() {
        laneSwitchTimer += Time.deltaTime;
        objectSpawnTimer += Time.deltaTime;

        // The two one-second timers run independently: a lane change is skipped, not postponed,
        // while REVCarObstacle.currentHit is set, but an obstacle still drops on every spawn tick.
        if (laneSwitchTimer > 1f) {
            laneSwitchTimer = 0f;
            if (REVCarObstacle.currentHit == null)
                SwitchLane();
        }

        if (objectSpawnTimer > 1f) {
            objectSpawnTimer = 0f;
            SpawnObject();
        }

        // Example: once battleTime reaches 60.01 the difference is negative and Escape begins.
        if (BATTLE_DURATION - battleTime <= 0f) {
            SetState("Escape", 0);
        }
    }

    /// <summary>
    /// From a rounded lane of 0 it swipes left or right at even odds; from a negative lane it
    /// swipes right and from a positive lane left, so the car keeps weaving across the middle.
    /// </summary>
    void SwitchLane() {
        if (Mathf.Round(revCar.lane.cachedValue) == 0)
            if (UnityEngine.Random.value > .5f)
                revCar.ProcessSwipeDirection(ESwipeDirection.Left);
            else
                revCar.ProcessSwipeDirection(ESwipeDirection.Right);
        else if (revCar.lane.cachedValue < 0)
            revCar.ProcessSwipeDirection(ESwipeDirection.Right);
        else if (revCar.lane.cachedValue > 0)
            revCar.ProcessSwipeDirection(ESwipeDirection.Left);
    }

    void SpawnObject() {
        PoolManaged obstacle = null;

        // Cycle example: with spikesToSpawn at 3, three ticks drop spikes, and the fourth drops
        // one random obstacle and refills the count with 2 to 4.
        if (spikesToSpawn > 0) {
            obstacle = PoolManager.SpawnPrefabWithName("REV Spikes");
            spikesToSpawn--;
        } else {
            switch (rabdomObjectIndex.GetNext()) {
                case 0: obstacle = PoolManager.SpawnPrefabWithName("REV Barricade");
                    break;
                case 1: obstacle = PoolManager.SpawnPrefabWithName("REV Barrel");
                    break;
                case 2: obstacle = PoolManager.SpawnPrefabWithName("REV Boxes");
                    break;
            }

            // Only the random obstacles are given the current segment; spikes are not.
            obstacle.GetComponent<REVCarObstacle>().currentTrackSegment = revCar.currentTrackSegment;
            spikesToSpawn = UnityEngine.Random.Range(2, 5);
        }


        obstacle.transform.position = cachedTransform.position;
        obstacle.transform.rotation = cachedTransform.rotation;
        // Shifts sideways by the rounded lane times 1.25, so obstacles land in whole lanes even in
        // the middle of a lane change.
        obstacle.transform.Translate(Mathf.Round(revCar.lane.cachedValue) * 1.25f, 0f, 0f);

        revCar.currentTrackSegment.spawnedObjectsList.Add(obstacle);

        PoolManaged drop = PoolManager.SpawnPrefabWithName("REV Obstacle Drop");
        // The drop effect sits half a unit up and one unit behind the obstacle, in the obstacle's
        // local space.
        drop.transform.position = obstacle.transform.TransformPoint(new Vector3(0, .5f, -1f));
        drop.transform.rotation = obstacle.transform.rotation;

        spawnedObstacles++;
    }

    /// <summary>
    /// Places a coin in the car's rounded lane, raised 0.25, and registers it with the segment as
    /// obstacles are.
    /// </summary>
    void SpawnCoin() {
        PoolManaged coin = PoolManager.SpawnPrefabWithName("Coin");
        coin.cachedTransform.position = cachedTransform.position;
        coin.cachedTransform.rotation = cachedTransform.rotation;
        coin.cachedTransform.Translate(Mathf.Round(revCar.lane.cachedValue) * 1.25f, .25f, 0f);
        revCar.currentTrackSegment.spawnedObjectsList.Add(coin);
    }
    #endregion

    #region Hit
    public void GetHit() {
        // Hits during Escape are ignored; any other hit is counted and restarts the Hit state.
        if (currentState.name != "Escape") {
            hits++;
            justHit = true;
            SetState("Hit", 0f);
        }
    }

    void StateHitOnEnter() {
        // A hit during an earlier hit's slowdown takes over from it, so only the latest hit ends
        // in Drive or Escape.
        StopCoroutine("HitUpdateCoroutine");
        StopCoroutine("ShakeCoroutine");
        StartCoroutine("HitUpdateCoroutine");
        StartCoroutine("ShakeCoroutine");
        // Camera shake ramps toward weight 5 on each hit.
        StartCoroutine(ShakeCameraCoroutine(5f));
    }

    /// <summary>
    /// Drops to 7.5 with tire smoke for 1.25 seconds, then ramps back to 20 over about a second.
    /// With hits above 2 (the third hit) it escapes; otherwise it holds 20 for 2.5 seconds and
    /// eases to 15 before returning to Drive. Hit has no update callback, so no obstacles or lane
    /// changes happen until Drive resumes.
    /// </summary>
    IEnumerator HitUpdateCoroutine() {
        enableTireSmokeParticles = true;
        revCar.speed = 7.5f;
        yield return new WaitForSeconds(1.25f);

        for (float t = 0f; t <= 1f; t += Time.deltaTime) {
            revCar.speed = Mathf.SmoothStep(7.5f, 20f, t);
            yield return null;
        }
        enableTireSmokeParticles = false;

        if (hits > 2) {
            SetState("Escape", 0);
            yield break;
        }
        yield return new WaitForSeconds(2.5f);

        for (float t = 0f; t <= 1f; t += Time.deltaTime) {
            revCar.speed = Mathf.SmoothStep(20f, 15f, t);

            yield return null;
        }

        SetState("Drive", 0);
    }

    /// <summary>
    /// Spins the drifting transform through 1440 degrees, four full turns, over three seconds while
    /// hitCurve sways it sideways, then eases whatever offset remains back to zero over about a
    /// second.
    /// </summary>
    IEnumerator ShakeCoroutine() {
        float t = 0f;

        while (t < 3f) {
            revCar.driftingTransform.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0f, 1440f, 0f), Mathf.SmoothStep(0f, 1f, t / 3f));
            revCar.driftingTransform.localPosition = new Vector3(hitCurve.Evaluate(t / 3f) - revCar.lane.cachedValue, 0f, 0f);

            yield return null;

            t += Time.deltaTime;
        }

        Vector3 startDriftingTransformPosition = revCar.driftingTransform.localPosition;

        for (t = 0f; t < 1f; t += Time.deltaTime) {
            revCar.driftingTransform.localPosition = Vector3.Lerp(startDriftingTransformPosition, Vector3.zero, t);

            yield return null;
        }
    }
    #endregion

    #region Hold
    /// <summary>
    /// Hold stops the car and the battle clock; leaving it restores cruising speed 15 and restarts
    /// the clock.
    /// </summary>
    void StateHoldOnEnter() {
        revCar.speed = 0f;
        updateBattleTime = false;
    }

    void StateHoldOnExit() {
        revCar.speed = 15f;
        updateBattleTime = true;
    }
    #endregion

    #region Release Fog
    void StateReleaseFogOnEnter() {
        StartCoroutine(ReleaseFogCoroutine());
    }

    /// <summary>
    /// Swaps the normal trail for the REV trails and surges from 15 to 17 and back over about seven
    /// seconds. It then fades the trails and hands UICamera.fallThrough back to the player car
    /// before entering Drive.
    /// </summary>
    IEnumerator ReleaseFogCoroutine() {
        primaryTrailPaticles.enableEmission = false;
        CreateREVTrails();

        yield return new WaitForSeconds(2f);

        for (float t = 0f; t <= 1f; t += Time.deltaTime) {
            revCar.speed = Mathf.SmoothStep(15f, 17f, t);

            yield return null;
        }

        yield return new WaitForSeconds(3f);

        for (float t = 0f; t <= 1f; t += Time.deltaTime) {
            revCar.speed = Mathf.SmoothStep(17f, 15f, t);

            yield return null;
        }

        revTrails.GetComponent<RevCarTrails>().FadeOut();

        UICamera.fallThrough = GameManager.car.gameObject;

        SetState("Drive", 1f);
    }

    #endregion

    #region Escape
    void StateEscapeOnEnter() {
        escapeStartTrackSegment = revCar.currentTrackSegment;
        escapeCoinsSpawned = 0;

        // Snaps the lane to its nearest whole value, setting value and target together so no lane
        // transition remains.
        revCar.lane.value = revCar.lane.targetValue = Mathf.Round(revCar.lane.cachedValue);
        StartCoroutine(ShakeCameraCoroutine(15));
        CreateREVTrails();
        MonoSingleton<EnvironmentManager>.Instance.RestoreCurrentEnvironment();
        laneSwitchTimer = 0f;
        objectSpawnTimer = 0f;

        // The trails created above fade out two seconds later.
        Invoke("FadeOutFogTrails", 2f);

        int trackIndex = GameManager.trackCreator.trackSegments.IndexOf(revCar.currentTrackSegment) + 1;
        // Spawns the rest of the track starting at the segment after the current one, then returns
        // the track creator to regular assembly.
        GameManager.trackCreator.segmentSpawner.SpawnTillTheEndOfTrack(trackIndex);

        GameManager.trackCreator.SetRegularlAssemblyMode();
    }

    void StateEscapeOnUpdate() {
        // Speed grows by 10 per second with no cap here. Coins drop every 0.2 seconds only while
        // the car is still on the segment where Escape began, and escapeCoinsSpawned counts them.
        revCar.speed += Time.deltaTime * 10f;
        laneSwitchTimer += Time.deltaTime;
        objectSpawnTimer += Time.deltaTime;

        if (objectSpawnTimer > 0.2f && revCar.currentTrackSegment == escapeStartTrackSegment) {
            objectSpawnTimer = 0f;
            SpawnCoin();
            escapeCoinsSpawned++;
        }
    }

    void FadeOutFogTrails() {
        revTrails.GetComponent<RevCarTrails>().FadeOut();
    }

    /// <summary>
    /// Ramps the shake weight from 0 up to peakWeight over about one second.
    /// </summary>
    IEnumerator ShakeCameraCoroutine(float peakWeight) {
        for (float t = 0f; t <= 1f; t += Time.deltaTime) {
            AlratorCamera.shakeWeight = Mathf.Lerp(0f, peakWeight, t);

            yield return null;
        }
    }
    #endregion

    /// <summary>
    /// Attaches the trails to the stunt transform so they follow the car's stunt motion, turns them
    /// 180 degrees about y and fades them in; the new object replaces any earlier one in revTrails.
    /// </summary>
    void CreateREVTrails() {
        revTrails = PoolManager.SpawnPrefabWithName("Rev Car Trails");
        revTrails.transform.parent = revCar.stuntTransform;
        revTrails.transform.localPosition = new Vector3(0, 0.5f, 0f);
        revTrails.transform.localEulerAngles = new Vector3(0, 180, 0);

        revTrails.GetComponent<RevCarTrails>().FadeIn();
    }
}
