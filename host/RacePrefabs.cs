// Resources "Prefabs": the pooled objects of the race — coins, obstacles, traffic, power-up pickups, props, the
// tutorial trigger, the rival (REV) cars with what they drop and the effects spawned by name. Boxes are sized against
// the runner's (0.5 x 0.8 x 0.6, on its stunt transform): low obstacles are cleared by a jump, high ones by a slide.
using System.Collections.Generic;
using UnityEngine;

public static class RacePrefabs
{
	public static GameObject Coin, BigCoin, Valla, VallaAlta, Tacos, MayanCalendar, BeachSign, Jetta, Vocho, Pesero;
	public static GameObject Item, Fireworks, TutorialTrigger, REVCar, REVTunnelCar;

	public static void Register()
	{
		UnityPlayer.BuildAsset(delegate
		{
			Coin = CoinPrefab("Coin", 0.75f);
			BigCoin = CoinPrefab("Big Coin", 1.5f);

			Valla = Obstacle("Valla", "valla baja", new Vector3(0, 0.25f, 0), new Vector3(1, 0.5f, 0.3f));
			VallaAlta = Obstacle("VallaAlta", "valla alta", new Vector3(0, 1.15f, 0), new Vector3(1, 0.9f, 0.3f));
			Barricade barricade = VallaAlta.AddComponent<Barricade>();
			barricade.flareLights = new GameObject[] { Build.Object("Lights", VallaAlta.transform) };
			Tacos = Obstacle("Tacos", "puesto", new Vector3(0, 0.3f, 0), new Vector3(1, 0.6f, 0.8f));
			Tacos.AddComponent<Variations>().variationRoots = new GameObject[] { Build.Object("Stand A", Tacos.transform), Build.Object("Stand B", Tacos.transform) };
			MayanCalendar = Obstacle("MayanCalendar", "calendario", new Vector3(0, 0.25f, 0), new Vector3(1, 0.5f, 0.5f));
			BeachSign = Obstacle("BeachSign", "letrero", new Vector3(0, 1.15f, 0), new Vector3(1, 0.9f, 0.3f));

			Jetta = Traffic("Jetta", ENPCCarSpeed.Mid, ENPCCarDirection.Backward);
			Vocho = Traffic("Vocho", ENPCCarSpeed.Broken, ENPCCarDirection.Backward);
			Pesero = Traffic("Pesero", ENPCCarSpeed.Slow, ENPCCarDirection.Forward);

			List<PoolManaged> pickups = new List<PoolManaged>();
			foreach (string name in new string[] { "Magnet", "Shield", "MegaAlrator", "SuperVitaminas", "FloatingAlrator", "SamuraiSword" })
			{
				GameObject pickup = Pooled(name, "PowerUps", 2);
				pickup.tag = "Collectible";
				Box(pickup, new Vector3(0, 0.6f, 0), new Vector3(0.8f, 0.8f, 0.8f));
				pickups.Add(pickup.GetComponent<PoolManaged>());
			}
			// The spot a power-up may take; without an unlocked one it stays an empty marker.
			Item = Pooled("Item", "Items", 4);
			Item.AddComponent<ItemSpawner>().itemsToSpawn = pickups;

			Fireworks = Pooled("Fireworks", "Props", 2);
			Fireworks.AddComponent<TrackLocationTracker>();
			Fireworks.AddComponent<Fireworks>().distanceTrigger = 20;
			Particles(Build.Object("Sparks", Fireworks.transform), true);

			TutorialTrigger = Pooled("TutorialTrigger", "Triggers", 4);
			TutorialTrigger.tag = "TutorialTrigger";
			// Tall enough for a floating runner (lifted 1.2 m).
			Box(TutorialTrigger, new Vector3(0, 2, 0), new Vector3(4, 4, 0.3f));

			Pooled("Pickup moneda", "Effects", 8).AddComponent<TimedDespawn>().delay = 0.5f;
			foreach (string name in new string[] { "chocar Dr", "Destruccion Dr", "Debry", "Glass Debry" })
			{
				GameObject effect = Pooled(name, "Effects", 2);
				Particles(effect, false);
				effect.AddComponent<AutoDespawnShuriken>();
			}
			// What the battle car drops: breakable groups the runner crashes into (the barrel by its own tag).
			Obstacle("REV Spikes", "REV", "pinchos", new Vector3(0, 0.1f, 0), new Vector3(1, 0.2f, 0.5f)).AddComponent<REVCarObstacle>();
			Obstacle("REV Barricade", "REV", "barricada", new Vector3(0, 0.5f, 0), new Vector3(1, 1, 0.3f)).AddComponent<REVCarObstacle>();
			Obstacle("REV Boxes", "REV", "cajas", new Vector3(0, 0.4f, 0), new Vector3(1, 0.8f, 0.8f)).AddComponent<REVCarObstacle>();
			GameObject barrel = Obstacle("REV Barrel", "REV", "barril", new Vector3(0, 0.5f, 0), new Vector3(0.8f, 1, 0.8f));
			barrel.tag = "Barrel";
			barrel.AddComponent<REVCarObstacle>();
			GameObject drop = Pooled("REV Obstacle Drop", "REV", 4);
			Particles(drop, false);
			drop.AddComponent<AutoDespawnShuriken>();
			GameObject trails = Pooled("Rev Car Trails", "REV", 2);
			trails.AddComponent<RevCarTrails>();
			Particles(Build.Object("Smoke", trails.transform), true);

			REVCar = Rival("REV Car");
			REVCarBattleDriver battle = REVCar.AddComponent<REVCarBattleDriver>();
			battle.revCamera = new CameraPlacementData();
			battle.revCamera.camera = Build.Add<Camera>("REV Camera", REVCar.transform);
			battle.tirePareticles = new ParticleSystem[] { Particles(Build.Object("Tire Smoke", REVCar.transform), true) };
			battle.primaryTrailPaticles = Particles(Build.Object("Trail", REVCar.transform), true);
			REVTunnelCar = Rival("REV Tunnel Car");
			REVTunnelCar.AddComponent<REVCarTunnelDriver>();
			return Coin;
		});
	}

	static GameObject Pooled(string name, string pool, int count)
	{
		GameObject go = new GameObject(name);
		PoolManaged managed = go.AddComponent<PoolManaged>();
		managed.poolName = pool;
		managed.instanceCount = count;
		UnityPlayer.RegisterAsset("Prefabs/" + name, go);
		return go;
	}

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		return box;
	}

	// A one-shot system lives for a second after Play (AutoDespawnShuriken waits for that).
	public static ParticleSystem Particles(GameObject go, bool loop)
	{
		ParticleSystem particles = go.AddComponent<ParticleSystem>();
		particles.loop = loop;
		particles.duration = 1;
		return particles;
	}

	// Scale below 1 is a small coin (worth 1), above 1 a big one (worth 5).
	static GameObject CoinPrefab(string name, float scale)
	{
		GameObject go = Pooled(name, "Coins", scale < 1 ? 40 : 6);
		go.tag = "Coin";
		go.transform.localScale = Vector3.one * scale;
		Box(go, new Vector3(0, 0.6f, 0), Vector3.one);
		Coin coin = go.AddComponent<Coin>();
		coin.modelTransform = Build.Object("Model", go.transform).transform;
		coin.doublePillParticles = Build.Object("DoublePill", go.transform);
		coin.doublePillParticles.SetActive(false);
		return go;
	}

	// A breakable group: its box on the root; the piece thrown on a hit is its first child.
	static GameObject Obstacle(string name, string piece, Vector3 center, Vector3 size)
	{
		return Obstacle(name, "Obstacles", piece, center, size);
	}

	static GameObject Obstacle(string name, string pool, string piece, Vector3 center, Vector3 size)
	{
		GameObject go = Pooled(name, pool, 6);
		go.tag = "PhysicsGroup";
		Box(go, center, size);
		go.AddComponent<PhysicsGroup>();
		go.AddComponent<CrashableObstacle>();
		GameObject part = Build.Object(piece, go.transform);
		part.AddComponent<Rigidbody>().isKinematic = true;
		Box(part, center, size).enabled = false;
		return go;
	}

	// A traffic car: the collider rides its lane on the stunt transform and links back to the root, which holds
	// the rigidbody (so the root's handler hears the hits); the driver child moves the visible body.
	static GameObject Traffic(string name, ENPCCarSpeed speed, ENPCCarDirection direction)
	{
		GameObject go = Pooled(name, "Traffic", 3);
		go.tag = "NPCCar";
		NPCCar car = go.AddComponent<NPCCar>();
		car.npcCarSpeed = speed;
		car.direction = direction;
		go.AddComponent<TrackLocationTracker>();
		go.AddComponent<NPCCarCollisionsHandler>();
		go.AddComponent<Rigidbody>().isKinematic = true;
		Build.Object("Position", go.transform);
		Rig(car, go.transform);
		car.anim = car.bodyRootTransform.gameObject.AddComponent<Animator>();
		// Named in lower case as the jump-over counters match it.
		GameObject stunt = car.stuntTransform.gameObject;
		stunt.name = name.ToLower();
		stunt.tag = "NPCCar";
		stunt.AddComponent<ParentLink>().parent = go;
		Box(stunt, new Vector3(0, 0.6f, 0), new Vector3(1, 1.2f, 2.2f)).enabled = false;
		NPCCarDriver driver = Build.Add<NPCCarDriver>("Driver", go.transform);
		driver.car = car;
		driver.flareLights = new GameObject[] { Build.Object("Lights", driver.transform) };
		return go;
	}

	// A rival car placed by a segment's spawner (its tracker hands it the place); its driver is added after.
	static GameObject Rival(string name)
	{
		GameObject go = Pooled(name, "REV", 1);
		go.tag = "REVCar";
		go.AddComponent<TrackLocationTracker>();
		REVCar car = go.AddComponent<REVCar>();
		Rig(car, go.transform);
		car.anim = car.bodyRootTransform.gameObject.AddComponent<Animator>();
		return go;
	}

	// The transforms BaseCar moves: lane (carChild), shadow, drift yaw, jump height (stunt) and body tilt.
	public static void Rig(BaseCar car, Transform root)
	{
		car.carChild = Build.Object("CarChild", root).transform;
		car.shadowTransform = Build.Object("Shadow", car.carChild).transform;
		car.driftingTransform = Build.Object("Drift", car.carChild).transform;
		car.stuntTransform = Build.Object("Stunt", car.driftingTransform).transform;
		car.bodyRootTransform = Build.Object("Body", car.stuntTransform).transform;
	}
}
