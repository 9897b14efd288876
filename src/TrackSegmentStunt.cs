using UnityEngine;
using System;

/// <summary>
/// Marks the stunt window of a segment, from stuntStartAlpha for stuntLength (in alpha), and the
/// camera used during the stunt. started and ended fire once per pool spawn.
/// </summary>
public class TrackSegmentStunt : MonoBehaviour
{
	public float stuntStartAlpha;
	public float stuntLength;
	public CameraPlacementData stuntCamera;

	[NonSerialized] public bool started;
	[NonSerialized] public bool ended;

	void Awake()
	{
		PoolManaged poolManaged = GetComponent<PoolManaged>();
		if (poolManaged != null)
		{
			poolManaged.spawnDelegate += SpawnDelegate;
		}
	}

	void SpawnDelegate()
	{
		started = false;
		ended = false;
	}
}
