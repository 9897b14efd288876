/*
 * Car state for a timed head start. On entry it blinks the car, sets the boost target to 1 and
 * starts a timer coroutine that later hands control back to the "Drive" state. Each frame it runs
 * the car's track, lane, wheel and effect updates at the car's own speed. OnEnter reads duration,
 * so SetDuration has to be called before the state is entered.
 */
using UnityEngine;
using System.Collections;

public class CarHeadStartState : CarBaseState {

    float duration;

    public CarHeadStartState(Car car)
    {
        this.car = car;
    }

    public override void OnEnter()
    {
        car.StartCoroutine(car.BlinkCoroutine(duration));
        car.StartExternalCoroutine(ReturnToDrive(duration));
        car.boost.SetTargetVale(1, 0.25f);
    }

    public override void OnUpdate()
    {
        car.TrackPositionUpdate();
        car.LaneSwitchUpdate();
        car.WheelsUpdate(car.speed);
        car.EffectsAndVisualsUpdate();
        Debug.Log("UI CAM :: " + (UICamera.fallThrough).name);
    }

    public override void OnExit()
    {

    }

    public void SetDuration(float duration)
    {
        this.duration = duration;
    }

    /// <summary>
    /// Keeps the boost target at 1 until three seconds before the end, then sets it to 0 and
    /// switches to Drive after the last three seconds. For example, a duration of 10 waits 7 s and
    /// then 3 s.
    /// </summary>
    IEnumerator ReturnToDrive(float duration)
    {
        yield return new WaitForSeconds(duration - 3);
        car.boost.SetTargetVale(0, 1);
        yield return new WaitForSeconds(3);
        car.SetState("Drive");
    }

 

}
