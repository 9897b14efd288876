using UnityEngine;
using System;

/// <summary>
/// Where a spawned object was placed on the track; listeners read it from locationSetDelegate.
/// </summary>
public class TrackLocationTracker : MonoBehaviour
{
	[NonSerialized] public TrackSegment trackSegment;
	[NonSerialized] public int loftIndex;
	[NonSerialized] public float alpha;
	[NonSerialized] public float lane;

	public SimpleDelegate locationSetDelegate;

	public void SetLocation(TrackSegment trackSegment, int loftIndex, float alpha, float lane)
	{
		this.trackSegment = trackSegment;
		this.loftIndex = loftIndex;
		this.alpha = alpha;
		this.lane = lane;

		if (locationSetDelegate != null)
		{
			locationSetDelegate();
		}
	}
}
