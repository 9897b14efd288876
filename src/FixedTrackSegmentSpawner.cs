/*
 * Spawns track objects onto a segment from the fixedSpawners list through the inherited
 * SpanwWithSpawner: either every entry in array order, or one entry per call chosen by
 * randomSequence.
 */
using UnityEngine;


public class FixedTrackSegmentSpawner : TrackSegmentSpanwerBase
{
    public bool	spawnAllAtOnce = true;
    public int				surfaceLoftIndex;
	public TrackSegmentSpawnerData[] fixedSpawners;

	UniqueRandomSequence	randomSequence;

    private void Awake()
    {
        // The sequence is sized from fixedSpawners in Awake, so the array must be filled before
        // then; it does not see later changes to the array's length.
        randomSequence = new UniqueRandomSequence(fixedSpawners.Length, false);
    }

    public void SpawnOnTrackSegment(TrackSegment trackSegment)
    {
		if(spawnAllAtOnce)
        {
			foreach(TrackSegmentSpawnerData spanwerData in fixedSpawners)
            {
				SpanwWithSpawner(trackSegment, surfaceLoftIndex, spanwerData);
            }
        }
        else
        {
            SpanwWithSpawner(trackSegment, surfaceLoftIndex, fixedSpawners[randomSequence.GetNext()]);
        }
    }

}
