/*
 * Per-prefab spawn settings: an extra offset, alternate first and last prefabs, and a lane-height
 * bump registered on the track.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpawnData : OptimizedGameObject
{
    public Vector3 offset;
	public GameObject alternatePrefabForFirstItemInStream = null;
	public GameObject alternatePrefabForLastItemInStream = null;

	public float laneHeightOffset;
	public float laneHeightOffsetLength;
	[NonSerialized]
	public List<LaneHeightSegment> laneHeightSegmentList;
	[NonSerialized]
	public LaneHeightSegment laneHeightSegment;

	/// <summary>
	/// Undoes the registration made at spawn time, and clears the reference so that a second call
	/// does nothing.
	/// </summary>
	public void RemoveLaneHeighSegmentFromTrack() 
	{
		if(laneHeightSegment != null) 
		{
			laneHeightSegmentList.Remove(laneHeightSegment);
			laneHeightSegment = null;
		}
	}
}
