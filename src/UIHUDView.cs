/*
 * Runs the in-game HUD, keeping one live instance and showing coins, score and mission progress.
 * Its show animation saves the chosen car and then starts the game, and at game over it picks the
 * win or the fail screen. Escape opens an exit prompt with time stopped, and OnNotificationResult
 * restores the saved time scale and the car audio, returning to the previous scene on option 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(UIView))]
public class UIHUDView : UISceneView {
	
	private static UIHUDView _instance;

	public Text CoinsText;
	public Text ScoreText;
	public RectTransform CoinsTransform;
	public UIMissionProgress MissionProgress;
	public UIPauseView PauseView;
	public UIGameOverWinView GameOverWinView;
	public UIGameOverFailView GameOverFailView;
	public UITimerNotificationView TimerNotificationView;
	public UINotificationView ExitGameView;

	protected int Coins;
	protected int Score;
	protected float prevTimeScale;
	protected bool GameOver;

	/// <summary>
	/// Assigning a new instance destroys the previous instance's GameObject, so only the latest HUD
	/// survives.
	/// </summary>
	public static UIHUDView Instance {
		get { return _instance;}
		set {
			if(_instance != null)
				Destroy(_instance.gameObject);
			
			_instance = value;
		}
	}


	protected override void Awake()
	{
		base.Awake ();
		Instance = this;

	}

	// Update is called once per frame
	void Update () 
	{
		// Escape is ignored while the pause or exit prompt is showing or after game over, so a
		// second press can't store a time scale of 0 in prevTimeScale.
		if(Input.GetKeyDown(KeyCode.Escape) 
		   && !PauseView.isActiveAndEnabled 
		   && !ExitGameView.isActiveAndEnabled
		   && !GameOver)
		{
			Debug.Log("Back");

			GameManager.car.GetComponent<AudioSource>().Pause();
			prevTimeScale = Time.timeScale;
			Time.timeScale = 0f;
			ExitGameView.ShowNotification(this);
		}
	}

	/// <summary>
	/// When the app goes to the background during play, the pause view opens unless it is already
	/// showing.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus && !PauseView.isActiveAndEnabled && MonoSingleton<GameManager>.Instance.Playing)
		{
			PauseView.ShowNotification(this);
		}
	}


	protected override void Initialize ()
	{
		base.Initialize ();
		Coins = 0;
		Score = 0;
		CoinsText.text = "0";
		ScoreText.text = "0";
		MissionProgress.Value = 0f;
	}

	protected override IEnumerator ShowViewAnim (UIView view)
	{
		
		// The chosen car's index is stored under two preference keys and in saved progress before
		// play starts.
		PlayerPrefs.SetInt("GameAlratorIndex", Car.index(GameManager.car.name));
		PlayerPrefs.SetInt("selectedAlrator", Car.index(GameManager.car.name));
		UserDataManager.Instance.gameProgress.lastPlayableCar = Car.index(GameManager.car.name);
		UserDataManager.Instance.Save();

			MissionManager.Instance.StartTracking();
			// After a half-second wait, time-attack mode is turned off, the camera fades in and
			// the game starts.
			yield return new WaitForSeconds(0.5f);
			GameManager.SetTimeAttackMode(false);
			GameManager.gameCamera.FadeIn(0.5f);
			GameManager.StartGame();
		UICamera.fallThrough = GameManager.car.gameObject;
			yield return 0;
	}




	public void UpdateCoins(int coins)
	{
		Coins = coins;
		// The space in "# ##0" is a literal, so 12345 is shown as "12 345".
		CoinsText.text = Coins.ToString("# ##0");
	}

	public void SetScore(int score)
	{
		Score = score;
		ScoreText.text = Score.ToString("# ##0");
	}

	public void UpdateMissionProgress(float value)
	{
		MissionProgress.Value = value;
	}

	public Vector3 GetCoinsPosition()
	{
		return Camera.main.ScreenToViewportPoint(CoinsTransform.position);
	}

	public void OnGameOverShow()
	{
		GameOver = true;
		// A positive MissionsStatus opens the win screen and any other value opens the fail
		// screen, while GameOver blocks the Escape prompt from then on.
		if(MissionManager.Instance.MissionsStatus() > 0)
		{
			GameOverWinView.ShowNotification(this);
		}
		else
			GameOverFailView.ShowNotification(this);
	}

	public void StartTimer(float time, TimerType type)
	{
		TimerNotificationView.StartTimer(time, type);
	}
	public void StopTimer()
	{
		TimerNotificationView.CloseNotification();
	}

	#region UINotifiactionView Delegate
	/// <summary>
	/// Any answer resumes the car audio and restores prevTimeScale, and option 0 also leaves the
	/// scene through Loader.GoBack.
	/// </summary>
	public override void OnNotificationResult (UINotificationView sender, int option)
	{
		GameManager.car.GetComponent<AudioSource>().Play();
		Time.timeScale = prevTimeScale;
		if(option == 0)
		{
			Loader.GoBack();
		}
	}

	#endregion

	#region Callbacks
	public void OnPauseBtn()
	{
		PauseView.ShowNotification(this);
	}

	public void OnGameReset()
	{
		Loader.Reload();
	}

	public void OnShopClick()
	{
		Loader.LoadLevel("Shop", false);
	}
	#endregion
}
