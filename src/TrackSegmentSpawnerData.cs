/*
 * Describes one spawn pattern as an asset: flags for which segment shapes it may be placed on, and
 * per-lane entries that each pair a prefab with placement numbers. TrackSegmentSpawner groups
 * these assets by the names of their lane prefabs and reads spawnsOnNonStraightSegments when the
 * target segment is non-straight.
 */
using UnityEngine;
using System.Collections.Generic;

// Holds a set of data on how to spawn prefabs on track segments
public class TrackSegmentSpawnerData : ScriptableObject
{
    public TaskType taskType;
    public ELane masterLane;
    public EMostDangerousSide mostDangerousSide;
    /// <summary>
    /// Not stored in the asset, so it starts at 0 on each load.
    /// </summary>
    [System.NonSerialized]
    public int timesSpawned;
    public bool mirror = true;

    public List<LaneSpawnData> laneSpawnData = new List<LaneSpawnData>();

    public bool spawnsOnNonStraightSegments = true;
    public bool spawnsOnUpDownHillSegments = true;

    // Specific lane spawn data
    [System.Serializable]
    public class LaneSpawnData
    {
        public Vector3 offset = Vector3.zero;
        public GameObject prefab;
        public ELane lane;
        public float delay = 0f;
        public int count;
        public float start = 0f;
        public float gap;
        public float gapOffset = 0;
        public float gapDelay = 0f;
        public float heightCurveAmplitude = 1f;
        /// <summary>
        /// The default curve stays at 0 from time 0 to 1.
        /// </summary>
        public AnimationCurve heightCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);
        /// <summary>
        /// Not serialized, so it resets to false whenever the asset loads.
        /// </summary>
        [System.NonSerialized]
        public bool showHeightCurveValues;
        public bool alternatePrefabForFirstInstance = true;
        public bool alternatePrefabForLastInstance = true;
        public bool animate = true;

        public int laneSwitchOffset;
        public int laneSwichTransitionLength;
        public int laneSwitchStartsAt;
        public int subSpawnCount;
        public float subSpawnGap;
    }
}
