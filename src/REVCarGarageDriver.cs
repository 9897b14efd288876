/*
 * Runs the REV car's exit from the garage as a state machine. Idle waits for the player to close
 * in, SpeedUp turns the car onto the track and accelerates it into a lane, and Escape hides the
 * garage and keeps accelerating. A single camera zoom in and out plays per spawn once the player
 * gets within 22 units.
 */
using System.Collections;

using UnityEngine;

public class REVCarGarageDriver : FiniteStateMachine {
    REVCar revCar;

    void Awake() {
        revCar = GetComponent<REVCar>();
        cachedPoolManaged.instantiateDelegate += SetupStates;
        cachedPoolManaged.spawnDelegate += SpawnDelegate;
    }

    void SpawnDelegate() {
        SetState("Idle", 0f);

        closeUpDone = false;
    }

    bool closeUpDone = false;

    /// <summary>
    /// Zooms to -30 over about half a second (t steps at twice the frame time), holds for a second,
    /// then zooms back to 0 the same way.
    /// </summary>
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

    public override void SetupStates() {
        AddState(new FiniteStateMachine.State("Idle", StateIdleOnEnter, StateIdleOnUpdate, null));
        AddState(new FiniteStateMachine.State("SpeedUp", StateSpeedUpOnEnter, null, null));
        AddState(new FiniteStateMachine.State("Escape", StateEscapeOnEnter, StateEscapeOnUpdate, null));
    }

    #region Idle
    void StateIdleOnEnter() {
        // Turns the parked car 90 degrees sideways; SpeedUp turns it back by the same amount.
        cachedTransform.localEulerAngles += new Vector3(0f, 90f, 0f);
    }

    void StateIdleOnUpdate() {
        // The gap is how far the REV car is ahead of the player: under 7 starts SpeedUp and under
        // 22 triggers the zoom, and both can happen in the same frame.
        if (revCar.totalDistance - GameManager.car.totalDistance < 7f) {
            SetState("SpeedUp", 0f);
        }

        if (revCar.totalDistance - GameManager.car.totalDistance < 22f && !closeUpDone) {
            closeUpDone = true;
            StartCoroutine(CloseUpCoroutine());
        }
    }
    #endregion

    #region SpeedUp
    void StateSpeedUpOnEnter() {
        StartCoroutine(SpeedUpCoroutine());
    }

    IEnumerator SpeedUpCoroutine() {
        revCar.currentTrackSegment.spawnedObjectsList.Remove(cachedPoolManaged);
        cachedTransform.parent = null;

        float startAngle = cachedTransform.localEulerAngles.y;
        float endAngle = startAngle - 90f;

        // Over about a second, it rotates back 90 degrees, slides carChild 1.25 sideways and ramps
        // speed from 0 to 16, updating the track position every frame.
        for (float t = 0f; t < 1f; t += Time.deltaTime) {
            float a = Mathf.SmoothStep(0f, 1f, t);

            cachedTransform.localEulerAngles = new Vector3(0f, Mathf.Lerp(startAngle, endAngle, a), 0f);

            revCar.carChild.localPosition = new Vector3(Mathf.Lerp(0f, 1f, a) * 1.25f, 0f, 0f);

            revCar.speed = Mathf.Lerp(0f, 16f, a);

            revCar.TrackPositionUpdate();

            yield return null;
        }

        revCar.TrackPositionUpdate();
        // The car is placed in lane 1 and then steered to lane 0.
        revCar.lane.value = 1f;
        revCar.lane.SetTargetVale(0f, 0.5f);

        revCar.SetState("Drive", 0f);

        SetState("Escape", 0f);
    }
    #endregion

    #region Escape
    void StateEscapeOnEnter() {
        GameManager.garage.gameObject.SetActive(false);

        PoolManaged trails = PoolManager.SpawnPrefabWithName("Rev Car Trails");

        trails.cachedTransform.parent = revCar.stuntTransform;
        trails.cachedTransform.localPosition = new Vector3(0, 0.5f, 0f);
        trails.cachedTransform.localRotation = Quaternion.identity;

        trails.SendMessage("FadeIn");

        UICamera.fallThrough = GameManager.car.gameObject;
    }

    void StateEscapeOnUpdate() {
        // Accelerates by 20 per second, with no cap in this class.
        revCar.speed += Time.deltaTime * 20f;
    }
    #endregion
}
