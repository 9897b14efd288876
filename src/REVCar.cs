/*
 * Moves a pooled car only forward along the track from a location set by its TrackLocationTracker.
 * It follows the same distance, alpha, position and rotation steps as the NPC car. It despawns at
 * the last segment or on entering any segment that carries a TrackSegmentStunt.
 */
using UnityEngine;
using System;

public class REVCar : BaseCar 
{
	TrackLocationTracker trackLocationTracker;

	protected override void Awake()
	{
		base.Awake();
		SetupStates();
		trackLocationTracker = GetComponent<TrackLocationTracker>();
		trackLocationTracker.locationSetDelegate += GetTrackLocationData;
	}
	/// <summary>
	/// Overrides without calling the base, so each frame only sets the stunt transform's height
	/// from its interpolator.
	/// </summary>
	protected override void GlobalUpdate()
	{
		stuntTransform.localPosition = new Vector3(0, stuntTransformHeight.updateValue, 0);
	}

	void GetTrackLocationData()
	{
		currentTrackSegment = trackLocationTracker.trackSegment;
		lane.value = lane.targetValue = trackLocationTracker.lane;
		distance = trackLocationTracker.alpha * currentTrackSegment.GetLength(currentLoftIndex);
		totalDistance = currentTrackSegment.trackStartDistance + distance;
		TrackPositionUpdate();
		LaneSwitchUpdate();
	}

	public override void TrackPositionUpdate()
	{
		totalSpeed = speed;
		
		distance += totalSpeed * Time.deltaTime;
		totalDistance += totalSpeed * Time.deltaTime;

		if(distance > currentTrackSegment.GetLength(currentLoftIndex))
		{
			// The loft is reset before the modulo, so the overshoot is taken against the loft-0
			// length of the segment just left.
			currentLoftIndex = 0;
			currentLoftSwapped = false;
			if(GameManager.trackCreator.trackSegments.IndexOf(currentTrackSegment) == GameManager.trackCreator.trackSegments.Count - 1)
			{
				cachedPoolManaged.Despawn();
				return;
			}
			distance %= currentTrackSegment.GetLength(currentLoftIndex);
			currentTrackSegment = GameManager.trackCreator.GetNextTrackSegment(currentTrackSegment);
			
			// Despawns after stepping onto a stunt segment.
			TrackSegmentStunt stuntSegment = currentTrackSegment.GetComponent<TrackSegmentStunt>();
			if(stuntSegment != null)
			{
				cachedPoolManaged.Despawn();
				return;
			}
		}
		float alpha = distance / currentTrackSegment.GetLength(currentLoftIndex);
		distance = alpha * currentTrackSegment.GetLength(currentLoftIndex);
		// Samples 5% ahead for the facing, and the second call overwrites position with the point
		// at alpha.
		float aheadAlpha = alpha * 1.05f;
		Vector3 position;
		Quaternion aheadRotation;
		Quaternion rotation;
		currentTrackSegment.GetPositionAndRotation(currentLoftIndex, aheadAlpha, out position, out aheadRotation);
		currentTrackSegment.GetPositionAndRotation(currentLoftIndex, alpha, out position, out rotation);
		
		cachedTransform.position = position;
		float cachedYRot = cachedTransform.eulerAngles.y;
		cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, aheadRotation, Time.deltaTime * 5); 
		trackDrift = Mathf.LerpAngle(trackDrift, (cachedTransform.eulerAngles.y - cachedYRot) * 2, Time.deltaTime * 10);
	}
}
