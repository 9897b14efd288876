using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Singleton used to adjust Car's status and record all types of Tasks through the game.
/// </summary>
public class CarStatus : MonoSingleton<CarStatus>
{
    /// <summary>
    /// The current max speed of the car.
    /// </summary>
    public static float carMaxSpeed;

    /// <summary>
    /// Flag to assign current speed to car and camera.
    /// </summary>
    public static bool updateCarMaxSpeed = true;

    /// <summary>
    /// The car start speed in car runner mode.
    /// </summary>
    public float startSpeedForCar = 15;

    /// <summary>
    /// The car max speed in car runner mode.
    /// </summary>
    public float maxSpeedForCar = 15;

    /// <summary>
    /// Time to reach max speed in seconds.
    /// </summary>
    public float timeToReachMaxSpeed = 60;

    /// <summary>
    /// The car's max speed in endurance mode.
    /// </summary>
    public float enduranceModeMaxSpeed = 20;

    /// <summary>
    /// Time to reach endurance mode max speed in seconds.
    /// </summary>
    public float timeToReachEnduranceModeMaxSpeed = 30;

    /// <summary>
    /// Defines the tunel minigame duration.
    /// </summary>
    public float tunelMinigameDuration = 15;

    /// <summary>
    /// Defines the speed strip minigame duration.
    /// </summary>
    public float speedStripsMinigameDuration = 15;

    /// <summary>
    /// The car start time.
    /// </summary>
    [HideInInspector]
    public float startTime = 0;

    //start time for the enduranceMode time
    private float enduranceModeStartTime = 0;

    //the start  maxspeed for the endurance mode
    private float enduranceModeStartMaxSpeed = 0;

    /// <summary>
    /// Flag for car game mode purposes (Endurance mode is special Mode triggered by car position
    /// </summary>
    [HideInInspector]
    public bool enduranceMode = false;

    /// <summary>
    /// The current game type of the car.
    /// </summary>
    public static ETaskGameType currentTaskGameType;

    /// <summary>
    /// Task Names to prefab name dictionary.
    /// </summary>
    public static System.Collections.Generic.Dictionary<TaskType, string> taskPrefabNamesDict = new System.Collections.Generic.Dictionary<TaskType, string>
    {
        {TaskType.coinHits, "Coin"},
        {TaskType.bigCoinHits, "Big Coin"},
        {TaskType.AngelReached, "Angel"},
        {TaskType.BellasArtesReached, "Bellas Artes"},
        {TaskType.jumpedVallasBajas, "Jumped Vallas Bajas"},
        {TaskType.jumpedTacos, "Jumped Tacos"},
        {TaskType.jumpedVochos, "Jumped Vochos"},
        {TaskType.jumpedJettas, "Jumped Jettas"},
        {TaskType.nearMissJettas, "Near Jettas"},
        {TaskType.nearMissPeseros, "Near Pesero"},
        {TaskType.nearMissTacos, "nearMissTacos"},
        {TaskType.nearMissVallaAlta, "Near Valla Alta"},
        {TaskType.nearMissVallaBaja, "Near Valla Baja"},
        {TaskType.nearMissVochos, "Near Vochos"},
        {TaskType.runMeters, "Run Meters"},
        {TaskType.VallaAltaSlide, "Slide"},

        //Season 2 USA tasks
        {TaskType.jumpMayanCalendar, "Jumped Mayan Calendars"},
        {TaskType.nearMissMayanCalendar, "Near Mayan Calendars"},
        {TaskType.nearMissMask, "Near Mask"},

        //Chile season tasks
        {TaskType.slideBeachSign, "Slide Beach Sign"},
        {TaskType.nearMissBeachSign, "Near Beach Sign"},
        {TaskType.jumpJetSki, "Jumped Jet Ski"},
        {TaskType.nearMissJetSki, "Near Jet Ski"},
        {TaskType.nearMissJeep, "Near Jeep"},

		// Mexico Season 3
		{TaskType.ChichenItzaReached, "Chichen Itza"},
        {TaskType.NohochMulReached, "Nohoch Mul"}       
    };

    private void Update()
    {
        //Speed up the car by making the scroll speed faster
        float velocity = 0;

        if (!enduranceMode)
        {
            // Lerp clamps the factor to 0..1, so speed stops rising after timeToReachMaxSpeed;
            // with 15 to 25 over 60 s, 30 s in gives 20.
            float interpolation = (Time.time - startTime) / timeToReachMaxSpeed;
            velocity = Mathf.Lerp(startSpeedForCar, maxSpeedForCar, interpolation);
        }
        else
        {
            // Measured from the moment endurance mode begins, not from the run start.
            float interpolation = (Time.time - enduranceModeStartTime) /
                                  timeToReachEnduranceModeMaxSpeed;
            // Starts from the speed held when endurance began, so the speed carries on without a
            // jump.
            velocity = Mathf.Lerp(enduranceModeStartMaxSpeed, enduranceModeMaxSpeed,
                interpolation);
        }

        // Clearing updateCarMaxSpeed lets other code hold carMaxSpeed at a fixed value while this
        // keeps computing.
        if (updateCarMaxSpeed)
            carMaxSpeed = velocity;

    }

    private void EnterEnduranceMode()
    {
        enduranceMode = true;
        // Must be read before further updates so the endurance ramp starts at the current speed.
        enduranceModeStartMaxSpeed = carMaxSpeed;
        enduranceModeStartTime = Time.time;

        Debug.Log("Entered Endurance Mode");
    }
}
