/*
 * Runs the level-selection map: it keeps a static list of per-level progress records, stores it in
 * a binary file under the persistent data path, and tilts the map about its X axis from touch
 * drags, with a coast after release. Init collects the child MapLevel components and either loads
 * the file or, if the static list is already filled, reuses it; both routes end in
 * SetDefaultValues, which pairs each level with a record and picks the first incomplete one as
 * current. EvaluateProgress, started from Start, needs the CacheTransform and CurrentLevel that
 * Init sets. It merges the result of the level just played, held by UserDataManager, into the
 * saved record, animates stars, unlocks the next level and saves. A restricted binder limits which
 * types the file may deserialize into, and FbScore turns progress into and out of a
 * comma-separated string for friends' scores.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class MapManager : MonoSingleton<MapManager>
{
    #region Public variables
    public UILevelSelectorView LevelSelectorView;
    public MapLevel LevelPrefab;

    [SerializeField]
    private Vector2 minMaxRotation = new Vector2(60f, 335f);
    protected List<MapLevel> levels = new List<MapLevel>();
    /// <summary>
    /// While true, new touches are ignored, but a coast already under way still runs in Update.
    /// </summary>
    public static bool BlockInput = false;
    #endregion

    #region Private variables
    private MapLevel _currentLevel;
    private MapLevelData _currentLevelData;
    private MapEnvironmentSettings _currentEnvironmentSettings;
    /// <summary>
    /// Static, so records outlive this component; Init reads the file only while this list is
    /// empty.
    /// </summary>
    protected static List<MapLevelData> levelsData = new List<MapLevelData>();

    #region Properties
    public MapLevel CurrentLevel
    {
        get { return _currentLevel; }
        private set { _currentLevel = value; }
    }

    public MapLevelData CurrentLevelData
    {
        get { return _currentLevelData; }
        private set { _currentLevelData = value; }
    }

    public MapEnvironmentSettings CurrentEnvironmentSettings
    {
        get { return _currentEnvironmentSettings; }
        private set { _currentEnvironmentSettings = value; }
    }
    #endregion
    #endregion

    #region Movement
    protected Transform CacheTransform;
    protected Vector3 OldPoint;
    public float Friction = 0.95f;
    public float Velocity = 10f;
    /// <summary>
    /// Angle is the X rotation this class keeps and writes to the transform; Accel is the coasting
    /// speed taken at the last drag move; DragEnded is the time the last touch ended or was
    /// cancelled.
    /// </summary>
    protected float Angle = 335f, Accel = 0, DragEnded;
    protected bool isDraging;

    #endregion

    #region Lifecycle methods
    protected IEnumerator Start()
    {
        // The handler is subscribed before the cache is checked, so a list that is already
        // complete is applied now and later lists still arrive.
        MonoSingleton<ServerRequestManager>.Instance.FriendsScoreLoaded += OnFriendsScoreLoaded;

        if (MonoSingleton<ServerRequestManager>.Instance.finishedFillingScoreList)
        {
            OnFriendsScoreLoaded(MonoSingleton<ServerRequestManager>.Instance.FriendsScoreCache);
        }

        AudioManager.PlayMusic("CybeRex_Musica_Menu_Draft", true);
        yield return StartCoroutine(EvaluateProgress());
    }

    private void Update()
    {
        if (!BlockInput)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    isDraging = true;
                    OldPoint = Input.GetTouch(0).position;
                }

                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    // A finger moving the full screen height turns the map 42 degrees; for
                    // example, 100 px on a 1920 px high screen adds 100 * 42 / 1920 ≈ 2.19
                    // degrees.
                    Angle += (Input.GetTouch(0).position.y - OldPoint.y) * 42f / Screen.height;
                    Angle = Mathf.Clamp(Angle, minMaxRotation.x, minMaxRotation.y);

                    CacheTransform.eulerAngles = new Vector3(Angle, 0, 0);

                    // The coast speed comes from the "Mouse Y" input axis scaled by Velocity, not
                    // from the touch delta used above.
                    Accel = Input.GetAxis("Mouse Y") * Velocity;
                    OldPoint = Input.GetTouch(0).position;
                }

                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    isDraging = false;
                    DragEnded = Time.time;
                }
            }
        }

        if (!isDraging && Accel != 0)
        {
            // t runs from 0 at release and Lerp clamps it at 1. With Friction 0.95, t = elapsed /
            // 0.95, and Accel is zeroed once t ≥ 0.95, that is after about 0.9025 s, when vel has
            // fallen to 5% of Accel.
            float t = (Time.time - DragEnded) / Friction;
            var vel = Mathf.Lerp(Accel, 0, t);

            if (t >= Friction)
                Accel = 0f;

            CacheTransform.Rotate(vel * Time.deltaTime, 0, 0);

            // Angle advances by the same step and is clamped, and the eulerAngles write below sets
            // the final rotation, so coasting stops at either end of the range.
            Angle += vel * Time.deltaTime;
            Angle = Mathf.Clamp(Angle, minMaxRotation.x, minMaxRotation.y);

            CacheTransform.eulerAngles = new Vector3(Angle, 0, 0);
        }
    }

    protected override void OnDestroy()
    {
        // The handler is removed only while the server manager still exists.
        if (MonoSingleton<ServerRequestManager>.Instance != null)
        {
            MonoSingleton<ServerRequestManager>.Instance.FriendsScoreLoaded -= OnFriendsScoreLoaded;
        }

        base.OnDestroy();
    }
    #endregion

    #region Initialisation
    public override void Init()
    {
        base.Init();

        // Children come back in hierarchy order, and SetDefaultValues pairs levels[i] with
        // levelsData[i] and level number i + 1, so that order decides numbering.
        levels = new List<MapLevel>(transform.GetComponentsInChildren<MapLevel>());
        CacheTransform = transform;

        // An empty static list means nothing is held in memory yet, so progress is read from the
        // file; otherwise the kept records are reused.
        if (levelsData.Count == 0)
            LoadMapProgress();
        else
        {
            SetDefaultValues();
        }
    }
    #endregion

    /// <summary>
    /// Compares the played level's result (UserDataManager.CurrentLevelData, a clone made in
    /// OpenLevelSelectorView) with the saved record, and writes and saves only when stars or score
    /// improved.
    /// </summary>
    protected IEnumerator EvaluateProgress()
    {
        if (MonoSingleton<UserDataManager>.Instance.CurrentLevelData != null)
        {
            MapLevelData gameData = MonoSingleton<UserDataManager>.Instance.CurrentLevelData;
            MapLevelData savedData = levelsData.Find(t => t.Level == gameData.Level);

            // The map angle falls 5 degrees per level from 335 and is clamped to 217: level 1
            // gives 335, level 10 gives 290, level 24 gives 220, and level 25 on gives 217.
            Angle = Mathf.Clamp(335 - (gameData.Level - 1) * 5, 217, 335);
            CacheTransform.eulerAngles = new Vector3(Angle, 0, 0);

            if (gameData != null && savedData != null)
            {
                if (gameData.Stars > savedData.Stars || gameData.Score > savedData.Score)
                {
                    // A perfect clear is counted only when this run raises the stars and reaches
                    // 3, so repeating a 3-star level adds nothing.
                    if (gameData.Stars > savedData.Stars && gameData.Stars == 3)
                    {
                        MonoSingleton<UserDataManager>.Instance.gameProgress.levelsPerfectCleared++;
                    }

                    savedData.Stars = gameData.Stars;
                    savedData.Score = gameData.Score;

                    var eventData = new Dictionary<string, object> {
                        { "level", savedData.Level },
                        { "stars", savedData.Stars }
                    };

                    MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Level_Stars, eventData);

                    // Exactly three mission values are copied; both MapLevelData constructors
                    // create arrays of length 3.
                    for (int i = 0; i < 3; i++)
                    {
                        savedData.MissionProgress[i] = gameData.MissionProgress[i];
                    }

                    if (gameData.Score > savedData.Score)
                        savedData.Score = gameData.Score;

                    // Waits for the star animation on the matching map level before any unlock
                    // runs.
                    yield return StartCoroutine(levels.Find(t => t.Level == savedData.Level).MapLevelView.SetStarsAnim(savedData.Stars));

                    // gameData keeps the Completed flag the saved record had when it was cloned,
                    // so this branch runs only the first time a level is finished with at least
                    // one star.
                    if (!gameData.Completed && gameData.Stars > 0)
                    {
                        savedData.Completed = true;

                        MapLevelData nextLevel = levelsData.Find(t => t.Level == savedData.Level + 1);
                        if (nextLevel != null)
                        {
                            CurrentLevelData = nextLevel;
                            CurrentLevel = levels.Find(t => t.Level == savedData.Level + 1);
                            // Raising the next record's Stars from -1 to 0 makes SetDefaultValues
                            // pass true (Stars > -1) for it once a later level becomes current.
                            nextLevel.Stars = 0;
                            CurrentLevel.SetData(nextLevel.Level, -1, true);
                        }

                        // levels completed event
                        MonoSingleton<UserDataManager>.Instance.gameProgress.levelsCompleted++;
                        var levelsCompletedEventData = new Dictionary<string, object> {
                            { "levels_completed", MonoSingleton<UserDataManager>.Instance.gameProgress.levelsCompleted }
                        };
                        MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.LevelsCompleted, levelsCompletedEventData);
                    }

                    MonoSingleton<AchievementManager>.Instance.UpdateAchievementsStatus();
                    // Runs after the record and achievements are updated, so the file, the posted
                    // scores and the backup string all hold the new result.
                    SaveMapProgresss();
                }
                else
                {
                    // With no improvement, the view returns to the current level from
                    // SetDefaultValues rather than the level just played.
                    Angle = Mathf.Clamp(335 - (CurrentLevel.Level - 1) * 5, 217, 335);
                    CacheTransform.eulerAngles = new Vector3(Angle, 0, 0);
                }
            }
            else
            {
                Angle = Mathf.Clamp(335 - (CurrentLevel.Level - 1) * 5, 217, 335);
                CacheTransform.eulerAngles = new Vector3(Angle, 0, 0);
            }
        }
        else
        {
            Angle = Mathf.Clamp(335 - (CurrentLevel.Level - 1) * 5, 217, 335);
            CacheTransform.eulerAngles = new Vector3(Angle, 0, 0);
        }

        // Whichever branch ran, the current level's view is marked as current; CurrentLevel must
        // already be set.
        CurrentLevel.MapLevelView.CurrentLevel = true;
    }

    /// <summary>
    /// Adds a fresh record for each level that has none, so levelsData is at least as long as
    /// levels. The first incomplete record becomes current, shown with -1 stars and true; other
    /// levels get their stars and are active when Stars &gt; -1. The current level is chosen only
    /// while _currentLevel is null, which is why DeleteProgress clears it first.
    /// </summary>
    protected void SetDefaultValues()
    {
        for (int i = 0; i < levels.Count; i++)
        {
            if (levelsData.Count <= i)
                levelsData.Add(new MapLevelData(i+1));

            if (!levelsData[i].Completed && _currentLevel == null)
            {
                CurrentLevel = levels[i];
                CurrentLevelData = levelsData[i];
                CurrentLevel.SetData(i + 1, -1, true);
            }
            else
            {
                levels[i].SetData(i + 1, levelsData[i].Stars, levelsData[i].Stars > -1);
            }
        }

        // Every level is completed, so the last one becomes current.
        if (CurrentLevel == null)
        {
            int levelIndex = levels.Count - 1;
            CurrentLevel = levels[levelIndex];
            CurrentLevelData = levelsData[levelIndex];
        }
    }

    /// <summary>
    /// The file must be written before GetiCloudBackupData reads it back, so the Base64 copy stored
    /// in gameProgress matches what was just saved.
    /// </summary>
    public void SaveMapProgresss()
    {
        FileStream dataStream = new FileStream(Application.persistentDataPath + "/leveldata.dat", FileMode.OpenOrCreate, FileAccess.Write);
        BinaryFormatter converter = new BinaryFormatter();

        try
        {
            // Only SerializationException is caught; any other exception still passes the finally
            // block, which closes the stream, and then propagates.
            converter.Serialize(dataStream, levelsData);
        }
        catch (System.Runtime.Serialization.SerializationException e)
        {
            Debug.LogWarning("Failed to save stats: " + e.Message);
        }
        finally
        {
            dataStream.Close();
        }

        MonoSingleton<ServerRequestManager>.Instance.PostScore(levelsData);
        Debug.Log("Save Map Progress");
        MonoSingleton<UserDataManager>.Instance.gameProgress.mapProgressString = GetiCloudBackupData();
        MonoSingleton<UserDataManager>.Instance.Save();
    }

    /// <summary>
    /// OpenOrCreate makes an empty file on first run; deserializing an empty stream throws
    /// SerializationException, so the catch builds default records. Both paths end in
    /// SetDefaultValues.
    /// </summary>
    public void LoadMapProgress()
    {
        FileStream dataStream = new FileStream(Application.persistentDataPath + "/leveldata.dat", FileMode.OpenOrCreate, FileAccess.Read);
        BinaryFormatter converter = new BinaryFormatter();
        // The binder turns any type outside the allowed list into a SerializationException, which
        // the catch below handles like a missing file.
        converter.Binder = new LevelDataBinder();

        try
        {
            levelsData = (List<MapLevelData>) converter.Deserialize(dataStream);
            SetDefaultValues();
        }
        catch (System.Runtime.Serialization.SerializationException e)
        {
            SetDefaultValues();
            Debug.LogWarning("Failed to load stats: " + e.Message);
        }
        finally
        {
            dataStream.Close();
        }
    }

    /// <summary>
    /// Acts only when the file exists; during play it also resets the in-memory records and current
    /// level, rebuilds defaults from level 1 and posts the empty progress.
    /// </summary>
    public void DeleteProgress()
    {
        if (File.Exists(Application.persistentDataPath + "/leveldata.dat"))
        {
            File.Delete(Application.persistentDataPath + "/leveldata.dat");
            if (Application.isPlaying)
            {
                levelsData = new List<MapLevelData>();
                MonoSingleton<UserDataManager>.Instance.CurrentLevelData = null;
                MonoSingleton<UserDataManager>.Instance.CurrentLevel = null;
                CurrentLevel = null;
                SetDefaultValues();

                Debug.Log("Clean");
                MonoSingleton<ServerRequestManager>.Instance.PostScore(levelsData);
            }
        }
    }

    /// <summary>
    /// Returns the whole file as Base64, or an empty string when the file has no bytes.
    /// </summary>
    public string GetiCloudBackupData()
    {
        FileStream dataStream = new FileStream(Application.persistentDataPath + "/leveldata.dat", FileMode.OpenOrCreate, FileAccess.Read);
        try
        {
            var reader = new BinaryReader(dataStream);
            byte[] bytes = reader.ReadBytes((int)dataStream.Length);
            reader.Close();
            return System.Convert.ToBase64String(bytes);
        }
        catch (System.Runtime.Serialization.SerializationException e)
        {
            Debug.LogWarning("Failed to save iCloud data: " + e.Message);
            return "";
        }
        finally
        {
            dataStream.Close();
        }
    }

    /// <summary>
    /// Overwrites the file with the decoded bytes but leaves levelsData unchanged; the restored
    /// records are read only when LoadMapProgress next runs, which Init does only while the static
    /// list is empty.
    /// </summary>
    public void LoadiCloudBackupData(string data)
    {
        FileStream dataStream = new FileStream(Application.persistentDataPath + "/leveldata.dat", FileMode.OpenOrCreate, FileAccess.Write);
        try
        {
            var writer = new BinaryWriter(dataStream);
            writer.Write(System.Convert.FromBase64String(data));
            writer.Close();
        }
        catch (System.Runtime.Serialization.SerializationException e)
        {
            Debug.LogWarning("Failed to load iCloud data: " + e.Message);
        }
        finally
        {
            dataStream.Close();
        }
    }

    #region Social

    /// <summary>
    /// Each friend is placed on the map level matching their CurrentLevel; friends whose level has
    /// no MapLevel are skipped.
    /// </summary>
    private void OnFriendsScoreLoaded(List<FbScore> scores)
    {
        foreach (var score in scores)
        {
            var lvl = levels.Where(t => t.Level == score.CurrentLevel).FirstOrDefault();
            if (lvl != null)
            {
                lvl.AddFbFriend(score.FbID);
            }
        }
    }

    public void OnFbLogout()
    {
        foreach (var lvl in levels)
        {
            lvl.CleanFbFriends();
        }
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Only active levels open. A clone of the record is handed over, so play changes nothing saved
    /// until EvaluateProgress merges it.
    /// </summary>
    public void OpenLevelSelectorView(MapLevel level)
    {
        if (level.isLevelActive())
        {
            MonoSingleton<UserDataManager>.Instance.CurrentLevel = new MapLevelInfo(level);
            MonoSingleton<UserDataManager>.Instance.CurrentLevelData = (levelsData.Find(t => t.Level == level.Level).Clone()) as MapLevelData;
            LevelSelectorView.ShowView();
        }
    }
    #endregion
}

/// <summary>
/// Deserializes only the progress types listed here.
/// </summary>
public sealed class LevelDataBinder : System.Runtime.Serialization.SerializationBinder
{
    private static readonly Type[] AllowedTypes =
    {
        typeof(List<MapLevelData>),
        typeof(MapLevelData),
        typeof(MapLevelData[]),
        typeof(float[])
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
        // throwOnError is false, so an unknown name yields null; unknown and disallowed types both
        // end in the same SerializationException.
        Type type = Type.GetType(typeName + ", " + assemblyName, false);
        if (type == null || Array.IndexOf(AllowedTypes, type) < 0)
            throw new System.Runtime.Serialization.SerializationException("Unexpected type in level data: " + typeName);

        return type;
    }
}

/// <summary>
/// Stars starts at -1, which the map treats apart from 0 and above; MissionProgress always has
/// three entries from either constructor.
/// </summary>
[System.Serializable]
public class MapLevelData : System.ICloneable
{
    public int Level;
    public int Score;
    public int Stars;
    public bool Completed;
    public float[] MissionProgress;

    public MapLevelData()
    {
        Level = 0;
        Score = 0;
        Stars = -1;
        Completed = false;
		MissionProgress = new float[3];
    }

    public MapLevelData(int lvl)
    {
        Level = lvl;
        Score = 0;
        Stars = -1;
        Completed = false;
		MissionProgress = new float[3];
    }

    /// <summary>
    /// Sums the three stored mission progress values.
    /// </summary>
    public float GetTotalProgress()
    {
        float p = 0f;
        foreach (var prog in MissionProgress)
        {
            p += prog;
        }

        return p;
    }

    /// <summary>
    /// MissionProgress is copied element by element into the clone's own array, so changing the
    /// clone leaves the saved record untouched.
    /// </summary>
    public object Clone()
    {
        MapLevelData cloned = new MapLevelData();

        cloned.Level = this.Level;
        cloned.Score = this.Score;
        cloned.Stars = this.Stars;
        cloned.Completed = this.Completed;
        for (int i = 0; i < 3; i++)
        {
            cloned.MissionProgress[i] = this.MissionProgress[i];
        }

        return cloned;
    }
}

/// <summary>
/// Copies the chosen MapLevel's settings; Missions is an array reference, so MissionManager tracks
/// the level's own LevelTask objects.
/// </summary>
[System.Serializable]
public class MapLevelInfo
{
    public int Level;
    public MapEnvironments Environment;
    public int MinLevelDificulty;
    public int MaxLevelDificulty;
    public float MaxLevelSpeed;
    public MapDifficulty TrackDifficulty;
    public int TargetScore;
    public LevelTask[] Missions;

    public MapLevelInfo(MapLevel level)
    {
        Level = level.Level;
        Environment = level.Environment;
        MinLevelDificulty = level.MinLevelDificulty;
        MaxLevelDificulty = level.MaxLevelDificulty;
        MaxLevelSpeed = level.MaxLevelSpeed;
        TrackDifficulty = level.TrackDifficulty;
        TargetScore = level.TargetScore;
        Missions = level.Missions;
    }
}


[System.Serializable]
public class MapEnvironmentSettings
{
    public MapEnvironments Environment;
    public int BossLevel;
    public int StarCount;
    public float MapOffset;
    public GameObject[] Particles;
    public Vector3[] ParticlesSpawnPoints;
    public Vector2 ParticlesSpawnRate;

    public MapEnvironmentSettings()
    {
        Environment = MapEnvironments.Default;
    }

    public MapEnvironmentSettings(MapEnvironments environment)
    {
        Environment = environment;
    }
}
#region Social
/// <summary>
/// Carries a player's current level and per-level scores, converted to and from
/// "CurrentLevel=N,Level1=S1,Level2=S2,...".
/// </summary>
[System.Serializable]
public class FbScore
{
    public int CurrentLevel;
    public List<int> Scores;

    public string FbID = "";

    /// <summary>
    /// Looks up levels 1 to data.Count by number, so each number must have a record. CurrentLevel
    /// becomes the first incomplete level and stays 0 if all are completed.
    /// </summary>
    public FbScore(List<MapLevelData> data)
    {
        Scores = new List<int>();
        for (int i = 1; i <= data.Count; i++)
        {
            MapLevelData levelData = data.Where(t => t.Level == i).FirstOrDefault();
            Scores.Add(levelData.Score);
            if (!levelData.Completed && CurrentLevel == 0)
                CurrentLevel = levelData.Level;
        }
    }

    /// <summary>
    /// The first part gives CurrentLevel and each later part a score; values that fail to parse are
    /// skipped, so Scores can be shorter than the part count.
    /// </summary>
    public FbScore(string id, string data)
    {
        FbID = id;

        string[] parts = data.Split(',');
        Scores = new List<int>();
        int result = 0;
        if (int.TryParse(parts[0].Split('=')[1], out result))
        {
            CurrentLevel = result;
        }

        for (int i = 1; i < parts.Length; i++)
        {
            if (int.TryParse(parts[i].Split('=')[1], out result))
            {
                Scores.Add(result);
            }
        }
    }

    /// <summary>
    /// For example, CurrentLevel 3 with scores 120 and 80 gives
    /// "CurrentLevel=3,Level1=120,Level2=80".
    /// </summary>
    public override string ToString()
    {
        string result = "";

        result += "CurrentLevel=" + CurrentLevel;

        for (int i = 0; i < Scores.Count; i++)
        {
            result += ",Level" + (i + 1) + "=" + Scores[i];
        }

        return result;
    }
}
#endregion
