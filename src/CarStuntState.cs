/*
 * Car state for a stunt. Each frame it rebuilds the stunt transform's rotation from four stacked
 * Euler rotations, and a coroutine drives a fixed orbiting camera around the car. The coroutine
 * first holds the camera behind the car until cameraZoomStarted becomes true, then zooms in and
 * circles the car.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CarStuntState : CarBaseState
{
    public int currentStuntIndex, stuntsPerformed;
    public bool cameraZoomStarted;
    private UniqueRandomSequence swipeSequence;
    /// <summary>
    /// Four rotations applied one after another; callers fill them in.
    /// </summary>
    public Vector3[] stuntRotations;
    public EStuntState stuntState;
    public ESwipeDirection direction;

    private void Awake() {

    }

    private string[] feedbackText = { "Awesome", "Great", "Good" };
    public CarStuntState(Car car)
    {
        this.car = car;
        stuntRotations = new Vector3[4];
    }

    private bool failed = false;
    /// <summary>
    /// Scaling the shadow to zero hides it while the car is in the air.
    /// </summary>
    public override void OnEnter()
    {
        failed = false;
        car.shadowTransform.localScale = Vector3.zero;
        cameraZoomStarted = false;
        car.StartExternalCoroutine(StuntCameraCoroutine());
        car.cameraAimYoffset.SetTargetVale(-0.2f, 1f);
    }

    public override void OnUpdate()
    {
        car.TrackPositionUpdate();
        car.WheelsUpdate(15f);
        car.EffectsAndVisualsUpdate();
        // The rotation is reset to zero and the four rotations are applied in this order every
        // frame, each in the transform's local space, so changing the order changes the resulting
        // pose.
        car.stuntTransform.localEulerAngles = Vector3.zero;
        car.stuntTransform.Rotate(stuntRotations[0]);
        car.stuntTransform.Rotate(stuntRotations[1]);
        car.stuntTransform.Rotate(stuntRotations[2]);
        car.stuntTransform.Rotate(stuntRotations[3]);
    }

    public override void OnExit()
    {
        car.stuntTransform.localEulerAngles = Vector3.zero;
    }

    IEnumerator BulletTimeCoroutine(float duration)
    {
        yield return new WaitForSeconds(1);
        Debug.Log("timeScale res ::");
        GameManager.timeScale = 0.15f;
        yield return new WaitForSeconds(duration);
        Debug.Log("timeScale res ::");
        GameManager.timeScale = 1;
    }

    /// <summary>
    /// Turns (radius, height, angle in degrees) into a local offset on a circle around the car. For
    /// example, (7, 5, 0) gives (0, 5, -7), which is 7 behind and 5 up, while (5, -5, 90) gives
    /// (-5, -5, 0), which is 5 to the side and 5 below.
    /// </summary>
    Vector3 RadialOffset(Vector3 v)
    {
        return new Vector3(Mathf.Sin(v.z * Mathf.Deg2Rad) * -v.x, v.y, Mathf.Cos(v.z * Mathf.Deg2Rad) * -v.x);
    }

    IEnumerator StuntCameraCoroutine()
    {
        CameraPlacementData cam = car.trackSegmentStunt.stuntCamera;
        cam.camera.transform.position = car.cachedTransform.TransformPoint(RadialOffset(new Vector3(7, 5, 0)));
        GameManager.gameCamera.SetFixed(cam);
        yield return null;
      
        float startDelay = 0;
     
        // startDelay counts how long the wait lasted, so the orbit that follows takes up the rest
        // of a 7 second budget.
        while (!cameraZoomStarted)
        {
            startDelay += Time.deltaTime;
            if (car.trackSegmentStunt == null)
            {
                yield return false;
            }
            cam.camera.transform.position = car.cachedTransform.TransformPoint(RadialOffset(new Vector3(7, 5, 0)));
            GameManager.gameCamera.UpdateFixed(cam.camera.transform.position, car.cachedTransform.position);
            yield return null;
        }

        // The camera zooms from 7 to 5 and drops from 5 to 0 height over the first 2 s, while the
        // orbit angle goes from 0 to 360 across the whole remaining time. For example, with a 1 s
        // wait the duration is 6, and at t = 3 the angle is 180, which puts the camera in front of
        // the car.
        for (float t = 0, duration = 7 - startDelay; t < duration; t += Time.deltaTime)
        {

            float zoom = (cameraZoomStarted ? Mathf.SmoothStep(7, 5, t / 2.0f) : 7);
            float height = (cameraZoomStarted ? Mathf.SmoothStep(5, 0, t / 2.0f) : 5);
            float offset = (cameraZoomStarted ? Mathf.Lerp(0, 360, t / duration) : 0);


            // Once failed is set, the camera holds the fixed side-and-below offset instead of
            // orbiting.
            if (!failed) {
                cam.camera.transform.position = car.cachedTransform.TransformPoint(RadialOffset(new Vector3(zoom, height, offset)));
            }
            else {
                cam.camera.transform.position = car.cachedTransform.TransformPoint(RadialOffset(new Vector3(5, -5, 90)));
            }
            GameManager.gameCamera.UpdateFixed(cam.camera.transform.position, car.cachedTransform.position);
            yield return null;
        }
    }
}
