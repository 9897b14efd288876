/*
 * Holds the player's persistent progress and exposes it to the rest of the game. GameProgress
 * carries the saved values plus per-track counters. UserDataManager owns one instance: Init calls
 * Load, which reads it from the JSON stored under the PlayerPrefs key "GameProgress", and Save
 * writes it back, including when the application quits. Static properties read straight through
 * the singleton's gameProgress, so they only work after Load has run. The manager also turns play
 * time into XP levels through a fixed threshold table, counts still-locked items the coin balance
 * reaches, and lists car resources unlocked at a level.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using System;
using Newtonsoft.Json;

/// <summary>
/// Per-area counters, all starting at zero. GameProgress keeps one instance per track or bonus name
/// and one under "Global", and they are saved with it.
/// </summary>
[System.Serializable]
public class EnvironmentTriggerData {
	public int coinHits;
	public int coinHitsWithMagnetPower;
	public int coinHitsWithoutMagnetPower;
	public int bigCoinHits;
	public int TacoHits;
	public int vallaBajaHits;
	public int vallaAltaHits;
	public int jumpedTacos;
	public int jumpedVallaBaja;
	public int jumpedVochos;
	public int jumpedJettas;
	public int jumpedCarCrash;
	public int jumpedMayanCalendar;
	public int jumpedJetSki;
	public int angelReached;
	public int bellasArtesReachedn;
	public int chichenItzaReached;
	public int nohochMulReached;
	public int magnetHits;
	public int shieldHits;
	public int nearMissVocho;
	public int nearMissJetta;
	public int nearMissPesero;
	public int nearMissVallaAlta;
	public int nearMissVallaBaja;
	public int nearMissTacos;
	public int nearMissMayanCalendar;
	public int nearMissMask;
	public int nearMissBeachSign;
	public int nearMissJetSki;
	public int nearMissJeep;
	public int vallaAltaSlide;
	public int slideBeachSign;
	public int metersRunned;

}

[System.Serializable]
public class StoreTriggerData {
	public int powerUpsUpgraded;
	public int upgradesBuyed;
	public int carsFullyUpgraded;
}

/// <summary>
/// Json.NET builds this class through its parameterless constructor and then sets only the fields
/// present in the stored JSON, so a save lacking a field keeps the constructor's value. Fields
/// marked NonSerialized are left out of the JSON and come back at their defaults on every load.
/// </summary>
[System.Serializable]
public class GameProgress
{
	//Powerups bools
	public bool ShieldUnlock;
	public bool MagnetUnlock;
	public bool MegaUnlock;
	public bool SuperVitaminaUnlock;
	public bool SamuraiSwordUnlock;
	public bool FloatingAlratorUnlock;
	public bool AlratorNormalUnlock = true;//UNLOCKED BY DEFAULT
	public bool AlratorBomberoUnlock;
	public bool AlratorCharroUnlock;
	public bool AlratorCorredorUnlock;
	public bool AlratorSantaUnlock;
	public bool AlratorCupidoUnlock;
	public bool AlratorHuicholUnlock;
	public bool AlratorAstronautaUnlock;
	public bool AlratorAztecaUnlock;
	public bool AlratorSamuraiUnlock;
	public int PowerUpsUnlocked = 0;
	public int CostumesUnlocked = 0;

	public bool languageSent = false;
	public string languageSet = "";

	public bool tutorialDone = false;

	public float totalPlayTime = 0f;

	//Game Score
	public int score = 0;
	public int lastSelectedCar = 0;
	public int lastPlayableCar = 0;
	public int lastLevelPlayed = 0;
	public int levelsCompleted = 0;
	public int levelsPerfectCleared = 0;
	public int highScore = 0;
	public int lastDailyRewardCollectionDay = 0;
	public int dailyRewardIndex = 0;

	//Walked distance this play through
	[NonSerialized] public int distance = 0;
	//Walked distance in all plays together
	public float totalDistance = 0.0f;

	public bool hasLoggedInFacebook = false;

	//Coins obtained playin and buying them
	public int coins = 0;

	//Using coin doubler
	public bool coinDoubler = false;

	//Start boosters Upgrades
	public int headStartUpgrade = 1;
	public int shieldUpgrade = 1;
	public int magnetUpgrade = 1;
	public int airBoosterUpgrade = 1;
	public int rocketUpgrade = 1;
	public int coinSplitterUpgrade = 1;
	public int revMiniGameUpgrade = 1;
	public int speedStripsMiniGameUpgrade = 1;
	public float musicVolume = 0.5f;
	public float sfxVolume = 1f;
	public string mapProgressString = "";

	//Times you see the revive screen
	public int revivesUsed = 0;
	public bool reviveForever = false;

	public int gamesPlayed = 0;

	//Cars bought by Player - Default values
	[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
	public List<string> buyedCarNames = new List<string> {"Super Blitzen", "Baja Truck", "Quick N' Sik", "Fast 4WD"};

	//Booster bought by Player - Default values
	[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
	public List<string> boughtPowerUps = new List<string> {"None"};

	//Test: App in Review mode
	public bool appHasBeenRated = false;
	//Review mode: no need to ask again
	public bool dontAskAgain = false;

	//lives
	public int fuel = 1;
	
	public int currentMissionIndex = 1;
	
	[NonSerialized]
	public bool[] previousMissionProgress = new bool[3];
	public bool[] currentMissionProgress = new bool[3];
	
	public int headStartsUsed = 0;
	public int dailyRewardsCollected = 0;
	[NonSerialized] public int currentGameCoins = 0;
	[NonSerialized] public float currentXPProgress = 0;
	public bool welcomeMessageShown = false;

	public Dictionary <string, EnvironmentTriggerData> environmentTriggerDataDictionary = new Dictionary<string, EnvironmentTriggerData>();
	public StoreTriggerData storeTriggerData = new StoreTriggerData();
	public Dictionary <string, bool> achievementCompletion = new Dictionary<string,bool>();

	public Dictionary <string, int> carActiveUpgrades = new Dictionary<string, int>();

	public GameProgress() {
		ShieldUnlock = false;
		MagnetUnlock = false;
		MegaUnlock = false;
		SuperVitaminaUnlock = false;
		FloatingAlratorUnlock = false;
		AlratorNormalUnlock = true;
		AlratorSantaUnlock = false;
		AlratorCupidoUnlock = false;
		AlratorBomberoUnlock = false;
		AlratorCharroUnlock = false;
		AlratorCorredorUnlock = false;
		PowerUpsUnlocked = 0;
		CostumesUnlocked = 0;

		languageSent = false;
		languageSet = "";

		tutorialDone = false;

		totalPlayTime = 0f;
		
		score = 0;
		lastLevelPlayed = 0;
		lastPlayableCar = 0;
		levelsCompleted = 0;
		levelsPerfectCleared = 0;

		highScore = 0;
		
		//Start boosters Upgrades
		headStartUpgrade = 1;
		shieldUpgrade = 1;
		magnetUpgrade = 1;
		airBoosterUpgrade = 1;
		rocketUpgrade = 1;
		coinSplitterUpgrade = 1;
		revMiniGameUpgrade = 1;
		speedStripsMiniGameUpgrade = 1;

		mapProgressString = "";

		musicVolume = 0.5f;
		sfxVolume = 1f;

		hasLoggedInFacebook = false;

		lastDailyRewardCollectionDay = 0;
		dailyRewardIndex = 0;

		//Cars bought by Player
		buyedCarNames = new List<string> {"Super Blitzen", "Baja Truck", "Quick N' Sik", "Fast 4WD"};
		
		//Booster bought by Player
		boughtPowerUps = new List<string> {"None"};
		
		coins = 0;
		
		//Using coin doubler
		coinDoubler = false;
		
		// The constructor runs after the field initializers, so a new progress starts with 3 fuel
		// rather than 1.
		fuel = 3;

		//Times you see the revive screen
		revivesUsed = 0;
		
		reviveForever = false;
		
		//Start number of games played
		gamesPlayed = 0;
		
		//Test: App in Review mode
		appHasBeenRated = false;
		//Review mode: no need to ask again
		dontAskAgain = false;
		
		//MISSIONS
		currentMissionIndex = 1;
		
		previousMissionProgress = new bool[3];
		currentMissionProgress = new bool[3];
		
		headStartsUsed = 0;
		dailyRewardsCollected = 0;
		
		environmentTriggerDataDictionary = new Dictionary<string, EnvironmentTriggerData>();
		// These eight names are the keys a fresh progress holds. The static accessors in
		// UserDataManager and currentEnvironmentTriggerData look entries up by name and throw
		// KeyNotFoundException when a key is absent.
		environmentTriggerDataDictionary.Add("Global", new EnvironmentTriggerData());
		environmentTriggerDataDictionary.Add("01 Desert Track", new EnvironmentTriggerData());
		environmentTriggerDataDictionary.Add("02 City Track", new EnvironmentTriggerData());
		environmentTriggerDataDictionary.Add("03 Monster Madness Track", new EnvironmentTriggerData());
		environmentTriggerDataDictionary.Add("03 Beach", new EnvironmentTriggerData());
		environmentTriggerDataDictionary.Add("Tunnel Bonus", new EnvironmentTriggerData());
		environmentTriggerDataDictionary.Add("Speed Strip Bonus", new EnvironmentTriggerData());
		environmentTriggerDataDictionary.Add("Orange Tunnel", new EnvironmentTriggerData());

		storeTriggerData = new StoreTriggerData();
		
		currentGameCoins = 0;
		currentXPProgress = 0f;

		welcomeMessageShown = false;

		achievementCompletion = new Dictionary<string, bool>();

		carActiveUpgrades = new Dictionary<string, int>();
	}
	
	//THIS FUNCTION IS TO CLEAR ALL THE MISSIONS PROGRESS AND SHOW NEW MISSIONS
	public void ClearCurrentMissionProgress(){
		// Both arrays go back to three false entries, so the previous state no longer reflects
		// what was loaded.
		previousMissionProgress = new bool[3];
		currentMissionProgress = new bool[3];
	}
	
	
	
}

public class UserDataManager : MonoSingleton<UserDataManager>
{
	/// <summary>
	/// XP thresholds indexed by level, 21 entries for levels 0 to 20, each multiplied by 60 before
	/// being compared with play time.
	/// </summary>
	int[] xpLevelValues = {0,10,18,33,61,117,198,337,579,998,1727,2564,3805,5651,
		8399,12489,15456,19095,23593,29154,36029};
	
	[NonSerialized]
	public GameProgress gameProgress;
	[NonSerialized]
	public float previousTotalPlayTime;
	/// <summary>
	/// These static shortcuts read and write through the singleton's gameProgress, so they throw on
	/// a null reference if Load has not run yet.
	/// </summary>
	public static int Coins {
		get { return MonoSingleton<UserDataManager>.Instance.gameProgress.coins; }
		set { MonoSingleton<UserDataManager>.Instance.gameProgress.coins = value; }
	}

	public static int Fuel {
		get { return MonoSingleton<UserDataManager>.Instance.gameProgress.fuel; }
		set { MonoSingleton<UserDataManager>.Instance.gameProgress.fuel = value; }
	}

	public static EnvironmentTriggerData globalTriggerData {
		get {
			return MonoSingleton<UserDataManager>.Instance.gameProgress.environmentTriggerDataDictionary["Global"];
		}
	}
	
	public static EnvironmentTriggerData desertTriggerData {
		get {
			return MonoSingleton<UserDataManager>.Instance.gameProgress.environmentTriggerDataDictionary["01 Desert Track"];
		}
	}
	
	public static EnvironmentTriggerData cityTriggerData {
		get {
			return MonoSingleton<UserDataManager>.Instance.gameProgress.environmentTriggerDataDictionary["02 City Track"];
		}
	}
	
	public static EnvironmentTriggerData monsterMadnessTriggerData {
		get {
			return MonoSingleton<UserDataManager>.Instance.gameProgress.environmentTriggerDataDictionary["03 Monster Madness Track"];
		}
	}

	public static EnvironmentTriggerData orangeTrackTriggerData {
		get {
			return MonoSingleton<UserDataManager>.Instance.gameProgress.environmentTriggerDataDictionary["Tunnel Bonus"];
		}
	}

	public static EnvironmentTriggerData speedStripBonusTriggerData {
		get {
			return MonoSingleton<UserDataManager>.Instance.gameProgress.environmentTriggerDataDictionary["Speed Strip Bonus"];
		}
	}

	public static EnvironmentTriggerData tunnelBonusTriggerData {
		get {
			return MonoSingleton<UserDataManager>.Instance.gameProgress.environmentTriggerDataDictionary["Orange Tunnel"];
		}
	}

	/// <summary>
	/// Keyed by the current environment's name, which must match one of the dictionary keys
	/// exactly, for example "02 City Track".
	/// </summary>
	public static EnvironmentTriggerData currentEnvironmentTriggerData {
		get {
			return MonoSingleton<UserDataManager>.Instance.gameProgress.environmentTriggerDataDictionary[GameManager.trackCreator.GetCurrentEnvironment().name];
		}
	}
	
	public static StoreTriggerData storeTriggerData {
		get {
			return MonoSingleton<UserDataManager>.Instance.gameProgress.storeTriggerData;
		}
	}
	
	public static bool[] currentMissionProgress {
		get {
			return MonoSingleton<UserDataManager>.Instance.gameProgress.currentMissionProgress;
		}
	}

	
	public string senderID;

	public MapLevelInfo CurrentLevel;
	public MapLevelData CurrentLevelData;

	/// <summary>
	/// Counts each still-locked item whose coin threshold the balance reaches. For example, 5000
	/// coins with nothing unlocked passes the checks at 1500, 2300 and the four at 5000, giving 6.
	/// AlratorNormalUnlock is not counted.
	/// </summary>
	public static int AvailablePurchases {
		get {
			int coins = Coins;
			int available = 0;
			if (coins >= 2300)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.MagnetUnlock)
				{
					available++;
				}
			}
			if (coins >= 1500)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.ShieldUnlock)
				{
					available++;
				}
			}

			if (coins >= 5000)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.MegaUnlock)
				{
					available++;
				}
			}

			if (coins >= 13000)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.SuperVitaminaUnlock)
				{
					available++;
				}
			}

			if (coins >= 7500)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.FloatingAlratorUnlock)
				{
					available++;
				}
			}

			if (coins >= 10000)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.SamuraiSwordUnlock)
				{
					available++;
				}
			}

			if (coins >= 5000)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorBomberoUnlock)
				{
					available++;
				}
			}

			if (coins >= 10000)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorCharroUnlock)
				{
					available++;
				}
			}

			if (coins >= 15000)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorCorredorUnlock)
				{
					available++;
				}
			}

			if (coins >= 5000)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorSantaUnlock)
				{
					available++;
				}
			}

			if (coins >= 5000)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorCupidoUnlock)
				{
					available++;
				}
			}

			if (coins >= 35000)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorAstronautaUnlock)
				{
					available++;
				}
			}

			if (coins >= 25000)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorAztecaUnlock)
				{
					available++;
				}
			}

			if (coins >= 30000)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorHuicholUnlock)
				{
					available++;
				}
			}

			if (coins >= 20000)
			{
				if (!MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorSamuraiUnlock)
				{
					available++;
				}
			}
			return available;
		}
	}
	
	void Update() {
	}


	/// <summary>
	/// Writes progress to PlayerPrefs when the application exits.
	/// </summary>
	void OnApplicationQuit() {
		Save();
	}

	//don't make monobehaviors use constructors.
	//while singletons don't destroy between scene loads,
	//constructors are called every time a script gets referenced
	//use Awake() or Init() for initialization
	override public void Init() {
		Load();
	}

	public void Save() {
		// The whole GameProgress goes into one JSON string under "GameProgress", and NonSerialized
		// fields are not written.
		string serializedGameProgress = JsonConvert.SerializeObject(gameProgress);
		PlayerPrefs.SetString("GameProgress", serializedGameProgress);
	}

	public void Load() {
		string serializedGameProgress = PlayerPrefs.GetString("GameProgress");

		// No stored string, as on first launch or after Clear, starts from a fresh progress with
		// default values.
		if (string.IsNullOrEmpty(serializedGameProgress)) {
			gameProgress = new GameProgress();
		} else {
			gameProgress = JsonConvert.DeserializeObject<GameProgress>(serializedGameProgress);

			// DeserializeObject returns null for a stored JSON null, and the code then falls back
			// to fresh data.
			if (gameProgress == null) {
				gameProgress = new GameProgress();
				Debug.Log("User Data Deserialized with errors, creating clean data structure");
			} else {
				// Copies the first three saved mission flags into the unsaved previous array. The
				// saved array is expected to hold at least three entries.
				for(int i = 0 ; i < 3 ; i ++){
					gameProgress.previousMissionProgress[i] = gameProgress.currentMissionProgress[i];
				}
			}

		}

		// The current level selection is dropped on every load.
		CurrentLevel = null;
		CurrentLevelData = null;

	}

	/// <summary>
	/// Deletes every PlayerPrefs key, not only "GameProgress", and resets gameProgress in memory
	/// without saving, so the stored data stays empty until the next Save. AchievementManager is
	/// re-initialised only after the new progress is in place.
	/// </summary>
	public void Clear() {
		PlayerPrefs.DeleteAll();
		if(FB.IsLoggedIn){
			FB.LogOut();
		}
		if (GameControl.control != null)
			GameControl.control.starkLista.Clear();
		gameProgress = new GameProgress();
		MonoSingleton<AchievementManager>.Instance.Init();
	}
	
	/// <summary>
	/// Counts how many thresholds, from index 1 upward, the play time strictly exceeds after
	/// scaling by 60, then steps back one. For totalPlayTime 700: 700 &gt; 600 moves on, 700 &gt;
	/// 1080 fails, so the counter stops at 2 and the level is 1. Exactly 600 still gives 0, and any
	/// time above 36029 × 60 runs off the table and gives 20.
	/// </summary>
	public int GetXP(float totalPlayTime){
		int counter = 1;
		for (; counter < xpLevelValues.Length && (int)totalPlayTime > xpLevelValues[counter]  * 60; counter++) {
			
		}
		
		counter--;
		return Mathf.Min(counter,xpLevelValues.Length - 1);
	}
	
	/// <summary>
	/// Returns the play time needed for a level, clamped to the top level. Level 3 gives 33 × 60 =
	/// 1980, level 25 is treated as 20, and a negative level throws.
	/// </summary>
	public int GetPlayTimeforXPLevel(int xpLevel){
		xpLevel =  Mathf.Min(xpLevel,xpLevelValues.Length - 1);
		return xpLevelValues[xpLevel] * 60;
	}
	
	/// <summary>
	/// Unlike GetPlayTimeforXPLevel this does not clamp, so an index outside 0 to 20 throws. The
	/// raw table value is returned without scaling.
	/// </summary>
	public int XPlevelValue(int xp){
		return xpLevelValues[xp];
	}
	
	/// <summary>
	/// Only copies the map data into gameProgress; it reaches storage on the next Save.
	/// </summary>
	public void LoadMapProgressIntoUserDataManager(){
		gameProgress.mapProgressString = MonoSingleton<MapManager>.Instance.GetiCloudBackupData();
	}
	
	
	/// <summary>
	/// Loads every Car under the Resources folder Cars/ on each call and keeps those whose
	/// XPToUnlock equals the level exactly. A level with no cars yields an empty list.
	/// </summary>
	public static List<Car> GetAvailableCarsForXPLevel(int XPLevel){
		Car[] allCars = Resources.LoadAll<Car>("Cars/");
		List<Car> availableCars = new List<Car>();
		foreach (var car in allCars) {
			if(car.XPToUnlock == XPLevel){
				availableCars.Add(car);
			}
		}
		return availableCars;
	}

	public Dictionary<string,Texture> CacheProfilePics = new Dictionary<string, Texture>();
	
}
