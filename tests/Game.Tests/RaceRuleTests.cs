// Rules the race rests on, on the game's classes in process: the state machine, the shuffle bag, the singleton,
// lanes, track segments (length, position, chaining, lane heights) and a pooled segment's recycling.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The Engine collection keeps these tests from running in parallel with others in it, since each
/// one resets and drives shared engine state through UnityPlayer.
/// </summary>
[Collection("Engine")]
public class RaceRuleTests
{
	/// <summary>
	/// Logs every enter, update and exit call with its state's name, so a test can check the order
	/// the machine calls them in.
	/// </summary>
	public class Recorder : FiniteStateMachine
	{
		public List<string> Log = new List<string>();

		public override void SetupStates()
		{
			foreach (string name in new string[] { "A", "B" })
			{
				// Copying the loop variable gives each delegate its own name to capture.
				string state = name;
				AddState(new State(state, delegate { Log.Add("enter " + state); }, delegate { Log.Add("update " + state); }, delegate { Log.Add("exit " + state); }));
			}
		}
	}

	/// <summary>
	/// Counts Init calls, so a test can see whether Init ran once or more.
	/// </summary>
	public class Counted : MonoSingleton<Counted>
	{
		public int Inits;

		public override void Init()
		{
			Inits++;
		}
	}

	[Fact]
	public void AStateIsEnteredAtTheMachinesNextUpdateAndADelayedOneAfterItsDelay()
	{
		Fresh();
		Recorder machine = new GameObject("Machine").AddComponent<Recorder>();
		machine.SetupStates();
		// SetState does not switch at once: currentState stays null until the machine's next
		// update.
		machine.SetState("A");
		Assert.Null(machine.currentState);
		UnityPlayer.Frame();
		Assert.Equal(new string[] { "enter A", "update A" }, machine.Log);
		// A delay of 0.1 s means one frame is not enough. The switch only lands once Run has
		// advanced time past the delay.
		machine.SetState("B", 0.1f);
		UnityPlayer.Frame();
		Assert.Equal("A", machine.currentState.name);
		UnityPlayer.Run(0.1f);
		Assert.Equal("B", machine.currentState.name);
		Assert.Equal("A", machine.previousState.name);
		// Update A may be logged on several frames, so the check starts from the exit instead of a
		// fixed position.
		int exit = machine.Log.IndexOf("exit A");
		Assert.Equal(new string[] { "exit A", "enter B", "update B" }, machine.Log.GetRange(exit, 3));
	}

	[Fact]
	public void TheShuffleBagGivesEachIndexOncePerCycle()
	{
		// Five indices, 0 to 4, are drawn over each cycle.
		UniqueRandomSequence bag = new UniqueRandomSequence(5, false);
		HashSet<string> orders = new HashSet<string>();
		for (int cycle = 0; cycle < 4; cycle++)
		{
			int[] drawn = new int[5];
			for (int i = 0; i < 5; i++)
			{
				drawn[i] = bag.GetNext();
			}
			orders.Add(string.Join(",", drawn));
			// After sorting, each cycle must hold every index exactly once.
			Array.Sort(drawn);
			Assert.Equal(new int[] { 0, 1, 2, 3, 4 }, drawn);
		}
		// Across four cycles, at least two draw orders must differ, so the bag reshuffles instead
		// of repeating one order.
		Assert.True(orders.Count > 1);
	}

	[Fact]
	public void ASingletonRunsInitOnceWhetherPlacedOrMadeOnDemand()
	{
		Fresh();
		Counted placed = new GameObject("Placed").AddComponent<Counted>();
		Assert.Same(placed, Counted.Instance);
		Assert.Equal(1, placed.Inits);
		// Reset drops the placed instance, so the next Instance read has to make one on demand and
		// still call Init only once.
		UnityPlayer.Reset();
		Counted made = Counted.Instance;
		Assert.Same(made, Counted.Instance);
		Assert.Equal(1, made.Inits);
	}

	[Fact]
	public void SwipesMoveTheRunnerOneLaneAtATimeWithinTheThreeLanes()
	{
		Fresh();
		GameObject go = new GameObject("Runner");
		// Unity runs Awake only once an object becomes active, so the rig and animator are in
		// place before the car starts.
		go.SetActive(false);
		BaseCar car = go.AddComponent<BaseCar>();
		RacePrefabs.Rig(car, go.transform);
		car.anim = go.AddComponent<Animator>();
		go.SetActive(true);
		// From the middle lane, three swipes right stop at lane 1. One left brings it back to 0,
		// and three more lefts stop at -1.
		for (int i = 0; i < 3; i++)
		{
			car.ProcessSwipeDirection(ESwipeDirection.Right);
		}
		Assert.Equal(1f, car.lane.targetValue);
		car.ProcessSwipeDirection(ESwipeDirection.Left);
		Assert.Equal(0f, car.lane.targetValue);
		for (int i = 0; i < 3; i++)
		{
			car.ProcessSwipeDirection(ESwipeDirection.Left);
		}
		Assert.Equal(-1f, car.lane.targetValue);
	}

	[Fact]
	public void ASegmentsLengthAndPositionsFollowItsLoftAndTheNextOneStartsAtItsConnector()
	{
		Fresh();
		TrackSegment straight = Segment(new Vector3(0, 0, 40), 0);
		straight.transform.position = new Vector3(5, 0, 0);
		Vector3 position;
		Quaternion rotation;
		Assert.Equal(40f, straight.GetLength(0), 2);
		// The third argument moves the point sideways. Half of the 40-long straight, shifted 1.25
		// from x 5, gives (6.25, 0, 20).
		straight.GetPositionAndRotation(0, 0.5f, 1.25f, out position, out rotation);
		Close(new Vector3(6.25f, 0, 20), position);

		// A quarter circle of radius 24 to the right, laid at the straight's end.
		TrackSegment curve = Segment(new Vector3(24, 0, 24), 90);
		// A tangent of 13.255 is about 0.5523 × 24, the Bezier handle length that makes a close
		// quarter circle of radius 24.
		curve.lofts[0].Points[0].OutTangent = new Vector3(0, 0, 13.255f);
		curve.lofts[0].Points[1].InTangent = new Vector3(-13.255f, 0, 0);
		curve.transform.position = straight.connectionWorldPosition;
		curve.transform.rotation = straight.transform.rotation * straight.connectionWorldRotation;
		// 24π/2 is about 37.70, and it is checked to the nearest whole unit.
		Assert.Equal(24 * Mathf.PI / 2, curve.GetLength(0), 0);
		curve.GetPositionAndRotation(0, 0, out position, out rotation);
		Close(new Vector3(5, 0, 40), position);

		TrackSegment next = Segment(new Vector3(0, 0, 40), 0);
		next.transform.position = curve.connectionWorldPosition;
		next.transform.rotation = curve.transform.rotation * curve.connectionWorldRotation;
		Vector3 curveEnd;
		curve.GetPositionAndRotation(0, 1, out curveEnd, out rotation);
		next.GetPositionAndRotation(0, 0, out position, out rotation);
		// The curve starts at (5, 0, 40), and its connection (24, 0, 24) ends it at (29, 0, 64).
		Close(new Vector3(29, 0, 64), curveEnd);
		Close(curveEnd, position);
		// After the 90° turn, the next segment's forward points along +x.
		Close(Vector3.right, rotation * Vector3.forward);
	}

	[Fact]
	public void ALaneIsAsHighAsTheHighestSpanOverItAndOtherLanesStayFlat()
	{
		Fresh();
		TrackSegment segment = Segment(new Vector3(0, 0, 40), 0);
		// Spans are read as start, length and height: 0.2–0.5 at height 1 and 0.4–0.7 at height 2.
		// At 0.3 only the first covers the lane, at 0.45 both cover it and the higher wins, and at
		// 0.8 neither does.
		segment.laneHeightSegments[2].Add(new LaneHeightSegment(0.2f, 0.3f, 1));
		segment.laneHeightSegments[2].Add(new LaneHeightSegment(0.4f, 0.3f, 2));
		Assert.Equal(1f, segment.GetLaneHeight(2, 0.3f));
		Assert.Equal(2f, segment.GetLaneHeight(2, 0.45f));
		Assert.Equal(0f, segment.GetLaneHeight(2, 0.8f));
		Assert.Equal(0f, segment.GetLaneHeight(1, 0.3f));
	}

	[Fact]
	public void ARecycledSegmentTakesWhatWasSpawnedOnItBackToTheirPools()
	{
		Fresh();
		GameObject segmentPrefab = UnityPlayer.BuildAsset(delegate { return Segment(new Vector3(0, 0, 40), 0).gameObject; });
		GameObject propPrefab = UnityPlayer.BuildAsset(delegate { return new GameObject("Prop"); });
		propPrefab.AddComponent<PoolManaged>();
		SpawnPool pool = PoolManager.CreatePool("Recycling");
		pool.AllocateInstancesForPrefab(segmentPrefab, 1);
		pool.AllocateInstancesForPrefab(propPrefab, 1);
		TrackSegment segment = pool.Spawn(segmentPrefab).GetComponent<TrackSegment>();
		PoolManaged prop = pool.Spawn(propPrefab);
		// Listing the prop on the segment is what lets the segment's despawn take it back too.
		segment.spawnedObjectsList.Add(prop);
		segment.laneHeightSegments[1].Add(new LaneHeightSegment(0, 1, 2));
		// Thrown aside by a crash, it would go back by itself a second later.
		prop.DespawnAfterSeconds(1f);

		// Despawning the segment also despawns its props, empties its list and clears its lane
		// heights.
		segment.cachedPoolManaged.Despawn();
		Assert.False(prop.gameObject.activeSelf);
		Assert.Empty(segment.spawnedObjectsList);
		Assert.Equal(0f, segment.GetLaneHeight(1, 0.5f));
		// Runs past the 1 s timer set before, which ends while the prop is already back in its
		// pool.
		UnityPlayer.Run(1.1f);
		// The next spawn reuses both instances, the prop without a new allocation.
		Assert.Same(segment, pool.Spawn(segmentPrefab).GetComponent<TrackSegment>());
		Assert.Same(prop, pool.Spawn(propPrefab));
		// The prop pool still holds only the one instance allocated at the start.
		Assert.Equal(1, pool.InstancesForPrefab(propPrefab));
	}

	// Three props asked for the same spot: each later one takes the first lane with room, the left (1.25 aside) then the
	// right, each measured from the track point.
	[Fact]
	public void APropWithNoRoomInItsLaneTakesTheFirstFreeLane()
	{
		Fresh();
		TrackSegment segment = Segment(new Vector3(0, 0, 40), 0);
		segment.transform.position = new Vector3(10, 0, 0);
		GameObject propPrefab = UnityPlayer.BuildAsset(delegate { return new GameObject("Prop"); });
		propPrefab.AddComponent<PoolManaged>().poolName = "Props";
		propPrefab.AddComponent<TrackSpawnSpaceCheck>();
		PoolManager.CreatePool("Props").AllocateInstancesForPrefab(propPrefab, 3);
		TrackSegmentSpawnerData.LaneSpawnData lane = new TrackSegmentSpawnerData.LaneSpawnData();
		lane.prefab = propPrefab;
		lane.count = 1;
		// A gap of 20 along the 40-long segment places each prop at z 20.
		lane.gapOffset = 20;
		TrackSegmentSpawnerData spawner = new TrackSegmentSpawnerData();
		spawner.laneSpawnData.Add(lane);
		spawner.laneSpawnData.Add(lane);
		spawner.laneSpawnData.Add(lane);
		// Three identical lane entries all ask for the same spot.
		new GameObject("Spawner").AddComponent<TrackSegmentSpanwerBase>().SpanwWithSpawner(segment, 0, spawner);
		// One frame lets the spawned props take their places.
		UnityPlayer.Frame();
		Close(new Vector3(10, 0, 20), segment.spawnedObjectsList[0].transform.position);
		Close(new Vector3(8.75f, 0, 20), segment.spawnedObjectsList[1].transform.position);
		Close(new Vector3(11.25f, 0, 20), segment.spawnedObjectsList[2].transform.position);
	}

	// A segment with one Bezier loft from its origin to connection, turning by turn degrees.
	static TrackSegment Segment(Vector3 connection, float turn)
	{
		GameObject go = new GameObject("Segment");
		// Gives the segment a pool handle, which the recycling test spawns and despawns.
		go.AddComponent<PoolManaged>();
		TrackSegment segment = go.AddComponent<TrackSegment>();
		segment.lofts.Add(new SplinePath(Vector3.zero, connection));
		segment.connectionPosition = connection;
		segment.connectionRotation = new Vector3(0, turn, 0);
		return segment;
	}

	static void Close(Vector3 expected, Vector3 actual)
	{
		// Allows 0.05 units of error for spline sampling and rotation rounding.
		Assert.True(Vector3.Distance(expected, actual) < 0.05f, "expected " + expected + ", was " + actual);
	}

	static void Fresh()
	{
		UnityPlayer.Reset();
		// A fresh GUID gives each test its own data folder under the temp path.
		Environment.SetEnvironmentVariable("ALRATOR_DATA_PATH", Path.Combine(Path.GetTempPath(), "alrator-race-" + Guid.NewGuid().ToString("N")));
	}
}
