/*
 * Runs the REV car through the tunnel as a state machine. Idle waits for the player to get within
 * 20 units, and SpeedUp turns the car onto the track and accelerates it to the car's maximum
 * speed. Drive weaves between lanes and drops coins until the minigame duration has passed since
 * Idle began. Escape attaches trails and ends the player's accelerometer input, then timed Invoke
 * calls flash the screen, restore the previous track and despawn the trails and the car itself.
 */
using System.Collections;

using UnityEngine;

public class REVCarTunnelDriver : FiniteStateMachine {
    public static REVCarTunnelDriver current;

    float startTime;
    REVCar revCar;

    float laneSwitchTimer;

    float objectSpawnTimer;

    int spawnedCoins;
    bool closeUp = false;

    PoolManaged trails;

    void Awake() {
        revCar = GetComponent<REVCar>();
        cachedPoolManaged.instantiateDelegate += SetupStates;
        cachedPoolManaged.spawnDelegate += SpawnDelegate;
    }

    /// <summary>
    /// Clears per-run timers and flags for a reused car; SpawnDelegate calls it before entering
    /// Idle.
    /// </summary>
    void Reset() {
        laneSwitchTimer = 0f;
        objectSpawnTimer = 0f;
        spawnedCoins = 0;
        closeUp = false;
    }

    void OnDisable() {
        SetState("Idle", 0);
    }

    void SpawnDelegate() {
        Reset();
        SetState("Idle", 0f);
    }

    public override void SetupStates() {
        AddState(new FiniteStateMachine.State("Idle", StateIdleOnEnter, StateIdleOnUpdate, null));
        AddState(new FiniteStateMachine.State("SpeedUp", StateSpeedUpOnEnter, null, null));
        AddState(new FiniteStateMachine.State("Drive", StateDriveOnEnter, StateDriveOnUpdate, null));
        AddState(new FiniteStateMachine.State("Escape", StateEscapeOnEnter, StateEscapeOnUpdate, null));
    }

    #region Idle
    void StateIdleOnEnter() {
        // The minigame clock starts here, so the duration checked in Drive includes the wait in
        // Idle and the speed-up.
        startTime = Time.time;

        cachedTransform.localEulerAngles += new Vector3(0f, 90f, 0f);
    }

    void StateIdleOnUpdate() {
        // The gap is how far the REV car is ahead: under 20 starts SpeedUp, and under 30 plays the
        // zoom once per spawn.
        if (revCar.totalDistance - GameManager.car.totalDistance < 20)
            SetState("SpeedUp", 0f);

        if (revCar.totalDistance - GameManager.car.totalDistance < 30f && !closeUp) {
            StartCoroutine(CloseUpCoroutine());
            closeUp = true;
        }
    }

    IEnumerator CloseUpCoroutine() {
        for (float t = 0f; t <= 1f; t += Time.deltaTime * 2f) {
            float a = Mathf.SmoothStep(0f, 1f, t);

            GameManager.gameCamera.zoom = Mathf.Lerp(0f, -30f, a);

            yield return null;
        }
        yield return new WaitForSeconds(1f);

        for (float t = 0f; t <= 1f; t += Time.deltaTime * 2f) {
            float a = Mathf.SmoothStep(0f, 1f, t);

            GameManager.gameCamera.zoom = Mathf.Lerp(-30f, 0f, a);

            yield return null;
        }
    }
    #endregion

    #region SpeedUp

    void StateSpeedUpOnEnter() {
        StartCoroutine(SpeedUpCoroutine());
    }

    IEnumerator SpeedUpCoroutine() {
        // current refers to this car from here until Escape begins.
        current = this;

        revCar.currentTrackSegment.spawnedObjectsList.Remove(cachedPoolManaged);
        cachedTransform.parent = null;

        float startAngle = cachedTransform.localEulerAngles.y;
        float endAngle = startAngle - 90f;

        // LerpAngle keeps the 90-degree turn on the short path even if the stored angle wraps past
        // 360. carChild's slide is smoothed twice: once through a and again inside the SmoothStep.
        for (float t = 0f; t <= 1f; t += Time.deltaTime) {
            float a = Mathf.SmoothStep(0f, 1f, t);

            cachedTransform.localEulerAngles = new Vector3(0f, Mathf.LerpAngle(startAngle, endAngle, a), 0f);

            revCar.carChild.localPosition = new Vector3(Mathf.SmoothStep(0f, 1f, a) * 1.25f, 0f, 0f);

            revCar.speed = Mathf.Lerp(0f, CarStatus.carMaxSpeed, a);

            revCar.TrackPositionUpdate();

            yield return null;
        }

        // Setting value and target together puts the car in lane 1 with no pending transition.
        revCar.lane.value = revCar.lane.targetValue = 1f;

        SetState("Drive", 0f);
    }
    #endregion

    #region Drive
    void StateDriveOnEnter() {
        revCar.SetState("Drive", 0);

        laneSwitchTimer = 0f;
        objectSpawnTimer = 0f;
    }

    void StateDriveOnUpdate() {
        laneSwitchTimer += Time.deltaTime;
        objectSpawnTimer += Time.deltaTime;

        // Lanes change every quarter second with a smoothTime of 0.5, and a coin drops every 0.15
        // seconds.
        if (laneSwitchTimer > .25f) {
            laneSwitchTimer = 0f;
            SwitchLane();
        }

        if (objectSpawnTimer > .15f) {
            objectSpawnTimer = 0f;
            SpawnObject();
        }

        if (Time.time - startTime > MonoSingleton<CarStatus>.Instance.tunelMinigameDuration) {
            SetState("Escape", 0);
        }
    }

    /// <summary>
    /// Uses the same weaving rule as the battle car: a random side from the centre lane, otherwise
    /// a swipe back toward it.
    /// </summary>
    void SwitchLane() {
        revCar.lane.smoothTime = 0.5f;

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
        PoolManaged coin = PoolManager.SpawnPrefabWithName("Coin");
        coin.cachedTransform.position = cachedTransform.position + new Vector3(0, .25f, 0);
        coin.cachedTransform.rotation = cachedTransform.rotation;
        // Uses the unrounded lane value, so coins trace the car's smooth path between lanes.
        // Example: at lane 0.5 the coin sits 0.625 to the side.
        coin.cachedTransform.Translate(revCar.lane.cachedValue * 1.25f, 0, 0);

        revCar.currentTrackSegment.spawnedObjectsList.Add(coin);

        PoolManaged drop = PoolManager.SpawnPrefabWithName("REV Obstacle Drop");
        // The drop effect sits 0.25 above and one unit behind the coin, in the coin's local space.
        drop.cachedTransform.position = coin.cachedTransform.TransformPoint(new Vector3(0, .25f, -1f));
        drop.cachedTransform.rotation = coin.cachedTransform.rotation;

        spawnedCoins++;
    }
    #endregion

    #region Escape
    void StateEscapeOnEnter() {
        current = null;

        trails = PoolManager.SpawnPrefabWithName("Rev Car Trails");
        trails.cachedTransform.parent = revCar.stuntTransform;
        trails.cachedTransform.localPosition = new Vector3(0, 0.5f, 0f);
        trails.cachedTransform.localRotation = Quaternion.identity;

        GameManager.car.GetComponent<CarUserInput>().EndAccelerometerInput();

        // Two seconds later EndTunnelMinigame flashes white for 0.5, and 0.25 after that
        // DespawnAll restores the previous track and despawns the trails and this car.
        Invoke("EndTunnelMinigame", 2f);
    }

    void EndTunnelMinigame() {
        GameManager.gameCamera.FlashFade(0.5f, Color.white);

        Invoke("DespawnAll", 0.25f);
    }

    void DespawnAll() {
        GameManager.trackCreator.RestorePreviousTrack();

        trails.Despawn();

        cachedPoolManaged.Despawn();
    }

    void StateEscapeOnUpdate() {
        // Accelerates by 20 per second until the car is despawned.
        revCar.speed += Time.deltaTime * 20f;
    }
    #endregion
}
