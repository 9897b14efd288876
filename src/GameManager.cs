/*
 * Keeps race session state in mostly static fields, finds scene objects lazily, and runs each race
 * from the garage to game over. Start fades the camera, then resets garage state a frame later.
 * StartGame builds the track and resets score, crash fill and the clock before setting playing.
 * Update counts the time-attack clock down. GameOver stops play at once, then after a delay saves
 * progress, shows the result view and empties the spawn pools.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;


public class GameManager : MonoSingleton<GameManager>
{
	public static int crashIncrementValueIdex = 0;
	public static float[] crashIncrement = new float[]{1/5f, 1/7f, 1/9f, 1/10f};

	public Shader opaqueShader;
	public Shader distanceAlphaShader;

	bool playing = false;
	#region instance variables
	public bool Playing { get { return playing; } set { playing = value; } }
	
	float gameTime = 0;
	public static float timeScale = 1;
	
	float gameStartTime = 0;
	public static float Distance = 0;
	
	bool timeAttackMode = false;
	
	static GameSettings _settings;
	/// <summary>
	/// Loaded from Resources on first access and cached. It stays null if no "Game Settings" asset
	/// of that type exists, and the next access tries again.
	/// </summary>
	public static GameSettings settings
	{
		get
		{
			if (_settings == null)
			{
				_settings = Resources.Load("Game Settings", typeof(GameSettings)) as GameSettings;
			}
			return _settings;
		}
	}
	
	static AlratorCamera _gameCamera;
	/// <summary>
	/// Found by a scene scan on first use and cached. A destroyed object compares equal to null in
	/// Unity, so the next access searches again; the two getters below work the same way.
	/// </summary>
	public static AlratorCamera gameCamera
	{
		get
		{
			if (_gameCamera == null)
			{
				_gameCamera = FindObjectOfType(typeof(AlratorCamera)) as AlratorCamera;
			}
			return _gameCamera;
		}
	}
	
	static TrackCreator _trackCreator = null;
	public static TrackCreator trackCreator
	{
		get
		{
			if (_trackCreator == null)
			{
				_trackCreator = FindObjectOfType(typeof(TrackCreator)) as TrackCreator;
			}
			return _trackCreator;
		}
	}
	
	static Garage _garage = null;
	public static Garage garage
	{
		get
		{
			if (_garage == null)
			{
				_garage = FindObjectOfType(typeof(Garage)) as Garage;
			}
			return _garage;
		}
	}
	
	static Car _car = null;
	/// <summary>
	/// Loaded once from the last selected car in saved progress. A later change to that selection
	/// is not picked up while the cached car exists.
	/// </summary>
	public static Car car
	{
		get
		{
			if (_car == null)
			{
				_car = Car.Load(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar);
			}
			return _car;
		}
	}
	
	static float _score = 0;
	public static float Score
	{
		get { return _score; }
		// Every write mirrors the value into saved progress, truncated toward zero (12.9 becomes
		// 12), and asks the mission manager to recheck completion.
		set
		{
			_score = value;
			MonoSingleton<UserDataManager>.Instance.gameProgress.score = (int)_score;
			MonoSingleton<MissionManager>.Instance.UpdateCompletionStatus();
		}
	}
	
	static FogWiper _forgWiper = null;
	
	static float _remainingTime = 0;
	public static float RemainingTime
	{
		get { return _remainingTime; }
		set { _remainingTime = value; }
	}
	
	#region crash
	static FloatSDInterpolator crashSmooth = new FloatSDInterpolator(0.3f);
	static float _crashFill = 0;
	public static float CrashFill
	{
		get { return _crashFill; }
		// Clamped to 0..1 before use. For example, 1.3 is stored as 1 and turns tire fire on,
		// while 0.99 turns it off; the smoother receives the clamped target.
		set
		{
			_crashFill = Mathf.Clamp01(value);
			if (_crashFill == 1) car.EnableTireFire(true);
			else car.EnableTireFire(false);
			crashSmooth.targetValue = _crashFill;
		}
	}
	#endregion
	
	static float _previousRealTime = 0;
	static float _realtimeDelta = 0;

	public static float realTimeDelta {get { return _realtimeDelta; } }

	static List<bool> _dailyChallenge;
	public static List<bool> dailyChallenge { get { return _dailyChallenge; } }
	#endregion
	
	/// <summary>
	/// True while the first FB.Init from Awake is pending, so a resume in OnApplicationPause does
	/// not start a second init.
	/// </summary>
	bool fbActivating=false;
	public override void Init ()
	{
		// set target frame rate
		Application.targetFrameRate = 60;

		#region set language
		string LanguageSet = "Spanish";
		if (!MonoSingleton<UserDataManager>.Instance.gameProgress.languageSent || MonoSingleton<UserDataManager>.Instance.gameProgress.languageSet != LanguageSet)
		{
			MonoSingleton<UserDataManager>.Instance.gameProgress.languageSet	= LanguageSet;
			MonoSingleton<UserDataManager>.Instance.gameProgress.languageSent	= true;
			MonoSingleton<UserDataManager>.Instance.Save();
		}
		#endregion
		#region Set the player car
		PlayerPrefs.SetInt("selectedCar", MonoSingleton<UserDataManager>.Instance.gameProgress.lastPlayableCar);
		#endregion
	}

	protected override void OnApplicationQuit ()
	{
		PlayerPrefs.SetInt("restartGame", 0);
		PlayerPrefs.SetInt("showGarage", 0);
		PlayerPrefs.SetInt("selectedCar", MonoSingleton<UserDataManager>.Instance.gameProgress.lastPlayableCar);

		base.OnApplicationQuit ();
	}
	void Awake()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
			if(FB.IsLoggedIn)
			{
				FBWrapper.FriendList();
			}
		}
		else
		{
			//Handle FB.Init
			fbActivating=true;
			FB.Init(() => {
				fbActivating=false;
				FB.ActivateApp();
			});
		}
	}
	void OnApplicationPause (bool pauseStatus)
	{
		if(!pauseStatus && !fbActivating)
		{
			if (FB.IsInitialized)
			{
				Debug.Log("is initialized");

				FB.ActivateApp();
			}
			else
			{
				Debug.Log(" init");
				//Handle FB.Init
				FB.Init( () => {
					FB.ActivateApp();
				});
			}
		}
	}
	
	IEnumerator Start()
	{
		if(gameCamera!=null)
		{
			gameCamera.fade=1;
		}
		
		_previousRealTime = Time.realtimeSinceStartup;
		yield return null;
		StartGarage();
	}
	
	void Update()
	{
		if(IsPlaying() && timeAttackMode)
		{
			// The countdown pauses while a battle or tunnel driver is active, but the zero check
			// still runs. GameOver is not repeated on the next frame because its coroutine clears
			// playing before its first yield.
			if (REVCarBattleDriver.current == null && REVCarTunnelDriver.current == null)
				RemainingTime -= Time.deltaTime;
			if (_remainingTime <= 0 && car.currentState.name != "Stunt")
				GameOver();
		}
		_realtimeDelta = Time.realtimeSinceStartup - _previousRealTime;
		gameTime += Time.deltaTime;
		_previousRealTime = Time.realtimeSinceStartup;
	}
	
	public static void SetTimeAttackMode(bool attackMode){ MonoSingleton<GameManager>.Instance.timeAttackMode = attackMode; }
	public static bool GetTimeAttackMode(){ return  MonoSingleton<GameManager>.Instance.timeAttackMode; }
	
	public static bool IsPlaying()
	{
		return MonoSingleton<GameManager>.Instance.playing;
	}
	
	void StartGarage()
	{
		if (gameCamera != null)
			gameCamera.Reset();
		AlratorCamera.stopFollowing = false;
		MonoSingleton<CarStatus>.Instance.startTime = Time.time;

		CarStatus.updateCarMaxSpeed = true;
		MonoSingleton<CarStatus>.Instance.enduranceMode = false;
		
		if (PlayerPrefs.GetInt("restartGame", 0) == 1)
		{
			MonoSingleton<MissionManager>.Instance.StartTracking();
		}
	}
	
	public static void StartGame()
	{
		// The track is initialized before assembly starts. The real-time start mark is taken
		// between the two steps.
		trackCreator.InitializeTrack ();
		
		MonoSingleton<GameManager>.Instance.gameStartTime = Time.realtimeSinceStartup;
		
		trackCreator.StartTrackAssembly();
		
		if (MonoSingleton<GameManager>.Instance.timeAttackMode)
			RemainingTime = 60;
		
		MonoSingleton<UserDataManager>.Instance.gameProgress.currentGameCoins = 0;
		MonoSingleton<UserDataManager>.Instance.previousTotalPlayTime = MonoSingleton<UserDataManager>.Instance.gameProgress.totalPlayTime;
		
		gameCamera.SetRaceCamera();

		car.StartRace();
		
		// Score and CrashFill go through their setters, so saved progress, missions and tire fire
		// are reset as well.
		Score = 0;
		CrashFill = 0;
		crashIncrementValueIdex = 0;
		MonoSingleton<GameManager>.Instance.playing = true;
		MonoSingleton<GameManager>.Instance.gameTime = 0;
		
		Obstacle.spawnedObstacleCount = 0;
	}
		
	public void GameOver()
	{
		GameManager.timeScale = 1.0f;
		StartCoroutine(GameOverCoroutine());
	}
	
	IEnumerator GameOverCoroutine()
	{
		// Everything up to the first yield runs inside the GameOver call, so playing is already
		// false when that call returns.
		MonoSingleton<MissionManager>.Instance.StopTracking();
		// Example: a race started at 100 s real time and over at 160 s adds 60 s. Revive moves the
		// mark, so the same time is not counted twice.
		MonoSingleton<UserDataManager>.Instance.gameProgress.totalPlayTime = MonoSingleton<UserDataManager>.Instance.gameProgress.totalPlayTime + (Time.realtimeSinceStartup-gameStartTime);
		playing = false;
		yield return new WaitForSeconds(1.5f);
		car.Stop();
		
		MonoSingleton<UserDataManager>.Instance.gameProgress.revivesUsed = 0;
		
		MonoSingleton<UserDataManager>.Instance.Save();
		
		UIHUDView.Instance.OnGameOverShow();
		
		MonoSingleton<UserDataManager>.Instance.gameProgress.gamesPlayed++;
		MonoSingleton<UserDataManager>.Instance.Save();
		
		// One named pool is cleared per frame. The names stay registered in PoolManager.Pools but
		// hold no prefab pools afterward.
		foreach(KeyValuePair<string,SpawnPool> pairs in PoolManager.Pools)
		{
			pairs.Value.Clear();
			
			yield return 0;
		}

		MonoSingleton<PoolManager>.Instance.prefabs=null;

		AsyncOperation asyncOp=Resources.UnloadUnusedAssets();
		
		yield return asyncOp;
		
		System.GC.Collect();
	}
	
	public void Revive()
	{
		// The next GameOver adds only the time since this revive. The score is left as it was.
		gameStartTime=Time.realtimeSinceStartup;
		playing = true;
		
		if (MonoSingleton<GameManager>.Instance.timeAttackMode)
			RemainingTime = 60;

		Debug.Log("Remaining time : " + RemainingTime);
		car.RestoreFromCrash();
		// In a battle, the car jumps to max speed after the max-speed flag is raised, and the
		// driver re-enters its previous state.
		if (REVCarBattleDriver.current != null)
		{
			CarStatus.updateCarMaxSpeed = true;
			car.speed = CarStatus.carMaxSpeed;
			REVCarBattleDriver.current.SetState(REVCarBattleDriver.current.previousState.name, 0);
		}
	}
}
