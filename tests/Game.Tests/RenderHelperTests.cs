/*
 * Builds scene objects and pooled props through the engine host, steps its frames, and checks what
 * the render helpers leave behind: bush quads, a spline follower, despawning effects, barricades
 * and a crash explosion. Prop adds PoolManaged before the test's builder runs, and Pool makes one
 * instance ahead. Road makes a straight two-knot spline, and Bushes puts a generator under a
 * shared Scenery parent. The constructor resets the engine before every test, since xUnit makes a
 * fresh instance for each one.
 */
using System;
using UnityEngine;
using Xunit;

// Scene and prefab components run in the engine's frame loop, built as the host's scenes and prefabs hold them.
[Collection("Engine")]
public class RenderHelperTests
{
	public RenderHelperTests()
	{
		UnityPlayer.Reset();
	}

	// A pooled prop as a prefab holds it: PoolManaged plus its components.
	static GameObject Prop(string name, Action<GameObject> build)
	{
		// Because PoolManaged is added before the callback, every component a test adds lands
		// after it on the prop.
		return UnityPlayer.BuildAsset(delegate
		{
			GameObject go = new GameObject(name);
			go.AddComponent<PoolManaged>();
			build(go);
			return go;
		});
	}

	static PrefabPool Pool(GameObject prefab)
	{
		PrefabPool pool = new PrefabPool(prefab);
		// One instance is made ahead, so a Spawn after a Despawn hands back that same object; the
		// sparks and barricade tests reuse their references on that basis.
		pool.AllocateInstances(1);
		return pool;
	}

	static MegaShape Road(Vector3 from, Vector3 to)
	{
		MegaShape road = Build.Add<MegaShape>("Road", null);
		MegaSpline line = new MegaSpline();
		// The handles lie 30% and 70% along the line, so the curve stays on the straight segment;
		// for Road((-10,0,1),(10,0,1)) they sit at (-4,0,1) and (4,0,1).
		line.knots.Add(new MegaKnot { p = from, invec = from, outvec = Vector3.Lerp(from, to, 0.3f) });
		line.knots.Add(new MegaKnot { p = to, invec = Vector3.Lerp(from, to, 0.7f), outvec = to });
		road.splines.Add(line);
		return road;
	}

	static BushGenerator Bushes(string name)
	{
		// The parent's name joins the object's for the baked mesh lookup, giving Scenery-Hedge for
		// a bush called Hedge.
		GameObject go = Build.Object(name, (GameObject.Find("Scenery") ?? new GameObject("Scenery")).transform);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<BushGenerator>();
	}

	[Fact]
	public void BushesTakeTheirBakedMeshByParentAndName()
	{
		UtilityAssets.Register();
		Assert.Same(Resources.Load<Mesh>("Meshes/" + UtilityAssets.BushMesh), Bushes("Bushes").GetComponent<MeshFilter>().sharedMesh);
		Mesh unknown = Bushes("Hedge").GetComponent<MeshFilter>().sharedMesh;
		Assert.NotNull(unknown);
		Assert.Same(unknown, BakedMeshManager.GetMeshWithName("Scenery-Hedge"));
	}

	[Fact]
	public void EditedBushesBesideARoadShrinkToNothing()
	{
		// One triangle with corners (0,0,0), (3,0,0) and (0,0,3): its centroid is (1,0,1), where
		// the test expects vertex 3 of the generated quad.
		Mesh ground = new Mesh();
		ground.vertices = new Vector3[] { Vector3.zero, new Vector3(3f, 0f, 0f), new Vector3(0f, 0f, 3f) };
		ground.normals = new Vector3[] { Vector3.up, Vector3.up, Vector3.up };
		ground.triangles = new int[] { 0, 1, 2 };
		BushGenerator bushes = Bushes("Bushes");
		bushes.surface = Build.Add<MeshFilter>("Ground", null);
		bushes.surface.sharedMesh = ground;
		bushes.CreateMesh();
		Mesh quad = bushes.GetComponent<MeshFilter>().mesh;
		UtilityTests.Near(new Vector3(1f, 0f, 1f), quad.vertices[3]);
		Assert.Equal(new Vector2(0.5f, 1f), quad.uv2[2]);
		// The default texture is one cell: the bush takes the whole of it.
		Assert.Equal(new Vector2(1f, 1f), quad.uv[2]);

		// A road beside it hides it, whatever road farther off comes after.
		bushes.roadDistanceEnlargement = 10f;
		// This road runs along z = 1 through the bush at (1,0,1), at distance 0; the second lies
		// along z = 50, 49 away and beyond the 10 set in roadDistanceEnlargement.
		bushes.roadSplines.Add(Road(new Vector3(-10f, 0f, 1f), new Vector3(10f, 0f, 1f)));
		bushes.roadSplines.Add(Road(new Vector3(-10f, 0f, 50f), new Vector3(10f, 0f, 50f)));
		bushes.CreateMesh();
		// A zero uv2 corner is the shrunk bush, against (0.5, 1) before the roads were added.
		Assert.Equal(Vector2.zero, bushes.GetComponent<MeshFilter>().mesh.uv2[2]);
	}

	[Fact]
	public void FollowerSnapsOntoItsShapeKeepingItsHeight()
	{
		MegaCharacterFollow follower = Build.Add<MegaCharacterFollow>("Follower", null);
		follower.path = Road(new Vector3(-10f, 0f, 5f), new Vector3(10f, 0f, 5f));
		follower.rot = true;
		follower.transform.position = new Vector3(3f, 2f, 0f);
		UnityPlayer.Frame();
		// The path runs along z = 5, so one frame moves (3,2,0) to (3,2,5): x stays at the nearest
		// point of the line and y keeps the height; with rot set, forward turns to +x, the road's
		// direction.
		UtilityTests.Near(new Vector3(3f, 2f, 5f), follower.transform.position);
		UtilityTests.Near(Vector3.right, follower.transform.forward);
	}

	[Fact]
	public void PooledEffectsGoBackToTheirPoolWhenDone()
	{
		// TimedDespawn sets the spawn delegate, Clock adds to it: Clock must come after it on a prefab.
		PrefabPool clocks = Pool(Prop("Clock", delegate(GameObject go)
		{
			go.AddComponent<TimedDespawn>().delay = 1f;
			go.AddComponent<Clock>();
		}));
		PrefabPool sparks = Pool(Prop("Sparks", delegate(GameObject go)
		{
			ParticleSystem particles = go.AddComponent<ParticleSystem>();
			particles.loop = false;
			particles.duration = 1f;
			go.AddComponent<AutoDespawnShuriken>();
		}));
		PoolManaged clock = clocks.Spawn(), spark = sparks.Spawn();
		Assert.Same(clock.GetComponent<Clock>(), Clock.current);
		// 0.9 s is under both 1 s lifetimes; 0.7 s more reaches 1.6 s, past both, so both go
		// inactive and Clock.current is cleared.
		UnityPlayer.Run(0.9f);
		Assert.True(clock.gameObject.activeSelf && spark.gameObject.activeSelf);
		UnityPlayer.Run(0.7f);
		Assert.False(clock.gameObject.activeSelf || spark.gameObject.activeSelf);
		Assert.Null(Clock.current);

		// The single pooled instance comes back with its particles playing, and 0.6 s later it is
		// still active, so its 1 s lifetime starts over on each spawn.
		Assert.Same(spark, sparks.Spawn());
		Assert.True(spark.GetComponent<ParticleSystem>().isPlaying);
		UnityPlayer.Run(0.6f);
		Assert.True(spark.gameObject.activeSelf);
	}

	[Fact]
	public void BarricadeBlinksShowsOneVariationAndComesBackUncrashed()
	{
		PrefabPool pool = Pool(Prop("Barricade", delegate(GameObject go)
		{
			go.AddComponent<Barricade>().flareLights = new GameObject[] { Build.Object("Light", go.transform) };
			go.AddComponent<CrashableObstacle>();
			go.AddComponent<Variations>().variationRoots = new GameObject[] { Build.Object("Low", go.transform), Build.Object("High", go.transform) };
		}));
		PoolManaged barricade = pool.Spawn();
		GameObject low = barricade.transform.Find("Low").gameObject, high = barricade.transform.Find("High").gameObject;
		Assert.NotEqual(low.activeSelf, high.activeSelf);
		GameObject light = barricade.transform.Find("Light").gameObject;
		bool on = false, off = false;
		for (int i = 0; i < 150; i++)
		{
			UnityPlayer.Frame();
			on |= light.activeSelf;
			off |= !light.activeSelf;
		}
		Assert.True(on && off);

		barricade.GetComponent<CrashableObstacle>().crashed = true;
		barricade.Despawn();
		// Despawning and spawning again clears the crashed flag, so a reused barricade starts
		// whole.
		Assert.False(pool.Spawn().GetComponent<CrashableObstacle>().crashed);
		// Spawned again and again, it shows each of its variations.
		bool lowShown = low.activeSelf, highShown = high.activeSelf;
		for (int i = 0; i < 8; i++)
		{
			barricade.Despawn();
			pool.Spawn();
			lowShown |= low.activeSelf;
			highShown |= high.activeSelf;
		}
		Assert.True(lowShown && highShown);
	}

	[Fact]
	public void CrashExplosionBlowsUpABarrelItHits()
	{
		// Both props are registered under Prefabs/ names; PoolManager spawns the barrel by its
		// short name, and the crash spawns the empty Destruccion Dr prop.
		UnityPlayer.RegisterAsset("Prefabs/Destruccion Dr", Prop("Destruccion Dr", delegate(GameObject go) { }));
		UnityPlayer.RegisterAsset("Prefabs/Barrel", Prop("Barrel", delegate(GameObject go)
		{
			go.tag = "Barrel";
			go.AddComponent<BoxCollider>();
		}));
		GameObject barrel = PoolManager.SpawnPrefabWithName("Barrel").gameObject;
		barrel.transform.position = new Vector3(0f, 0f, 10f);
		GameObject crashBox = Build.Object("CrashBox", null);
		crashBox.AddComponent<BoxCollider>();
		// The engine reports contacts only when a Rigidbody is involved; kinematic keeps physics
		// from moving the box itself.
		crashBox.AddComponent<Rigidbody>().isKinematic = true;
		// Disabled: its LateUpdate follows the race's car, which is not here; collisions still reach it.
		crashBox.AddComponent<CrashExplosion>().enabled = false;
		// At the origin the box is 10 away from the barrel, so nothing happens; moved onto it, the
		// barrel is despawned and the explosion prop appears 0.5 above the barrel's position.
		UnityPlayer.Run(0.1f);
		Assert.True(barrel.activeSelf);

		crashBox.transform.position = new Vector3(0f, 0f, 10f);
		UnityPlayer.Run(0.1f);
		Assert.False(barrel.activeSelf);
		UtilityTests.Near(new Vector3(0f, 0.5f, 10f), GameObject.Find("Destruccion Dr").transform.position);
	}
}
