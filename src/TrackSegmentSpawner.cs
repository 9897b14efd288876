/*
 * Picks a TrackSegmentSpawnerData for each track segment and passes it to SpanwWithSpawner. Init
 * loads spawner assets for an environment from Resources and groups them by a difficulty number
 * parsed from each asset name. Each group indexes its spawners by the names of the prefabs they
 * place. When a segment is spawned on, an assigned testSpawner always wins. Otherwise, on level 1
 * while the tutorial is unfinished, the tutorial spawners are used in order. In every other case a
 * random spawner is drawn from the current difficulty, and the mission's prefab may swap it out.
 * Difficulty rises with the spawn count, and Reset sets it back to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackSegmentSpawner : TrackSegmentSpanwerBase
{
    /// <summary>
    /// Keys are difficulty numbers taken from the spawner asset names, and each value holds that
    /// level's spawners.
    /// </summary>
    private Dictionary<int, SpawnerDifficultyLevel> levelSortedSpawners = new Dictionary<int, SpawnerDifficultyLevel>();
    public int segmentCountForLevelingUp = 10;
    public TrackSegmentSpawnerData testSpawner;
    public TrackSegmentSpawnerData[] tutorialSegments;
    [System.NonSerialized]
    private int tutorialSegmentCount = 0;
    private UniqueRandomSequence airBoosterCoinsRandomSequence;
    private UniqueRandomSequence afterOrangeTrackRandomSequence;
    [System.NonSerialized]
    private int currentLevel = 0;
    private int spawnCount = 0;
    private bool setTutorialSpawners = false;

    public void Init(string environment)
    {
        // The tutorial flag is cleared only once every tutorial spawner has been used.
        if (!MonoSingleton<UserDataManager>.Instance.gameProgress.tutorialDone)
        {
            setTutorialSpawners = true;
        }

        // Test spawner
        if (testSpawner == null)
        {
            // When testSpawner is assigned, nothing is loaded and levelSortedSpawners stays empty.
            // This works because SpawnOnTrackSegment returns before reading it in that case.
            ClassifySpawners(environment);
        }
    }

    public void Reset()
    {
        currentLevel = 0;
        spawnCount = 0;
    }

    void ClassifySpawners(string environment)
    {
        // Loads every spawner asset under Resources/Spawners/<environment>.
        TrackSegmentSpawnerData[] spawners = Resources.LoadAll<TrackSegmentSpawnerData>("Spawners/" + environment);

        for (int i = 0; i < spawners.Length; i++)
        {
            string levelText = spawners[i].name;
            // Each name must contain "Level " followed by the number and then a "-". For example,
            // "Forest Level 3-A" becomes "3-A" and then "3", giving key 3. A name without "-"
            // makes Remove throw, and a non-numeric remainder makes int.Parse throw.
            levelText = levelText.Remove(0, levelText.IndexOf("Level ") + "Level ".Length);
            levelText = levelText.Remove(levelText.IndexOf("-"), levelText.Length - levelText.IndexOf("-"));
            int key = int.Parse(levelText);
            if (!levelSortedSpawners.ContainsKey(key))
            {
                levelSortedSpawners.Add(key, new SpawnerDifficultyLevel());
            }

            levelSortedSpawners[key].spawners.Add(spawners[i]);
        }

        // Levels are looked up by the index 0..Count-1, so the level numbers must run contiguously
        // from 0. A gap makes the lookup throw KeyNotFoundException.
        for (int i = 0; i < levelSortedSpawners.Keys.Count; i++)
        {
            levelSortedSpawners[i].Classify();
        }
    }

    TrackSegmentSpawnerData GetSpawnerBasedOnMissionAndLevel()
    {
        // The default pick comes from the current level's sequence over all of its spawners. Every
        // level that currentLevel reaches must exist in the dictionary.
        TrackSegmentSpawnerData spawner = levelSortedSpawners[currentLevel].spawners[levelSortedSpawners[currentLevel].randomSequence.GetNext()];

        // Only the first current mission is consulted.
        TaskType taskType = MonoSingleton<MissionManager>.Instance.CurrentMissions[0].Type;


        // increaseChance acts as a percentage. With 25, Random.value * 100 falls at or below it
        // about a quarter of the time, and the pick is then swapped for one that places the
        // mission's prefab.
        if (Random.value * 100 <= MonoSingleton<MissionManager>.Instance.CurrentMissions[0].increaseChance)
        {
            Debug.Log(CarStatus.taskPrefabNamesDict.Count);

            // A mission prefab that no spawner on this level places keeps the pick above.
            if (CarStatus.taskPrefabNamesDict.ContainsKey(taskType) && levelSortedSpawners[currentLevel].dictionary.ContainsKey(CarStatus.taskPrefabNamesDict[taskType]))
            {
                Debug.Log("mission spawner1 :: " + taskType);

                string key = CarStatus.taskPrefabNamesDict[taskType];

                Debug.Log("mission spawner2 :: " + taskType);


                List<TrackSegmentSpawnerData> spawnerDatas = levelSortedSpawners[currentLevel].dictionary[key];

                Debug.Log("mission spawner3 :: " + taskType);

                // The index comes from the sequence built for this prefab name, which Classify
                // sized to the length of spawnerDatas.
                int spawnerIndex = levelSortedSpawners[currentLevel].dictionaryListIdexes[key].GetNext();

                Debug.Log("mission spawner4 :: " + taskType);


                spawner = spawnerDatas[spawnerIndex];
            }

        }



        return spawner;
    }

    public void SpawnOnTrackSegment(TrackSegment trackSegment)
    {
        // If any test track spawner is enabled - spawn it
        if (testSpawner != null)
        {
            SpanwWithSpawner(trackSegment, 0, testSpawner);
            return;
        }

        // Check if current segment is even supposed to be spawned on
        if (trackSegment.enableSpawn)
        {
            // Get a proper track sement to spawn
            if (MonoSingleton<UserDataManager>.Instance.CurrentLevel.Level == 1 && setTutorialSpawners)
            {
                Debug.Log("set tutorial spawners ::");
                // Each spawn-enabled segment uses up one tutorial spawner, in array order.
                SpanwWithSpawner(trackSegment, 0, tutorialSegments[tutorialSegmentCount]);
                tutorialSegmentCount++;

                // Dont set tutorial spawners after completing all of them
                if (tutorialSegmentCount >= tutorialSegments.Length)
                {
                    setTutorialSpawners = false;
                }
            }
            else
            {
                TrackSegmentSpawnerData spawner;

                int spawnerGetTries = 0;

                // Get spawner and check if it can spawn on straight or nonStraight segments if current segment is nonStraight
                do
                {
                    spawner = GetSpawnerBasedOnMissionAndLevel();

                    spawnerGetTries++;
                }
                while (trackSegment.nonStraight && (!spawner.spawnsOnNonStraightSegments && spawnerGetTries < 10));


                // On a non-straight segment, up to ten spawners are drawn. After the tenth draw
                // the last pick is used even if spawnsOnNonStraightSegments is false. Straight
                // segments always take the first draw.
                SpanwWithSpawner(trackSegment, 0, spawner);

                spawnCount++;

                // Dont do these checks if current level hasnt yet reached Level constant min difficulty
                if (currentLevel < MonoSingleton<UserDataManager>.Instance.CurrentLevel.MinLevelDificulty)
                {
                    // Below the minimum, the level rises on every spawn. With MinLevelDificulty 3,
                    // levels 0, 1 and 2 each serve one segment. After that, the ten-spawn rule
                    // applies from level 3 upward.
                    spawnCount = 0;

                    currentLevel++;
                    return;
                }

                // Level up if currentSpawnCount has reached constant
                if (spawnCount >= segmentCountForLevelingUp && currentLevel < MonoSingleton<UserDataManager>.Instance.CurrentLevel.MaxLevelDificulty)
                {
                    // Because the check is currentLevel < MaxLevelDificulty, currentLevel can
                    // reach MaxLevelDificulty but never go past it.
                    currentLevel++;
                    spawnCount = 0;
                }
            }
        }
    }

    public void SpawnTillTheEndOfTrack(int startIndex)
    {
        // The loop covers every segment from startIndex to the current end of the list. Segments
        // with enableSpawn false are skipped inside SpawnOnTrackSegment.
        for (int i = startIndex; i < GameManager.trackCreator.trackSegments.Count; i++)
        {
            SpawnOnTrackSegment(GameManager.trackCreator.trackSegments[i]);
        }
    }

    public void ExitTutorial()
    {
    }

    /// <summary>
    /// Holds one difficulty level's spawners. Classify must run after all of the level's spawners
    /// have been added, because it sizes the random sequences from the list counts at that moment.
    /// </summary>
    private class SpawnerDifficultyLevel
    {
        public List<TrackSegmentSpawnerData> spawners = new List<TrackSegmentSpawnerData>();
        public Dictionary<string, List<TrackSegmentSpawnerData>> dictionary = new Dictionary<string, List<TrackSegmentSpawnerData>>();
        public Dictionary<string, UniqueRandomSequence> dictionaryListIdexes = new Dictionary<string, UniqueRandomSequence>();

        public UniqueRandomSequence randomSequence;

        public void Classify()
        {
            for (int i = 0; i < spawners.Count; i++)
            {
                for (int j = 0; j < spawners[i].laneSpawnData.Count; j++)
                {
                    // Lanes without a prefab are ignored. A spawner that places the same prefab in
                    // several lanes is listed only once under that name.
                    if (spawners[i].laneSpawnData[j].prefab != null)
                    {
                        string spawnObjectName = spawners[i].laneSpawnData[j].prefab.name;
                        if (!dictionary.ContainsKey(spawnObjectName))
                        {
                            dictionary.Add(spawnObjectName, new List<TrackSegmentSpawnerData>());
                        }

                        if (!dictionary[spawnObjectName].Contains(spawners[i]))
                        {
                            dictionary[spawnObjectName].Add(spawners[i]);
                        }

                    }
                }
            }

            foreach (string prefabName in dictionary.Keys)
            {
                // One sequence per prefab name, sized to that name's spawner list, so GetNext
                // yields indexes into that list.
                dictionaryListIdexes.Add(prefabName, new UniqueRandomSequence(dictionary[prefabName].Count, false));
            }

            randomSequence = new UniqueRandomSequence(spawners.Count, false);
        }

        public TrackSegmentSpawnerData GetNextSpanwerBasedOnProbability(string probabilityKeyName)
        {
            // An unknown probabilityKeyName throws KeyNotFoundException from the dictionary
            // lookup.
            int index = dictionaryListIdexes[probabilityKeyName].GetNext();

            return dictionary[probabilityKeyName][index];
        }
    }
}
