/*
 * Drives an NPC car from a point 3 units ahead of it along its direction of travel. Each
 * LateUpdate it follows the car's segment and lane, switches the car to collidable and kinematic
 * and eases it to full speed once the player is near, and handles lights and horn. It despawns the
 * car once the player is over 7 units past it. A short raycast from that point brakes the car for
 * Hit and Barrel obstacles, and the eased speed is written back into car.speed every frame.
 */
using UnityEngine;

public class NPCCarDriver : OptimizedGameObject 
{
	public NPCCar car;
	public GameObject[] flareLights;
	
	bool doRayCast = true;
	float distance;
	Collider currentCollider;
	FloatSDInterpolator speed = new FloatSDInterpolator(0.5f);
	float claxonDistance = 3;
	const float CAR_DISTANCE_OFFSET = 3;
	[System.NonSerialized]
	public bool crashed;
	float brokenCarRot;

	bool claxonEnabled = false;
	bool _lightsEnabled;
	public bool lightsEnabled
	{
		get{return _lightsEnabled;}
		set
		{
			_lightsEnabled = value;
			foreach(GameObject flareLight in flareLights)
			{
				flareLight.SetActive(_lightsEnabled);
			}
		}
	}

	void LateUpdate()
	{
		// Reapplied every frame, so spawn's yaw choice persists.
		car.driftingTransform.localEulerAngles = new Vector3(0, brokenCarRot, 0);

		if(car.currentState != null && car.currentState.name != "Stopped")
		{
			TrackPositionUpdate();
		}
		if(doRayCast)
		{
			DoRaycast();
		}
	}

	public void SpawnDelegate()
	{
		car.landDelegate = EnableRaycast;
		crashed = false;
		GetComponentInChildren<Rigidbody>();
		if(car.npcCarSpeed == ENPCCarSpeed.Broken)
		{
			speed.SetTargetVale(0, 0);
			// Random.Range with ints returns 0..99, so a broken car is angled -155 or -200 with
			// even odds.
			brokenCarRot = Random.Range(0, 100) < 50? -155 : -200;
		}
		else
		{
			// All cars start at zero speed and only accelerate once activation sets a new target.
			speed.SetTargetVale(0, 0);
			brokenCarRot = car.direction == ENPCCarDirection.Forward? 0 : 180;
		}
		lightsEnabled = false;

		car.SetState("Drive", 0f);
	}

	void TrackPositionUpdate()
	{
		if(car.direction == ENPCCarDirection.Forward)
			distance = car.distance - CAR_DISTANCE_OFFSET;
		else
			distance = car.distance + CAR_DISTANCE_OFFSET;

		// Near segment ends alpha can fall below 0 or above 1, for example -2/length when the car
		// is 1 unit in.
		float alpha = distance / car.currentTrackSegment.GetLength(car.currentLoftIndex);
		Vector3 position;
		Quaternion rotation;
		car.currentTrackSegment.GetPositionAndRotation(car.currentLoftIndex, alpha, car.lane.cachedValue * 0.0875f, out position, out rotation);
		
		cachedTransform.position = position;

		if(car.direction == ENPCCarDirection.Forward)
		{
			// Within range the car becomes collidable but kinematic and eases to its top speed, once
			// per spawn (the spawn leaves its body non-kinematic), so braking for an obstacle holds.
			if(car.totalDistance - GameManager.car.totalDistance < GameManager.settings.npcBWCarActivationDistance && !car.GetComponentInChildren<Rigidbody>().isKinematic)
			{
				car.GetComponentInChildren<Collider>().enabled = true;
				car.GetComponentInChildren<Rigidbody>().isKinematic = true;
				speed.SetTargetVale(car.GetMaxSpeed(), 0);
			}
			// Lights turn on once within 15 units of the player and stay on until the next spawn
			// clears them.
			if(car.npcCarSpeed != ENPCCarSpeed.Broken && Vector3.Distance(car.cachedTransform.position, GameManager.car.cachedTransform.position) < 15 && !lightsEnabled)
			{
				lightsEnabled = true;
			}
		}
		else
		{
			if(car.totalDistance - GameManager.car.totalDistance < GameManager.settings.npcFWCarActivationDistance && !car.GetComponentInChildren<Rigidbody>().isKinematic)
			{
				car.GetComponentInChildren<Collider>().enabled = true;
				car.GetComponentInChildren<Rigidbody>().isKinematic = true;
				speed.SetTargetVale(car.GetMaxSpeed(), 0);
			}
			// Honks once while 3 to 15 units ahead of the player; the sound is chosen by the
			// parent's name, and other names stay silent.
			if(car.totalDistance - GameManager.car.totalDistance < 15 && car.totalDistance - GameManager.car.totalDistance > CAR_DISTANCE_OFFSET && !claxonEnabled)
			{
				claxonEnabled = true;
				switch(transform.parent.name)
				{
				case "Jetta":
					AudioManager.PlaySFX("alrator_sfx_jetta", transform.parent.gameObject, 0.7f);
					break;
				case "Pesero":
					AudioManager.PlaySFX("alrator_sfx_pesero", transform.parent.gameObject, 0.7f);
					break;
				case "Vocho":
					AudioManager.PlaySFX("alrator_sfx_vocho", transform.parent.gameObject, 0.7f);
					break;
				}
			}
			// Closing to within 3 units resets the horn flag, so it can honk again if the gap
			// widens once more.
			if(car.totalDistance - GameManager.car.totalDistance < CAR_DISTANCE_OFFSET && claxonEnabled)
			{
				claxonEnabled = false;
			}
		}
		if(GameManager.car.totalDistance - car.totalDistance > 7)
		{
			car.cachedPoolManaged.Despawn();
		}
		// Overrides the speed chosen in NPCCar.Awake with the eased value each frame.
		car.speed = speed.updateValue;
	}

	void EnableRaycast()
	{
		doRayCast = true;
	}

	void DoRaycast()
	{
		RaycastHit hit;
		Vector3 rayDirection = car.direction == ENPCCarDirection.Forward?-Vector3.forward:Vector3.forward;
		// A 0.5-unit ray, raised 0.125, cast along the travel direction in local space; the same
		// collider is handled only once in a row.
		if(Physics.Raycast(cachedTransform.position + new Vector3(0, 0.125f, 0), cachedTransform.TransformDirection(rayDirection), out hit, 0.5f))
		{
			if(hit.collider != currentCollider)
			{
				string hitTag = hit.collider.tag;
				if(hitTag == "Hit")
				{
					DealWithObstacle(hitTag);
					currentCollider = hit.collider;
					return;
				}
				if(hitTag == "Barrel")
				{
					DealWithObstacle(hitTag);
					currentCollider = hit.collider;
					return;
				}
				// Other NPC cars are recorded as the current collider but do not cause braking.
				if(hitTag == "NPCCar")
				{
					DealWithObstacle(hitTag);
					currentCollider = hit.collider;
					return;
				}
			}
		}
	}

	void DealWithObstacle(string obstacleTag)
	{
		if(obstacleTag == "Hit" || obstacleTag == "Barrel")
		{
			// Eases toward zero with 0.5 as the second argument, where spawn passes 0.
			speed.SetTargetVale(0, 0.5f);
		}
	}
}
