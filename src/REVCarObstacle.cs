using UnityEngine;
using System;

/// <summary>
/// Obstacle dropped by the REV car. currentHit is the obstacle whose hit is in progress, if any.
/// </summary>
public class REVCarObstacle : MonoBehaviour
{
	public static REVCarObstacle currentHit;

	[NonSerialized] public TrackSegment currentTrackSegment;
}
