/*
 * Moves a pooled NPC car along the generated track segments at a speed picked from its speed
 * class, with each frame's step taking it through distance, alpha along the current segment, then
 * position and rotation. The TrackLocationTracker places the car at a segment, lane and alpha
 * through its delegate. The pool's spawn delegate gives it a new color and resets its body. The
 * car despawns itself at the ends of the track, on entering an Orange segment backwards, or on a
 * loft other than the player's, and a crash switches it to the Burned state.
 */
using UnityEngine;
using System;

public class NPCCar : BaseCar 
{
	public ENPCCarSpeed npcCarSpeed;
	public ENPCCarDirection direction;

	TrackLocationTracker trackLocationTracker;
	/// <summary>
	/// Shared by all NPC cars so that consecutive spawns draw different color indices, though each
	/// Awake builds it anew.
	/// </summary>
	static UniqueRandomSequence randomColorIndex;
	
	protected override void Awake()
	{
		randomColorIndex = new UniqueRandomSequence(12, false);
		base.Awake();
		SetupStates();
		// Assigned with = so any earlier handler is dropped; the driver's handler is added after
		// it, so on spawn the color and body reset run before the driver resets.
		cachedPoolManaged.spawnDelegate = SpawnDelegate;
		if(GetComponentInChildren<NPCCarDriver>() != null)
			cachedPoolManaged.spawnDelegate += GetComponentInChildren<NPCCarDriver>().SpawnDelegate;
		trackLocationTracker = GetComponent<TrackLocationTracker>();
		trackLocationTracker.locationSetDelegate += GetTrackLocationData;

		// Any value outside these four cases leaves speed at whatever it already holds.
		switch(npcCarSpeed)
		{
		case ENPCCarSpeed.Slow:
			speed = GameManager.settings.slowNPCCarSpeed;
			break;
		case ENPCCarSpeed.Mid:
			speed = GameManager.settings.midNPCCarSpeed;
			break;
		case ENPCCarSpeed.Fast:
			speed = GameManager.settings.fastNPCCarSpeed;
			break;
		case ENPCCarSpeed.Broken:
			speed = 0;
			break;
		}
	}

	/// <summary>
	/// Runs on each pool spawn; the sequence value times 30 becomes the first HLS argument, so an
	/// index of 4 gives 120.
	/// </summary>
	void SpawnDelegate()
	{
		color = HLSColor.ToColor(randomColorIndex.GetNext() * 30, 0.5f, 1, 1);
		Rigidbody r = GetComponentInChildren<Rigidbody>();
		if(r != null)
		{
			r.isKinematic = false;
			r.useGravity = false;
		}
	}

	/// <summary>
	/// Called by the tracker; alpha 0.25 on a 40-unit segment gives distance 10 and totalDistance
	/// trackStartDistance + 10, then one movement step and a lane update run at once.
	/// </summary>
	void GetTrackLocationData()
	{
		currentTrackSegment = trackLocationTracker.trackSegment;
		// Setting value and targetValue together leaves no gap between the current and target
		// lane.
		lane.value = lane.targetValue = trackLocationTracker.lane;
		distance = trackLocationTracker.alpha * currentTrackSegment.GetLength(currentLoftIndex);
		totalDistance = currentTrackSegment.trackStartDistance + distance;
		TrackPositionUpdate();
		LaneSwitchUpdate();
	}

	/// <summary>
	/// Repeats the Awake mapping without touching speed, so the driver can ease toward this value;
	/// unknown classes give 0.
	/// </summary>
	public float GetMaxSpeed()
	{
		float maxSp = 0;
		switch(npcCarSpeed)
		{
		case ENPCCarSpeed.Slow:
			maxSp = GameManager.settings.slowNPCCarSpeed;
			break;
		case ENPCCarSpeed.Mid:
			maxSp = GameManager.settings.midNPCCarSpeed;
			break;
		case ENPCCarSpeed.Fast:
			maxSp = GameManager.settings.fastNPCCarSpeed;
			break;
		case ENPCCarSpeed.Broken:
			maxSp = 0;
			break;
		}
		return maxSp;
	}

	public void Crash()
	{
		SetState("Burned", 0f);
	}

	public override void TrackPositionUpdate()
	{
		// Forward cars run the Reverse update, so their distance shrinks toward the track start;
		// every other direction moves with growing distance.
		if(direction == ENPCCarDirection.Forward)
		{
			TrackPositionUpdateReverse();
		}
		else
		{
			TrackPositionUpdateForward();
		}
	}

	void TrackPositionUpdateForward()
	{
		totalSpeed = speed;
		
		distance += totalSpeed * Time.deltaTime;
		totalDistance += totalSpeed * Time.deltaTime;
		
		if(distance > currentTrackSegment.GetLength(currentLoftIndex))
		{
			// Leaving a segment while on a different loft from the player despawns the car instead
			// of moving it on.
			if(currentLoftIndex != GameManager.car.currentLoftIndex)
			{
				cachedPoolManaged.Despawn();
				return;
			}
			// Carries the overshoot into the next segment, measured on the loft the car was on; 43
			// on a 40-unit segment leaves 3.
			distance %= currentTrackSegment.GetLength(currentLoftIndex);
			currentLoftIndex = 0;
			currentLoftSwapped = false;
			if(GameManager.trackCreator.trackSegments.IndexOf(currentTrackSegment) == GameManager.trackCreator.trackSegments.Count - 1)
			{
				cachedPoolManaged.Despawn();
				return;
			}
			currentTrackSegment = GameManager.trackCreator.GetNextTrackSegment(currentTrackSegment);
		}
		float alpha = distance / currentTrackSegment.GetLength(currentLoftIndex);
		distance = alpha * currentTrackSegment.GetLength(currentLoftIndex);
		// Rotation is sampled 5% further along the segment so the car faces where it is heading;
		// the second call then overwrites position with the point at alpha.
		float lookAlpha = alpha * 1.05f;
		Vector3 position;
		Quaternion lookRotation;
		Quaternion rotation;
		currentTrackSegment.GetPositionAndRotation(currentLoftIndex, lookAlpha, out position, out lookRotation);
		currentTrackSegment.GetPositionAndRotation(currentLoftIndex, alpha, out position, out rotation);
		
		cachedTransform.position = position;
		float cachedYRot = cachedTransform.eulerAngles.y;
		// Eases toward the look rotation at a rate of 5 per second instead of snapping to it.
		cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, lookRotation, Time.deltaTime * 5); 
		// Drift eases toward twice this frame's yaw change; LerpAngle handles wrap-around at 360.
		trackDrift = Mathf.LerpAngle(trackDrift, (cachedTransform.eulerAngles.y - cachedYRot) * 2, Time.deltaTime * 10);
	}

	void TrackPositionUpdateReverse()
	{
		totalSpeed = speed;
		
		distance -= totalSpeed * Time.deltaTime;
		totalDistance -= totalSpeed * Time.deltaTime;
		
		// Underflow is carried into the previous segment: -2 on a 30-unit previous segment leaves
		// 28, measured with the loft index the car already had.
		if(distance <= 0)
		{
			if(GameManager.trackCreator.trackSegments.IndexOf(currentTrackSegment) == 0)
			{
				cachedPoolManaged.Despawn();
				return;
			}
			currentTrackSegment = GameManager.trackCreator.GetPreviousTrackSegment(currentTrackSegment);
			if(currentTrackSegment == null)
			{
				cachedPoolManaged.Despawn();
				return;
			}
			distance += currentTrackSegment.GetLength(currentLoftIndex);
			// Entering an Orange segment backwards despawns the car after the move.
			if(currentTrackSegment.type == ETrackSegmentType.Orange)
			{
				cachedPoolManaged.Despawn();
				return;
			}
		}
		float alpha = distance / currentTrackSegment.GetLength(currentLoftIndex);
		distance = alpha * currentTrackSegment.GetLength(currentLoftIndex);
		// Samples slightly toward the segment start, the direction this update moves in; at alpha
		// 0 both samples coincide.
		float lookAlpha = alpha * 0.995f;
		Vector3 position;
		Quaternion lookRotation;
		Quaternion rotation;
		
		currentTrackSegment.GetPositionAndRotation(currentLoftIndex, lookAlpha, out position, out lookRotation);
		currentTrackSegment.GetPositionAndRotation(currentLoftIndex, alpha, out position, out rotation);
		
		cachedTransform.position = position;
		
		float cachedYRot = cachedTransform.eulerAngles.y;
		cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, lookRotation, Time.deltaTime * 5); 
		trackDrift = Mathf.LerpAngle(trackDrift, (cachedTransform.eulerAngles.y - cachedYRot) * 2, Time.deltaTime * 10);
	}
}
