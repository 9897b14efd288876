/*
 * Starts this object's child particle systems once the player's car comes within a set track
 * distance of it. A track-location callback keeps the object's own track distance up to date. Each
 * spawn from the pool rearms the trigger and stops the particles.
 */
using UnityEngine;
using Object=UnityEngine.Object;

public class Fireworks : OptimizedGameObject 
{
	public float distanceTrigger = 0;
	
	TrackLocationTracker				trackLocationTracker;
	bool								fired = false;
	float								totalDistance = 0;
	ParticleSystem[]					particleSystems;
	
	void Awake()
	{
		particleSystems = GetComponentsInChildren<ParticleSystem>();
		
		// Rearms the trigger whenever the pool spawns this object again, so a recycled firework
		// can fire once more.
		cachedPoolManaged.spawnDelegate = SpawnDelegate;
		
		trackLocationTracker = GetComponent<TrackLocationTracker>();
		trackLocationTracker.locationSetDelegate += GetTrackLocationData;
		
		foreach(ParticleSystem ps in particleSystems)
			ps.enableEmission = false;
	}
	
	void SpawnDelegate()
	{
		fired = false;
		foreach(ParticleSystem ps in particleSystems)
			ps.Stop();
	}
	
	void GetTrackLocationData()
	{
		// Distance along the track is the segment's start plus the fraction alpha of its length.
		// For example, start 100, alpha 0.25 and length 40 give 100 + 10 = 110.
		float segmentDistance = trackLocationTracker.alpha * trackLocationTracker.trackSegment.GetLength(0);
		totalDistance =  trackLocationTracker.trackSegment.trackStartDistance + segmentDistance;
	}
	
	void Update()
	{
		// Fires once, when the car is less than distanceTrigger short of the firework. With a
		// trigger of 20, a firework at 500 and the car at 485, the gap of 15 fires it.
		if(totalDistance - GameManager.car.totalDistance < distanceTrigger && !fired)
		{
			fired = true;
			foreach(ParticleSystem ps in particleSystems)
			{
				ps.enableEmission = true;
				ps.Play();
			}
		}
	}
}
