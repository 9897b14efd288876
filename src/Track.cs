/*
 * Holds a track's segment prefabs grouped by kind, plus one UniqueRandomSequence for each kind to
 * draw assembly picks from. Init must run before any of those sequences is used. It replaces every
 * sequence with a fresh one and preallocates instances of most prefab lists in the shared
 * "TrackSegments" pool. The per-run values are marked NonSerialized, so they are not saved into
 * the asset and begin at their initializers each time it loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class Track : ScriptableObject
{
    /// <summary>
    /// Not stored in the asset, so it starts at 0 on each load.
    /// </summary>
    [System.NonSerialized]
    public int assembledSegmentsCount = 0;

    public List<GameObject> startTrackSegmentPrefabs;

    public List<GameObject> garageTrackSegmentPrefabs;

    public List<GameObject> regularStraightTrackSegmentPrefabs;
    public List<GameObject> regularCurveTrackSegmentPrefabs;
    public List<GameObject> splitTrackSegmentPrefabs;
    public List<GameObject> stuntTrackSegmentPrefabs;
    public List<GameObject> orangeTrackSegmentPrefabs;
    public List<GameObject> tunnelSegmentPrefabs;
    public List<GameObject> speedStripsSegmentPrefabs;
    public List<GameObject> REVSegmentPrefabs;

    public UniqueRandomSequence regularStraightAssemblyRandomSequence;
    public UniqueRandomSequence regularCurveAssemblyRandomSequence;
    public UniqueRandomSequence splitAssemblyRandomSequence;
    public UniqueRandomSequence stuntAssemblyRandomSequence;
    public UniqueRandomSequence orangeAssemblyRandomSequence;
    public UniqueRandomSequence tunnelAssemblyRandomSequence;
    public UniqueRandomSequence speedStripsAssemblyRandomSequence;
    public UniqueRandomSequence revBatttleAssemblyRandomSequence;

    public void Init()
    {
        // Most sequences are sized to the count of the matching prefab list. Calling Init again
        // discards any progress through the previous sequences.
        regularStraightAssemblyRandomSequence = new UniqueRandomSequence(regularStraightTrackSegmentPrefabs.Count, false);
        regularCurveAssemblyRandomSequence = new UniqueRandomSequence(regularCurveTrackSegmentPrefabs.Count, false);
        splitAssemblyRandomSequence = new UniqueRandomSequence(splitTrackSegmentPrefabs.Count, false);
        stuntAssemblyRandomSequence = new UniqueRandomSequence(stuntTrackSegmentPrefabs.Count, false);
        orangeAssemblyRandomSequence = new UniqueRandomSequence(orangeTrackSegmentPrefabs.Count, false);
        // The tunnel and REV sequences use a fixed size of 3, independent of
        // tunnelSegmentPrefabs.Count and REVSegmentPrefabs.Count.
        tunnelAssemblyRandomSequence = new UniqueRandomSequence(3, false);
        speedStripsAssemblyRandomSequence = new UniqueRandomSequence(speedStripsSegmentPrefabs.Count, false);
        revBatttleAssemblyRandomSequence = new UniqueRandomSequence(3, false);

        // Every loop looks up a pool named "TrackSegments", so that pool must be registered before
        // Init runs.
        for (int i = 0; i < startTrackSegmentPrefabs.Count; i++)
        {
            // One instance is preallocated per start, garage, split, speed-strip, tunnel and REV
            // prefab, and two per regular straight and curve prefab. Stunt and orange prefabs get
            // none here.
            PoolManager.Pools["TrackSegments"].AllocateInstancesForPrefab(startTrackSegmentPrefabs[i], 1);
        }

        for (int i = 0; i < garageTrackSegmentPrefabs.Count; i++)
        {
            PoolManager.Pools["TrackSegments"].AllocateInstancesForPrefab(garageTrackSegmentPrefabs[i], 1);
        }

        for (int i = 0; i < regularStraightTrackSegmentPrefabs.Count; i++)
        {
            PoolManager.Pools["TrackSegments"].AllocateInstancesForPrefab(regularStraightTrackSegmentPrefabs[i], 2);
        }

        for (int i = 0; i < regularCurveTrackSegmentPrefabs.Count; i++)
        {
            PoolManager.Pools["TrackSegments"].AllocateInstancesForPrefab(regularCurveTrackSegmentPrefabs[i], 2);
        }

        for (int i = 0; i < splitTrackSegmentPrefabs.Count; i++)
        {
            PoolManager.Pools["TrackSegments"].AllocateInstancesForPrefab(splitTrackSegmentPrefabs[i], 1);
        }

        for (int i = 0; i < speedStripsSegmentPrefabs.Count; i++)
        {
            PoolManager.Pools["TrackSegments"].AllocateInstancesForPrefab(speedStripsSegmentPrefabs[i], 1);
        }

        for (int i = 0; i < tunnelSegmentPrefabs.Count; i++)
        {
            PoolManager.Pools["TrackSegments"].AllocateInstancesForPrefab(tunnelSegmentPrefabs[i], 1);
        }

        for (int i = 0; i < REVSegmentPrefabs.Count; i++)
        {
            PoolManager.Pools["TrackSegments"].AllocateInstancesForPrefab(REVSegmentPrefabs[i], 1);
        }
    }

    /// <summary>
    /// Serialized with a default of -1. The flag below is not serialized and starts as true each
    /// time the asset loads.
    /// </summary>
    public int dailyChallengeSpanwnSegmentIndex = -1;
    [System.NonSerialized]
    public bool dailyChallengeSpawned = true;
}
