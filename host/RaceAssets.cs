// The Resources the race loads: "Game Settings", the runner "Characters/<costume>" (also under "Cars/"), the
// "Effects/…" it attaches, "Tracks/<environment>" with their segment prefabs (the bonus, stunt and rival stretches
// too) and "Spawners/<environment>" (difficulty levels "Level N-…" from 0), plus the level-1 tutorial spawners and
// the shared tunnel pieces the Game scene's track creator holds.
using System.Collections.Generic;
using UnityEngine;

public static class RaceAssets
{
	// TrackCreator.environments, indexed by MapEnvironments (Default, Beach); the track names are trigger-data keys.
	public static readonly string[] Environments = { "02 City Track", "03 Beach" };

	public static TrackSegmentSpawnerData[] TutorialSpawners;
	public static List<GameObject> TunnelSegments;

	public static void Register()
	{
		UnityPlayer.RegisterAsset("Game Settings", new GameSettings());
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.parameterStates["saludar"] = "Saludar";
		UnityPlayer.BuildAsset(delegate
		{
			foreach (string effect in new string[] { "Regular/caer Dr", "Regular/derrapar Dr", "PowerUps/iman dr", "PowerUps/escudo dr", "PowerUps/crecer" })
			{
				UnityPlayer.RegisterAsset("Effects/" + effect, new GameObject(effect.Substring(effect.IndexOf('/') + 1)));
			}
			foreach (string costume in Car.alratorNames)
			{
				GameObject character = Character(costume, controller);
				UnityPlayer.RegisterAsset("Characters/" + costume, character);
				UnityPlayer.RegisterAsset("Cars/" + costume, character);
			}
			foreach (string environment in Environments)
			{
				UnityPlayer.RegisterAsset("Tracks/" + environment, Track(environment));
			}
			TunnelSegments = new List<GameObject> { Bonus("Tunnel 40", 40, null, 0), Bonus("Tunnel 45", 45, null, 0), Bonus("Tunnel 50", 50, null, 0) };
			foreach (GameObject tunnel in TunnelSegments)
			{
				tunnel.GetComponent<PoolManaged>().poolName = "SharedTrackSegments";
			}
			return controller;
		});

		bool beach = false;
		foreach (string environment in Environments)
		{
			GameObject low = beach ? RacePrefabs.MayanCalendar : RacePrefabs.Valla;
			GameObject high = beach ? RacePrefabs.BeachSign : RacePrefabs.VallaAlta;
			GameObject coin = RacePrefabs.Coin;
			// Distances in metres (gap offsets): the spawner places one at 0.05 of the segment's length plus 0.9 of it.
			TrackSegmentSpawnerData[] patterns =
			{
				Spawner("Coins", Lane(coin, ELane.Center, 4, 8, 3), Lane(RacePrefabs.Item, ELane.Left, 14, 1, 0), Lane(RacePrefabs.Fireworks, ELane.Center, 20, 1, 0, 3.5f)),
				Spawner("Low", Lane(coin, ELane.Left, 2, 6, 3), Lane(low, ELane.Center, 16, 1, 0), Lane(coin, ELane.Right, 14, 5, 3)),
				Spawner("Parked", Lane(RacePrefabs.Vocho, ELane.Master, 20, 1, 0), Lane(coin, ELane.Center, 2, 5, 3), Lane(RacePrefabs.Item, ELane.Right, 10, 1, 0)),
				Spawner("High", Lane(high, ELane.Center, 18, 1, 0), Lane(coin, ELane.Left, 2, 8, 3), Lane(RacePrefabs.BigCoin, ELane.Right, 12, 1, 0)),
				Spawner("Stand", Lane(RacePrefabs.Tacos, ELane.Master, 18, 1, 0), Lane(coin, ELane.Center, 2, 4, 3), Lane(RacePrefabs.Item, ELane.Right, 8, 1, 0)),
				Spawner("Fence", Lane(low, ELane.Left, 15, 1, 0), Lane(high, ELane.Center, 15, 1, 0), Lane(coin, ELane.Right, 2, 8, 3)),
				Spawner("Traffic", Lane(RacePrefabs.Jetta, ELane.Center, 10, 1, 0), Lane(coin, ELane.Left, 2, 8, 3), Lane(low, ELane.Right, 20, 1, 0)),
				Spawner("Oncoming", Lane(RacePrefabs.Pesero, ELane.Master, 28, 1, 0), Lane(coin, ELane.Center, 2, 6, 3), Lane(RacePrefabs.Tacos, ELane.Left, 16, 1, 0))
			};
			for (int level = 0; level < 6; level++)
			{
				for (int i = level; i < level + 3; i++)
				{
					TrackSegmentSpawnerData copy = Object.Instantiate(patterns[i]);
					copy.name = "Level " + level + "-" + patterns[i].name;
					UnityPlayer.RegisterAsset("Spawners/" + environment + "/" + copy.name, copy);
				}
			}
			beach = true;
		}

		// One per step (right, left, up, down): the trigger that stops the runner, then what the swipe meets; after
		// the last step swipes are free and a parked car waits in the runner's lane.
		TutorialSpawners = new TrackSegmentSpawnerData[]
		{
			Spawner("Tutorial Right", Lane(RacePrefabs.TutorialTrigger, ELane.Center, 10, 1, 0), Lane(RacePrefabs.Coin, ELane.Right, 16, 5, 3)),
			Spawner("Tutorial Left", Lane(RacePrefabs.TutorialTrigger, ELane.Center, 20, 1, 0), Lane(RacePrefabs.Coin, ELane.Center, 25, 5, 2.5f), Lane(RacePrefabs.Item, ELane.Center, 37.5f, 1, 0)),
			Spawner("Tutorial Up", Lane(RacePrefabs.TutorialTrigger, ELane.Center, 10, 1, 0), Lane(RacePrefabs.Tacos, ELane.Center, 17.2f, 1, 0)),
			Spawner("Tutorial Down", Lane(RacePrefabs.TutorialTrigger, ELane.Center, 2, 1, 0), Lane(RacePrefabs.VallaAlta, ELane.Center, 10.9f, 1, 0), Lane(RacePrefabs.Vocho, ELane.Center, 37, 1, 0))
		};
		foreach (TrackSegmentSpawnerData tutorial in TutorialSpawners)
		{
			tutorial.mirror = false;
		}
	}

	static TrackSegmentSpawnerData Spawner(string name, params TrackSegmentSpawnerData.LaneSpawnData[] lanes)
	{
		TrackSegmentSpawnerData spawner = new TrackSegmentSpawnerData();
		spawner.name = name;
		spawner.masterLane = ELane.Random;
		spawner.laneSpawnData = new List<TrackSegmentSpawnerData.LaneSpawnData>(lanes);
		return spawner;
	}

	static TrackSegmentSpawnerData.LaneSpawnData Lane(GameObject prefab, ELane lane, float at, int count, float gap, float side = 0)
	{
		TrackSegmentSpawnerData.LaneSpawnData data = new TrackSegmentSpawnerData.LaneSpawnData();
		data.prefab = prefab;
		data.lane = lane;
		data.gapOffset = at;
		data.count = count;
		data.gap = gap;
		data.offset = new Vector3(side, 0, 0);
		return data;
	}

	// The runner: the root runs along the track (Car, input, collision handler, the rigidbody that routes hits to
	// them); the collider rides the stunt transform, so it follows the lane, the jump and the slide.
	static GameObject Character(string costume, RuntimeAnimatorController controller)
	{
		GameObject root = new GameObject(costume);
		root.tag = "Car";
		Car car = root.AddComponent<Car>();
		root.AddComponent<CarUserInput>();
		root.AddComponent<CarCollisionsHandler>();
		root.AddComponent<Rigidbody>().isKinematic = true;
		root.AddComponent<AudioSource>();
		RacePrefabs.Rig(car, root.transform);
		car.carChild.gameObject.AddComponent<AudioSource>();
		RacePrefabs.Box(car.stuntTransform.gameObject, new Vector3(0, 0.5f, 0), new Vector3(0.5f, 0.8f, 0.6f));
		car.currentAlrator = Build.Object("Alrator", car.bodyRootTransform);
		car.samurai = Build.Object("Samurai", car.bodyRootTransform);
		car.samurai.SetActive(false);
		car.anim = car.currentAlrator.AddComponent<Animator>();
		car.anim.runtimeAnimatorController = controller;
		car.alratorAnimators = new Animator[] { car.anim, car.samurai.AddComponent<Animator>() };
		car.smokeBomb = RacePrefabs.Particles(Build.Object("SmokeBomb", car.stuntTransform), false);
		car.bubbles = RacePrefabs.Particles(Build.Object("Bubbles", car.stuntTransform), true);
		car.swordParticles = new ParticleSystem[]
		{
			RacePrefabs.Particles(Build.Object("Sword 1", car.samurai.transform), false),
			RacePrefabs.Particles(Build.Object("Sword 2", car.samurai.transform), false)
		};
		return root;
	}

	static Track Track(string environment)
	{
		Track track = new Track();
		track.name = environment;
		GameObject start = Straight("Start", 40);
		start.GetComponent<TrackSegment>().enableSpawn = false;
		track.startTrackSegmentPrefabs = new List<GameObject> { start };
		track.regularStraightTrackSegmentPrefabs = new List<GameObject> { Straight("Straight 40", 40), Straight("Straight 45", 45), Straight("Straight 50", 50) };
		track.regularCurveTrackSegmentPrefabs = new List<GameObject> { Curve("Curve Left", -1), Curve("Curve Right", 1) };
		track.splitTrackSegmentPrefabs = new List<GameObject> { Split("Split") };
		track.garageTrackSegmentPrefabs = new List<GameObject>();
		// The speed-strip bonus: two strips, then the stunt ramp (laid third, so the runner reaches it on its own).
		GameObject ramp = Stunt("Stunt Ramp");
		track.speedStripsSegmentPrefabs = new List<GameObject> { Bonus("Speed Strips 40", 40, null, 0), Bonus("Speed Strips 45", 45, null, 0), ramp };
		track.stuntTrackSegmentPrefabs = new List<GameObject> { ramp };
		track.orangeTrackSegmentPrefabs = new List<GameObject>();
		// The tunnel's entrance holds the rival that runs the tunnel bonus; the battle's first piece holds the battle car.
		track.tunnelSegmentPrefabs = new List<GameObject> { Bonus("Tunnel Entrance", 50, RacePrefabs.REVTunnelCar, 30) };
		track.REVSegmentPrefabs = new List<GameObject> { Bonus("REV Start", 50, RacePrefabs.REVCar, 2), Bonus("REV Road 40", 40, null, 0), Bonus("REV Road 45", 45, null, 0), Bonus("REV Road 50", 50, null, 0) };
		return track;
	}

	// A straight the level's spawners leave empty; given a car, its own fixed spawner places it `at` metres in.
	static GameObject Bonus(string name, float length, GameObject car, float at)
	{
		GameObject go = Straight(name, length);
		go.GetComponent<TrackSegment>().enableSpawn = false;
		if (car != null)
		{
			TrackSegmentSpawnerData data = Spawner(car.name, Lane(car, ELane.Center, at, 1, 0));
			data.mirror = false;
			go.AddComponent<FixedTrackSegmentSpawner>().fixedSpawners = new TrackSegmentSpawnerData[] { data };
		}
		return go;
	}

	// A ramp whose middle 40% is the stunt; the segment gives the game camera to the stunt shot for that stretch.
	static GameObject Stunt(string name)
	{
		GameObject go = Bonus(name, 50, null, 0);
		TrackSegmentStunt stunt = go.AddComponent<TrackSegmentStunt>();
		stunt.stuntStartAlpha = 0.3f;
		stunt.stuntLength = 0.4f;
		stunt.stuntCamera = new CameraPlacementData();
		stunt.stuntCamera.camera = Build.Add<Camera>("Stunt Camera", go.transform);
		stunt.stuntCamera.transitionDuration = 0.5f;
		CameraPlacementData shot = new CameraPlacementData();
		shot.camera = stunt.stuntCamera.camera;
		shot.triggerAlpha = 0.3f;
		shot.triggerLength = 0.4f;
		shot.transitionDuration = 0.5f;
		go.GetComponent<TrackSegment>().cameraPlacements.Add(shot);
		return go;
	}

	static GameObject Straight(string name, float length)
	{
		TrackSegment segment = Segment(name, ERoadType.Straight, new Vector3(0, 0, length), 0);
		segment.lofts.Add(new SplinePath(Vector3.zero, new Vector3(0, 0, length)));
		return segment.gameObject;
	}

	// A quarter circle of radius 24 to the right (side 1) or left (-1), as a Bezier arc.
	static GameObject Curve(string name, float side)
	{
		const float radius = 24;
		Vector3 end = new Vector3(side * radius, 0, radius);
		TrackSegment segment = Segment(name, side > 0 ? ERoadType.CurveRight : ERoadType.CurveLeft, end, 90 * side);
		segment.nonStraight = true;
		SplinePath loft = new SplinePath(Vector3.zero, end);
		loft.Points[0].OutTangent = new Vector3(0, 0, 0.5523f * radius);
		loft.Points[1].InTangent = new Vector3(-side * 0.5523f * radius, 0, 0);
		segment.lofts.Add(loft);
		return segment.gameObject;
	}

	// A fork: loft 0 bends 5 m left over 40 m, loft 1 (taken from the right lane) mirrors it to the right.
	static GameObject Split(string name)
	{
		TrackSegment segment = Segment(name, ERoadType.Straight, new Vector3(-5, 0, 40), 0);
		segment.type = ETrackSegmentType.Split;
		segment.nonStraight = true;
		segment.splitPoint = 0.2f;
		segment.lofts.Add(Bend(-5));
		segment.lofts.Add(Bend(5));
		return segment.gameObject;
	}

	static SplinePath Bend(float shift)
	{
		SplinePath loft = new SplinePath(Vector3.zero, new Vector3(shift, 0, 40));
		loft.Points[0].OutTangent = new Vector3(0, 0, 13);
		loft.Points[1].InTangent = new Vector3(0, 0, -13);
		return loft;
	}

	static TrackSegment Segment(string name, ERoadType road, Vector3 connection, float turn)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<PoolManaged>().poolName = "TrackSegments";
		TrackSegment segment = go.AddComponent<TrackSegment>();
		segment.roadType = road;
		segment.connectionPosition = connection;
		segment.connectionRotation = new Vector3(0, turn, 0);
		segment.cameraStartPosition.distance = 4.5f;
		segment.cameraStartPosition.height = 2;
		return segment;
	}
}
