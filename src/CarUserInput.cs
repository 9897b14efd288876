/*
 * Turns player input into car commands. A mouse or touch drag past 25 pixels becomes one
 * ESwipeDirection per press, arrow keys do the same when UICamera.fallThrough is this object, and
 * tilt steering nudges the lane target directly while accelerometerInput is set. A pending
 * direction is taken on the next Update. In Drive it goes to the car once the tutorial is done,
 * and in Stopped on level 1 before the tutorial is done it goes through TutorialInput. A direction
 * reaching Update in any other state is dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class CarUserInput : OptimizedGameObject {
    public ParticleSystem flare;
    public ParticleSystem firstPersonFlare;
    public Animator anim;
    public Transform mesh, firstPersonMesh;
    /// <summary>
    /// Pending direction, written by DetectSwipe or GetKeyboardInput and cleared by Update once
    /// handled.
    /// </summary>
    ESwipeDirection inputDirection = ESwipeDirection.None;
    float swipeMinTime = 0.1f;
    private const float SWIPE_MAGNITUDE_THRESHOLD = 25;
    private float lastClickTime;
    private float shootTimer;
    private Vector2 lastPressPosition;
    private Car _cachedCar;
    public Car cachedCar
    {
        get
        {
            if (_cachedCar == null)
            {
                _cachedCar = GetComponent<Car>();
            }
            return _cachedCar;
        }
    }
    [System.NonSerialized]
    public bool accelerometerInput;
    System.Collections.IEnumerator FadeAccelerometerInstructionsCoroutine(float end, float duration)
    {
        for (float t = 0; t <= duration; t += Time.deltaTime)
        {
            yield return null;
        }
    }
    /// <summary>
    /// A lane smoothTime of 0.1 makes the car follow the tilt closely. EndAccelerometerInput
    /// restores the smoothTime from the car's handling.
    /// </summary>
    public void StartAccelerometerInput(float yOffset)
    {
        accelerometerInput = true;
        cachedCar.lane.smoothTime = 0.1f;
        StartCoroutine(FadeAccelerometerInstructionsCoroutine(1, 0.5f));
        // Invoke looks the method up by its name string, so renaming
        // FaceAccelerometerInstructionsOut stops it from being called.
        Invoke("FaceAccelerometerInstructionsOut", 4);
    }
    void FaceAccelerometerInstructionsOut()
    {
        StartCoroutine(FadeAccelerometerInstructionsCoroutine(0, 0.5f));
    }
    public void EndAccelerometerInput()
    {
        cachedCar.lane.smoothTime = cachedCar.handling;
        // Snaps the tilt-driven lane value to the nearest whole lane, for example 0.6 becomes 1
        // and -0.4 becomes 0.
        cachedCar.lane.targetValue = Mathf.Round(cachedCar.lane.targetValue);
        accelerometerInput = false;
    }
    private Vector2 touchStartPosition;
    // Set until the first press, so the pointer's place before any press is not read as a drag.
    bool swipeDone = true;
    private bool swipeLeftDone = false;
    /// <summary>
    /// Input is read before the swipe check, so a swipe found in this frame is acted on in the next
    /// frame.
    /// </summary>
    void Update()
    {
        if (UICamera.fallThrough == gameObject)
        {
            GetKeyboardInput();
        }
        // Each frame adds 0.15 of the sideways tilt and clamps the lane to [-1, 1]. A steady tilt
        // of 0.5 adds 0.075 per frame and reaches the edge from the middle in 14 frames. While
        // tilt steering is on, a pending direction is left in place until it ends.
        if (accelerometerInput)
        {
            cachedCar.lane.targetValue += Input.acceleration.x * 0.15f;
            cachedCar.lane.targetValue = Mathf.Clamp(cachedCar.lane.targetValue, -1, 1);

        }
        else if (inputDirection != ESwipeDirection.None)
        {
            if (cachedCar.currentState == cachedCar.States["Drive"])
            {
                if (MonoSingleton<UserDataManager>.Instance.gameProgress.tutorialDone)
                {
                    AudioManager.PlaySFX("alrator_sfx_swipes", gameObject, 0.7f);
                    cachedCar.ProcessSwipeDirection(inputDirection);
                }
            }
            else if (cachedCar.currentState == cachedCar.States["Stopped"] && MonoSingleton<UserDataManager>.Instance.CurrentLevel.Level == 1 && !MonoSingleton<UserDataManager>.Instance.gameProgress.tutorialDone)
            {
                StartCoroutine(TutorialInput(inputDirection));
            }
            inputDirection = ESwipeDirection.None;
        }
        // A press records where it started and re-arms detection. Release or a detected swipe
        // disarms it, so each press yields at most one swipe.
        if (Input.GetMouseButtonDown(0))
        {
            touchStartPosition = Input.mousePosition;
            swipeDone = false;
        }
        if (!swipeDone)
        {
            DetectSwipe();
            if (Input.GetMouseButtonUp(0))
            {
                swipeDone = true;
            }
        }
    }
    float pressTimer;
    void DetectSwipe()
    {
        Vector2 diff = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - touchStartPosition;
        // A swipe counts once the pointer has moved more than 25 pixels from where the press
        // started.
        if (!swipeDone && diff.magnitude > SWIPE_MAGNITUDE_THRESHOLD)
        {
            pressTimer = 0;
            float angle = Angle(Vector2.zero, diff);
            touchStartPosition = Input.mousePosition; //next threshold calculation
            swipeDone = true;

            inputDirection = GetSwipeDirection(angle);
        }
    }
    /// <summary>
    /// Atan2 takes x before y, so the angle is measured clockwise from straight up. A drag of (30,
    /// 0) gives 90, (0, -30) gives 180, and (-30, 0) gives -90, which becomes 270.
    /// </summary>
    private float Angle(Vector2 v1, Vector2 v2)
    {
        var angle = Mathf.Atan2(v2.x - v1.x, v2.y - v1.y) / Mathf.PI * 180f;
        if (angle < 0)
        {
            angle += 360;
        }
        return angle;
    }
    /// <summary>
    /// Maps 90 degree sectors centred on up, right, down and left. Boundary angles fall to the
    /// lower sector (45 is Up, 135 is Right), and exactly 0 or anything above 315 is Up.
    /// </summary>
    ESwipeDirection GetSwipeDirection(float angle)
    {
        if (angle > 0 && angle <= 45)
        {
            return ESwipeDirection.Up;
        }
        else if (angle > 45 && angle <= 135)
        {
            return ESwipeDirection.Right;
        }
        else if (angle > 135 && angle <= 225)
        {
            return ESwipeDirection.Down;
        }
        else if (angle > 225 && angle <= 315)
        {
            return ESwipeDirection.Left;
        }
        else
        {
            return ESwipeDirection.Up;
        }
    }

    /// <summary>
    /// Arrow keys set the same pending direction as swipes. When several are pressed in one frame,
    /// the last one checked wins, so Left overrides the others. The remaining keys trigger game
    /// actions directly, some of them through SendMessage by method name, so those names must match
    /// receivers on the car.
    /// </summary>
    void GetKeyboardInput() {
        if (Input.GetKeyDown(KeyCode.UpArrow)) {
            inputDirection = ESwipeDirection.Up;
        }
        if (Input.GetKeyDown(KeyCode.RightArrow)) {
            inputDirection = ESwipeDirection.Right;
        }
        if (Input.GetKeyDown(KeyCode.DownArrow)) {
            inputDirection = ESwipeDirection.Down;
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            inputDirection = ESwipeDirection.Left;
        }
        if (Input.GetKeyDown(KeyCode.Backspace)) {
            GameManager.Instance.GameOver();
        }
        if (Input.GetKeyDown(KeyCode.C)) {
            GameManager.CrashFill = 1;
            cachedCar.SendMessage("EnterCrashMode");
        }
        if (Input.GetKeyDown(KeyCode.L)) {
            cachedCar.SendMessage("EnableFloatingAlrator", 20);
        }
        if (Input.GetKeyDown(KeyCode.H)) {
            cachedCar.SendMessage("ActivateHeadStart", 10);
        }
        if (Input.GetKeyDown(KeyCode.M)) {
            UserDataManager.Coins += 1000;
            Debug.Log("Coins Added");
        }
        if (Input.GetKeyDown(KeyCode.S)) {
            cachedCar.EnableShield();
        }
        if (Input.GetKeyDown(KeyCode.Q)) {
            cachedCar.EnableSuperVitaminas();
        }
    }
    /// <summary>
    /// Acts only when the tutorial's current step asks for this exact direction. It ends the step,
    /// waits 0.2 s, then plays the swipe sound and passes the swipe to the car. A wrong direction
    /// is ignored.
    /// </summary>
    System.Collections.IEnumerator TutorialInput(ESwipeDirection direction)
    {
        switch (direction)
        {
            case ESwipeDirection.Right:
                if (MonoSingleton<TutorialLogic>.Instance.currentTutorialStep == TutorialLogic.TutorialStep.SwipeRight && direction == ESwipeDirection.Right)
                {
                    MonoSingleton<TutorialLogic>.Instance.EndStep();
                    yield return new WaitForSeconds(0.2f);

                    AudioManager.PlaySFX("alrator_sfx_swipes", gameObject, 0.7f);
                    cachedCar.ProcessSwipeDirection(direction);
                }
                break;
            case ESwipeDirection.Left:
                if (MonoSingleton<TutorialLogic>.Instance.currentTutorialStep == TutorialLogic.TutorialStep.SwipeLeft && direction == ESwipeDirection.Left)
                {
                    MonoSingleton<TutorialLogic>.Instance.EndStep();
                    yield return new WaitForSeconds(0.2f);

                    AudioManager.PlaySFX("alrator_sfx_swipes", gameObject, 0.7f);
                    cachedCar.ProcessSwipeDirection(direction);
                }
                break;
            case ESwipeDirection.Up:
                if (MonoSingleton<TutorialLogic>.Instance.currentTutorialStep == TutorialLogic.TutorialStep.SwipeUp && direction == ESwipeDirection.Up)
                {
                    MonoSingleton<TutorialLogic>.Instance.EndStep();
                    yield return new WaitForSeconds(0.2f);

                    AudioManager.PlaySFX("alrator_sfx_swipes", gameObject, 0.7f);
                    cachedCar.ProcessSwipeDirection(direction);
                }
                break;
            case ESwipeDirection.Down:
                if (MonoSingleton<TutorialLogic>.Instance.currentTutorialStep == TutorialLogic.TutorialStep.SwipeDown && direction == ESwipeDirection.Down)
                {
                    MonoSingleton<TutorialLogic>.Instance.EndStep();
                    yield return new WaitForSeconds(0.2f);

                    AudioManager.PlaySFX("alrator_sfx_swipes", gameObject, 0.7f);
                    cachedCar.ProcessSwipeDirection(direction);
                }
                break;
            default:
                break;
        }
    }
}
