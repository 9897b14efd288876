/*
 * Pooled coin run by a small state machine. In Idle it hovers and waits for the magnet, in
 * Attracted it arcs toward the car, and in ToUI it flies toward the HUD coin counter, pays out and
 * despawns. Super-vitamina and floating states are kept in static flags fed by Car events, so a
 * coin spawned while one is active picks it up in SpawnDelegate. The states are registered once,
 * when the pool instantiates the object.
 */
using UnityEngine;

public class Coin : FiniteStateMachine {

    public Transform modelTransform;
    public GameObject doublePillParticles;
    public float rotationSpeed = 100;
    [System.NonSerialized]
    public Vector3 idlePosition;

    /// <summary>
    /// Rises from 0 to 1 at the midpoint and back to 0, giving the hop shown while the coin is
    /// pulled in.
    /// </summary>
    private static AnimationCurve jumpCurve = new AnimationCurve(
                                                    new Keyframe(0, 0, 2, 2),
                                                    new Keyframe(0.5f, 1),
                                                    new Keyframe(1, 0, -2, -2));

    private Vector3 targetViewportPos;

    private Vector3 startPosition;
    private Vector3 uiTargetPosition;
    private bool attracted = false;
    private int worldLayer;
    [System.NonSerialized]
    public bool rocketCoin = false;
    /// <summary>
    /// Static, so every coin shares one value and newly spawned coins read the current effect.
    /// </summary>
    public static bool superVitaminaActive;
    public static bool floatingAlratorActive;
    private float floatingOffset = 1.2f;

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable limits the events to coins that are
    /// active.
    /// </summary>
    private void OnEnable() {
        Car.OnSuperVitaminas += SuperVitamina;
        Car.OnFloatingAlrator += FloatingAlrator;
    }

    void OnDisable() {
        Car.OnSuperVitaminas -= SuperVitamina;
        Car.OnFloatingAlrator -= FloatingAlrator;
    }

    /// <summary>
    /// The starting layer is kept so that SpawnDelegate can undo the switch to the Overlay layer
    /// made in ToUI.
    /// </summary>
    void Awake() {
        worldLayer = gameObject.layer;
        cachedPoolManaged.spawnDelegate = SpawnDelegate;
        cachedPoolManaged.instantiateDelegate = InstantiateDelegate;
    }

    void InstantiateDelegate() {
        SetupStates();
    }

    /// <summary>
    /// Pooled coins keep earlier state, so each spawn resets the flags, layer, idle state and look.
    /// </summary>
    void SpawnDelegate() {
        attracted = false;
        gameObject.layer = worldLayer;
        rocketCoin = false;
        modelTransform.Rotate(new Vector3(0, Random.Range(0, 180), 0));
        SetState("Idle", 0);
        SetupLook(superVitaminaActive);
        SetupHeight(floatingAlratorActive);
    }

    public override void SetupStates() {
        AddState(new State("Idle", StateIdleOnEnter, StateIdleOnUpdate, null));
        AddState(new State("Attracted", StateAttractedOnEnter, StateAttractedOnUpdate, null));
        AddState(new State("ToUI", StateToUIOnEnter, StateToUIOnUpdate, null));
    }

    /// <summary>
    /// Spins the coin about Y at rotationSpeed degrees per second, 100 by default.
    /// </summary>
    protected override void GlobalUpdate()
    {
        cachedTransform.Rotate(0.0f, Time.deltaTime * rotationSpeed, 0.0f);
    }

    #region State Idle

    void StateIdleOnEnter() {

        idlePosition = cachedTransform.localPosition;
    }

    /// <summary>
    /// Each frame eases toward the rest position, lifted by 1.2 while floating is active, by a
    /// fraction of deltaTime times 10 of the remaining gap, which is about a sixth per frame at 60
    /// fps.
    /// </summary>
    void StateIdleOnUpdate() {
        float distance = Vector3.Distance(GameManager.car.cachedTransform.position, cachedTransform.position);
        cachedTransform.localPosition = Vector3.Lerp(cachedTransform.localPosition, idlePosition.addY(floatingAlratorActive? floatingOffset : 0), Time.deltaTime * 10f);

        // attracted makes the magnet pull happen only once per spawn, even if the coin stays
        // within 20 units.
        if (GameManager.car.magnetEnabled && distance < 20.0f && !attracted) {
            attracted = true;
            SetState("Attracted", Random.value * 0.25f);
        }
    }

    #endregion

    #region State Attracted

    void StateAttractedOnEnter() {
        startPosition = cachedTransform.position;
        // The global count takes the coin's value when it is paid, so only the environment's
        // count is raised here.
        UserDataManager.currentEnvironmentTriggerData.coinHitsWithMagnetPower++;
        MonoSingleton<AchievementManager>.Instance.UpdateAchievementsStatus();
    }

    /// <summary>
    /// factor reaches 1 after about 0.67 s. The straight path to the car is lifted by twice the
    /// jump curve, peaking 2 units up halfway. The coin stays in this state until GetPickedUp moves
    /// it to ToUI.
    /// </summary>
    void StateAttractedOnUpdate() {
        float factor = currentState.time * 1.5f;
        cachedTransform.position = Vector3.Lerp(startPosition, GameManager.car.stuntTransform.position, factor) + new Vector3(0, jumpCurve.Evaluate(factor) * 2, 0);
    }

    #endregion

    #region State ToUI

    /// <summary>
    /// Moves to the Overlay layer for the flight to the HUD. The viewport target's z of 10 is the
    /// distance from the camera at which ViewportToWorldPoint places the point.
    /// </summary>
    void StateToUIOnEnter() {
        gameObject.layer = LayerMask.NameToLayer("Overlay");
        targetViewportPos = UIHUDView.Instance.GetCoinsPosition();
        targetViewportPos.z = 10;
    }

    void StateToUIOnUpdate() {
        float factor = currentState.time * 2.0f;
        // Both ends are recomputed every frame because the car and the camera keep moving.
        startPosition = GameManager.car.stuntTransform.position;
        uiTargetPosition = GameManager.gameCamera.cachedCamera.ViewportToWorldPoint(targetViewportPos);
        cachedTransform.position = Vector3.Lerp(startPosition, uiTargetPosition, factor);

        // Pays out at 0.9 of the path, about 0.45 s in, rather than waiting to arrive.
        if (factor >= 0.9f) {
            // The base value is 5 when the coin's x scale is above 1 and 1 otherwise. The coin
            // doubler and the double coiner each double it, so 5 can become 20.
            int coinAmount =  (cachedTransform.localScale.x > 1 ? 5 : 1);
            if(MonoSingleton<UserDataManager>.Instance.gameProgress.coinDoubler) {
                coinAmount *= 2;
            }
            if (GameManager.car.doubleCoinerEnabled) {
                coinAmount *= 2;
            }
            UserDataManager.Coins += coinAmount;
            MonoSingleton<UserDataManager>.Instance.gameProgress.currentGameCoins += coinAmount;
            if (GameManager.car.magnetEnabled) {
                UserDataManager.globalTriggerData.coinHitsWithMagnetPower += coinAmount;
            } else {
                UserDataManager.globalTriggerData.coinHitsWithoutMagnetPower += coinAmount;
            }
            MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
            UIHUDView.Instance.UpdateCoins(MonoSingleton<UserDataManager>.Instance.gameProgress.currentGameCoins);
            cachedPoolManaged.Despawn();
        }
    }

    #endregion

    /// <summary>
    /// A coin already in ToUI is left alone, so a second pickup cannot restart the flight and pay
    /// twice.
    /// </summary>
    public void GetPickedUp() {
        if (currentState != null && currentState.name != "ToUI") {
            SetState("ToUI", 0);
        }
    }

    /// <summary>
    /// Called through Car.OnSuperVitaminas on every enabled coin; it updates the shared flag and
    /// this coin's look.
    /// </summary>
    public void SuperVitamina(bool active) {
        superVitaminaActive = active;
        SetupLook(superVitaminaActive);
    }

    public void FloatingAlrator(bool active) {
        floatingAlratorActive = active;
        SetupHeight(floatingAlratorActive);
    }

    /// <summary>
    /// The super look shows the particles and scales the model to 1.5.
    /// </summary>
    void SetupLook(bool super) {
        doublePillParticles.SetActive(super);
        modelTransform.localScale = Vector3.one * (super ? 1.5f : 1);
    }

    void SetupHeight(bool floating) {

    }
}
