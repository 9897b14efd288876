/*
 * Builds an endless track by spawning pooled segment prefabs end to end, placing each one at the
 * pose where the previous segment connects and linking it from that segment. A swappable delegate
 * picks what comes next: regular assembly mixes straights, curves and splits by difficulty and
 * counters. The tunnel and speed-strip minigames first snapshot and deactivate the live track,
 * then build their own segments starting at the car's segment. RestorePreviousTrack reverses that
 * snapshot, and Update ends the speed-strip mode after its configured duration. InitializeTrack
 * must run before StartTrackAssembly, which must run before BuildNextTrackSegment so that a
 * delegate exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//handles track segment pooling and assembly
public class TrackCreator : OptimizedGameObject
{
	public TrackSegment testSegment;
	/// <summary>
	/// Indexed by environment number; each name selects the Resources path Tracks/&lt;name&gt; and
	/// is passed to the spawner, and the array length sets where nextEnvironment wraps.
	/// </summary>
	public string[] environments;
	[SerializeField] private Skybox skyboxReference;
	/// <summary>
	/// Indexed by the same environment number as environments, so it needs at least as many
	/// entries.
	/// </summary>
	[SerializeField] private Material[] skyboxMats;

	protected Track track;
	[NonSerialized] public int currentEnvironment = 0;
	private int trackSwitchCount = 0;
	/// <summary>
	/// Live segments in build order, oldest first; BuildTrackSegment despawns index 0 once
	/// currentSegmentIndex is positive.
	/// </summary>
	public List<TrackSegment> trackSegments = new List<TrackSegment>();
	/// <summary>
	/// Spawned from the shared pool, where InitializeTrack preallocates one instance of each.
	/// </summary>
	public List<GameObject> tunnelSegments;
	public TrackSegmentSpawner segmentSpawner;
	/// <summary>
	/// Last built segment, whose nextTrackSegment is pointed at the next segment built.
	/// </summary>
	[NonSerialized] private TrackSegment previousTrackSegment;
	/// <summary>
	/// Pose at which the next built segment is placed; every build advances it to that segment's
	/// connection.
	/// </summary>
	private Vector3 currentEndPos = Vector3.zero;
	private Quaternion currentEndRot = Quaternion.identity;
	/// <summary>
	/// Running sum of built segment lengths, used as the next segment's trackStartDistance.
	/// </summary>
	private float totalTrackLength = 0;

	/// <summary>
	/// While this is 0 the live list only grows; once it is positive every build despawns the
	/// oldest segment, so the count stays constant.
	/// </summary>
	[NonSerialized] public int currentSegmentIndex = 0;

	/// <summary>
	/// Snapshot taken by SaveCurrentTrack and put back by RestorePreviousTrack, together with the
	/// car fields below.
	/// </summary>
	private Vector3 prevEndPos;
	private Quaternion prevEndRot;
	private float prevTotalTrackLength;
	private int prevTrackSegmentIndex;

	private List<TrackSegment> savedTrackSegments = new List<TrackSegment>();
	/// <summary>
	/// Current assembly mode, replaced by the Set...AssemblyMode methods and by Update; null until
	/// one of them runs.
	/// </summary>
	private SimpleDelegate trackAssemblyDelegate;

	/// <summary>
	/// Random value from 0 to 2, chosen in InitializeTrack to differ from the value stored last
	/// time.
	/// </summary>
	private int REVBatleIndex;

	private const int MAX_ENVIRONMENT_SWITCH_COUNT = 3;

	private int regularTrackSegmentCount;
	private int regularAssemblyModeTimesEntered;
	private int eventCount;

	private bool loadingTrack;

	private bool revBattleIndexAvailable;

	private float carDistance;
	private float carTotalDistance;
	private TrackSegment prevCarTrackSegment;

    /// <summary>
    /// Countdown of builds until BuildTrackSegment sets the static item-spawn flag again.
    /// </summary>
    private int itemSpawnCount;

    /// <summary>
    /// Zeroes the assembly counters; regularTrackSegmentCount is set to 3 here, but
    /// SetRegularlAssemblyMode sets it to 0 before regular building starts.
    /// </summary>
    public void Reset()
	{
		this.regularTrackSegmentCount = 3;
		this.eventCount = 0;
		this.revBattleTrackSegmentCount = 0;
		this.revTunnelTrackSegmentCount = 0;
		this.regularAssemblyModeTimesEntered = 0;
		trackSwitchCount = 0;
        // Integer Random.Range excludes its upper bound, so this is always 1.
        itemSpawnCount = UnityEngine.Random.Range(1,2);
    }

    /// <summary>
    /// Sets up both pools, loads the level's environment track, spawner and skybox, preallocates
    /// tunnel instances, resets counters and picks a new REVBatleIndex; StartTrackAssembly depends
    /// on the track and pools prepared here.
    /// </summary>
    public void InitializeTrack()
	{
		//pool track segment prefabs
		PoolManager.CreatePool("TrackSegments");
		// Kept in a local so the tunnel prefabs can be preallocated below; LoadTrack clears only
		// the TrackSegments pool, so this one survives environment loads.
		SpawnPool sharedSegmentPool = PoolManager.CreatePool("SharedTrackSegments");

		// The environment enum, cast to int, indexes environments, skyboxMats and the
		// EnvironmentManager list alike.
		currentEnvironment = (int)MonoSingleton<UserDataManager>.Instance.CurrentLevel.Environment;
		LoadTrack(currentEnvironment);
		segmentSpawner.Init(environments[currentEnvironment]);
		skyboxReference.material = skyboxMats[currentEnvironment];

		foreach (GameObject segment in tunnelSegments)
		{
			sharedSegmentPool.AllocateInstancesForPrefab(segment, 1);
		}

		Reset();

		// Re-rolls until the value differs from the stored one; a stored 0, which is also the
		// default when nothing is stored, leaves 1 or 2.
		REVBatleIndex = UnityEngine.Random.Range(0, 3);
		while (REVBatleIndex == PlayerPrefs.GetInt("REVBatleIndex", 0))
		{
			REVBatleIndex = UnityEngine.Random.Range(0, 3);
		}

		// Persisted so that the next initialization avoids this value.
		PlayerPrefs.SetInt("REVBatleIndex", REVBatleIndex);
	}

	/// <summary>
	/// Switches the active Track asset to the given environment: applies the matching
	/// EnvironmentManager environment when any are configured, empties the per-track segment pool,
	/// then loads and initializes the Track from Resources.
	/// </summary>
	public void LoadTrack(int index)
	{
        if (MonoSingleton<EnvironmentManager>.Instance.environments.Length > 0)
		    MonoSingleton<EnvironmentManager>.Instance.SetEnvironment(MonoSingleton<EnvironmentManager>.Instance.environments[index], 1f);

		// Drops pooled instances of the old track's prefabs; the shared tunnel pool is left
		// untouched.
		PoolManager.Pools["TrackSegments"].Clear();
		// Resources.Load returns null when no asset exists at the path, in which case the Init
		// call fails.
		track = Resources.Load<Track> ("Tracks/" + environments [index]);
		track.Init ();
		// Runs after the track reference has been replaced, so old assets that nothing else
		// references can be freed.
		Resources.UnloadUnusedAssets();
    }

	/// <summary>
	/// Resets the spawner and builds three opening segments, then enters regular mode, which zeroes
	/// its counters so the first BuildNextTrackSegment is regular segment 0.
	/// </summary>
	public void StartTrackAssembly()
	{
		segmentSpawner.Reset ();

		// Level 1 before the tutorial is done opens with three random straights; otherwise a fixed
		// start segment, the last curve prefab and the first straight prefab.
		if (MonoSingleton<UserDataManager>.Instance.CurrentLevel.Level == 1 && !MonoSingleton<UserDataManager>.Instance.gameProgress.tutorialDone)
		{
			BuildTrackSegment(track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
			BuildTrackSegment(track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
			BuildTrackSegment(track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
			SetRegularlAssemblyMode ();
		}
		else
		{
			BuildTrackSegment(track.startTrackSegmentPrefabs, 0);
            BuildTrackSegment(track.regularCurveTrackSegmentPrefabs, track.regularCurveTrackSegmentPrefabs.Count - 1);
			BuildTrackSegment(track.regularStraightTrackSegmentPrefabs, 0);
			SetRegularlAssemblyMode ();
		}
		
		// Each build applies distance-fade shaders; the two nearest segments are switched to
		// default shaders.
		trackSegments[0].SetDefaultShaders();
		trackSegments[1].SetDefaultShaders();
	}

	/// <summary>
	/// Throws if no assembly mode has been set yet, since the delegate is then null.
	/// </summary>
	public void BuildNextTrackSegment()
	{
		trackAssemblyDelegate();
	}

	/// <summary>
	/// Wraps to 0 after the last environment, e.g. with 3 environments, 2 gives 0.
	/// </summary>
	private int nextEnvironment
	{
		get
		{
			return (currentEnvironment + 1) % environments.Length;
		}
	}

	/// <summary>
	/// Parks the live track for a minigame: end pose, car segment and car distances go into the
	/// prev fields, and live segments are deactivated into savedTrackSegments. Length and index
	/// restart at 0. The new end pose becomes the car's current segment origin, so the minigame
	/// track is built in place from there.
	/// </summary>
	private void SaveCurrentTrack()
	{
		savedTrackSegments.Clear();

		prevEndPos = this.currentEndPos;
		prevEndRot = this.currentEndRot;
		// Read before the list is cleared; RestorePreviousTrack gives this segment back to the
		// car.
		prevCarTrackSegment = GameManager.car.currentTrackSegment;
		this.currentEndPos = prevCarTrackSegment.cachedTransform.position;
		this.currentEndRot = prevCarTrackSegment.cachedTransform.rotation;
		carDistance = GameManager.car.distance;
		carTotalDistance = GameManager.car.totalDistance;

		for (int i = 0; i < trackSegments.Count; i++)
		{
			savedTrackSegments.Add(trackSegments[i]);
			// Deactivated rather than despawned, so the same instances come back on restore.
			trackSegments[i].gameObject.SetActive(false);
		}

		prevTotalTrackLength = totalTrackLength;
		totalTrackLength = 0;

		prevTrackSegmentIndex = currentSegmentIndex;
		currentSegmentIndex = 0;

		trackSegments.Clear();
	}

	/// <summary>
	/// Undoes SaveCurrentTrack: despawns the minigame segments, reactivates the saved ones in their
	/// original order, and restores end pose, length, index and car state before repositioning the
	/// camera and blinking the car. Update calls it by name through Invoke, so renaming it breaks
	/// the speed-strip exit.
	/// </summary>
	public void RestorePreviousTrack()
	{
		// Also zeroes the regular counters, so regular assembly restarts its pattern after the
		// restore.
		SetRegularlAssemblyMode();

		for (int i = 0; i < trackSegments.Count; i++)
		{
			trackSegments[i].cachedPoolManaged.Despawn();
		}

		trackSegments.Clear();

		for (int i = 0; i < savedTrackSegments.Count; i++)
		{
			savedTrackSegments[i].gameObject.SetActive(true);
			trackSegments.Add(savedTrackSegments[i]);
		}
		// Further builds link from the last saved segment; this needs at least one saved segment.
		previousTrackSegment = trackSegments[trackSegments.Count - 1];

		this.currentEndPos = prevEndPos;
		this.currentEndRot = prevEndRot;

		totalTrackLength = prevTotalTrackLength;
		currentSegmentIndex = prevTrackSegmentIndex;

		GameManager.car.currentTrackSegment = prevCarTrackSegment;
		GameManager.car.distance = carDistance;
		GameManager.car.totalDistance = carTotalDistance;
		// Runs after the car's segment and distances are restored, so the car is positioned
		// against the old track.
		GameManager.car.TrackPositionUpdate();
		GameManager.gameCamera.SetPolarPosition(GameManager.car.currentTrackSegment.cameraStartPosition, GameManager.car.currentTrackSegment.randomizeAngleAxis, GameManager.car.currentTrackSegment.cameraDodge, 0.1f);
		GameManager.car.Blink(5.0f);

		CarStatus.currentTaskGameType = ETaskGameType.Default;
	}

	/// <summary>
	/// Builds a tunnel entrance from the track's prefabs, then two shared tunnel segments (index 0,
	/// then a random one), and hands further building to REVTunnelAssembly. The car moves to the
	/// start of the first new segment, which SaveCurrentTrack placed at the car's previous segment.
	/// </summary>
	public void StartTunnelMinigameAssembly()
	{
		SaveCurrentTrack();

		BuildTrackSegment(track.tunnelSegmentPrefabs, 0);
		BuildTrackSegment(tunnelSegments, 0, true);
		BuildTrackSegment(tunnelSegments, track.tunnelAssemblyRandomSequence.GetNext(), true);
		SetREVTunnelAssemblyMode();

		GameManager.car.currentTrackSegment = trackSegments[0];
		GameManager.car.totalDistance = trackSegments[0].trackStartDistance;
		GameManager.car.distance = 0.0f;
		GameManager.car.TrackPositionUpdate();

		GameManager.gameCamera.SetPolarPosition(trackSegments[0].cameraStartPosition, trackSegments[0].randomizeAngleAxis, 0f, 0f);
        GameManager.gameCamera.ResetInterpolation();
	}

    /// <summary>
    /// Time.time when the speed-strip minigame starts; Update measures the minigame duration from
    /// it.
    /// </summary>
    private float speedStripsStartTime;
    /// <summary>
    /// Follows the same flow as the tunnel start, but builds speed-strip prefabs 0, 1 and 2 and
    /// records the start time; it needs at least three speed-strip prefabs.
    /// </summary>
    public void StartSpeedStripsMinigameAssembly()
    {
        SaveCurrentTrack();

        speedStripsStartTime = Time.time;

        BuildTrackSegment(track.speedStripsSegmentPrefabs, 0);
        BuildTrackSegment(track.speedStripsSegmentPrefabs, 1);
        BuildTrackSegment(track.speedStripsSegmentPrefabs, 2);
        SetSpeedStripsAssemblyMode();

        GameManager.car.currentTrackSegment = trackSegments[0];
        GameManager.car.totalDistance = trackSegments[0].trackStartDistance;
        GameManager.car.distance = 0.0f;
        GameManager.car.TrackPositionUpdate();

        GameManager.gameCamera.SetPolarPosition(trackSegments[0].cameraStartPosition, trackSegments[0].randomizeAngleAxis, 0f, 0f);
        GameManager.gameCamera.ResetInterpolation();
    }

    public Track GetCurrentEnvironment()
	{
		return track;
	}

	/// <summary>
	/// Spawns trackSegmentArray[trackSegmentIndex] from the shared or per-track pool and appends it
	/// to the live list. It links the segment from the previous one, places it at the current end
	/// pose and advances that pose, spawns its contents, and adds its length to the running total.
	/// Every assembly path goes through here.
	/// </summary>
	private void BuildTrackSegment(List<GameObject> trackSegmentArray, int trackSegmentIndex, bool sharedPool = false)
	{
        // itemSpawnCount is 1 after Reset, so the first build only counts down to 0; every later
        // build re-enables item spawning and counts down again.
        if (itemSpawnCount <= 0)
        {
            TrackSegmentSpanwerBase.enableItemSpawn = true;
            itemSpawnCount = UnityEngine.Random.Range(1, 2);
        }

        // Keeps a sliding window once currentSegmentIndex is positive; RemoveAt runs even when the
        // slot held null.
        if (currentSegmentIndex > 0)
		{
			if (trackSegments[0] != null)
			{
				trackSegments[0].cachedPoolManaged.Despawn();
			}
			trackSegments.RemoveAt(0);
		}

		// The prefab index must lie within the list, or the indexer throws.
		Transform segment = PoolManager.Pools[sharedPool ? "SharedTrackSegments" : "TrackSegments"].Spawn(trackSegmentArray[trackSegmentIndex]).cachedTransform;

		TrackSegment trackSegment = segment.GetComponent<TrackSegment>();

		trackSegments.Add(trackSegment);

		// The start distance is the total before this segment, e.g. lengths 50 then 40 give starts
		// 0 and 50 and a total of 90.
		trackSegment.trackStartDistance = totalTrackLength;
		trackSegment.SetDistanceFadeShaders();

		//sets linked list to new segment
		if (previousTrackSegment != null)
		{
			previousTrackSegment.nextTrackSegment = trackSegment;
		}
		previousTrackSegment = trackSegment;

		//positions the track segment
		segment.parent = cachedTransform;
		trackSegment.cachedTransform.position = currentEndPos;
		trackSegment.cachedTransform.rotation = currentEndRot;
		// Read after the segment is placed, so the next segment attaches at this one's connection
		// point.
		currentEndPos = trackSegment.connectionWorldPosition;
		currentEndRot *= trackSegment.connectionWorldRotation;

		segmentSpawner.SpawnOnTrackSegment (trackSegment);

		track.assembledSegmentsCount++;

		totalTrackLength += trackSegment.GetLength(0);

        itemSpawnCount--;
	}

	public Track currentTrack
	{
		get
		{
			return track;
		}
	}
	
	/// <summary>
	/// Returns the neighbour in the live list, or null for the last segment; a segment not in the
	/// list gives IndexOf -1, so with a non-empty list the first segment is returned.
	/// </summary>
	public TrackSegment GetNextTrackSegment(TrackSegment trackSegment)
	{
		int index = trackSegments.IndexOf(trackSegment);
		if (index == trackSegments.Count - 1)
		{
			return null;
		}
		else
		{
			return trackSegments [index + 1];
		}
	}
	
	/// <summary>
	/// Null for the first segment or for one not in the list.
	/// </summary>
	public TrackSegment GetPreviousTrackSegment(TrackSegment trackSegment)
	{
		int index = trackSegments.IndexOf(trackSegment);
		if (index > 0)
		{
			return trackSegments [index - 1];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Re-seats every live segment after splitTrackSegment onto its other branch. The exit is the
	/// connection mirrored in X with the Euler connection rotation negated, e.g. a connection at
	/// (3, 0, 20) turned (0, 30, 0) becomes (-3, 0, 20) turned (0, -30, 0). Each later segment is
	/// placed at the running pose, which then advances by that segment's local connection. The end
	/// pose is left after the last segment, so later builds continue along the new branch.
	/// </summary>
	public void ReconnectTrackSegmentsAheadOf(TrackSegment splitTrackSegment, bool flip, Vector3 offset)
	{
		// A split segment not in the list gives 0 here, so every segment is moved.
		int index = trackSegments.IndexOf(splitTrackSegment) + 1;

		currentEndPos = splitTrackSegment.cachedTransform.TransformPoint (new Vector3(-splitTrackSegment.connectionPosition.x, splitTrackSegment.connectionPosition.y, splitTrackSegment.connectionPosition.z));
		currentEndRot = splitTrackSegment.cachedTransform.rotation * Quaternion.Euler(-splitTrackSegment.connectionRotation);

		for (int i = index; i < trackSegments.Count; i++)
		{
			TrackSegment trackSegment = trackSegments[i];
			trackSegment.cachedTransform.position = currentEndPos;
			trackSegment.cachedTransform.rotation = currentEndRot;
			PhysicsGroup[] physicsGroups = trackSegment.GetComponentsInChildren<PhysicsGroup>();
			foreach (PhysicsGroup physicsGroup in physicsGroups)
			{
				// Calls any SpawnDelegate method on the group's GameObject, by name, after the
				// segment has moved.
				physicsGroup.SendMessage("SpawnDelegate");
			}
				
			// A unit-scale matrix from the new pose turns the local connection point into world
			// space.
			Matrix4x4 matrix = Matrix4x4.TRS(trackSegment.cachedTransform.position, trackSegment.cachedTransform.rotation, Vector3.one);
				
			currentEndPos = matrix.MultiplyPoint3x4(trackSegment.connectionPosition);
			currentEndRot *= Quaternion.Euler (trackSegment.connectionRotation);
		}
	}

	/// <summary>
	/// Zeroes the event and segment counters so the regular pattern starts over, and counts how
	/// often this mode is entered.
	/// </summary>
	public void SetRegularlAssemblyMode()
	{
        regularAssemblyModeTimesEntered++;
        eventCount = 0;
		trackAssemblyDelegate = new SimpleDelegate(RegularAssembly);
		regularTrackSegmentCount = 0;
	}

	/// <summary>
	/// Picks the next regular segment from regularTrackSegmentCount and difficulty. Counts 1, 4, 7
	/// and so on are event slots that step through a per-difficulty cycle by eventCount, six steps
	/// for Tutorial and Easy and five otherwise; other counts alternate straight and curve. For
	/// example, Easy starting from 0 gives straight, event 0, straight, curve, event 1 (a curve),
	/// curve. A difficulty not matched below builds nothing, though the counters still advance.
	/// </summary>
	private void RegularAssembly()
	{
		MapDifficulty difficulty = MonoSingleton<UserDataManager>.Instance.CurrentLevel.TrackDifficulty;

		if (regularTrackSegmentCount % 3 == 1) 
		{
			if (difficulty == MapDifficulty.Tutorial || difficulty == MapDifficulty.Easy) 
			{
				switch (eventCount % 6)
				{
					case 0:
						
						// When the first mission is one of these four reach types, this slot
						// becomes a split instead of a straight; this needs at least one mission.
						if (MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.BellasArtesReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.AngelReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.NohochMulReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.ChichenItzaReached)
						{
							BuildTrackSegment (track.splitTrackSegmentPrefabs, track.splitAssemblyRandomSequence.GetNext());
						}
						else
						{
							BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
						}

						break;
					case 1:

						BuildTrackSegment (track.regularCurveTrackSegmentPrefabs, track.regularCurveAssemblyRandomSequence.GetNext());	
					
						break;
					case 2:

						if(MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.BellasArtesReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.AngelReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.NohochMulReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.ChichenItzaReached)
						{
							BuildTrackSegment (track.splitTrackSegmentPrefabs, track.splitAssemblyRandomSequence.GetNext());
						}
						else
						{
							BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
						}

						break;
					case 3:

						BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());

						break;
					case 4:
						
						BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
					
						break;
					case 5:
						
						BuildTrackSegment (track.splitTrackSegmentPrefabs, track.splitAssemblyRandomSequence.GetNext());
						
						break;
				}
			} 
			else if (difficulty == MapDifficulty.Medium) 
			{
				switch (eventCount % 5)
				{
					case 0:

						if(MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.BellasArtesReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.AngelReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.NohochMulReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.ChichenItzaReached)
						{
							BuildTrackSegment (track.splitTrackSegmentPrefabs, track.splitAssemblyRandomSequence.GetNext());
						}
						else
						{
							BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
						}

						break;
					case 1:

						BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());

						break;
					case 2:

						if(MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.BellasArtesReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.AngelReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.NohochMulReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.ChichenItzaReached)
						{
							BuildTrackSegment (track.splitTrackSegmentPrefabs, track.splitAssemblyRandomSequence.GetNext());
						}
						else
						{
							BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
						}

						break;
					case 3:

						BuildTrackSegment (track.regularCurveTrackSegmentPrefabs, track.regularCurveAssemblyRandomSequence.GetNext());

						break;
					case 4:

						BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());

						break;
				}
			} 
			else if (difficulty == MapDifficulty.Hard) 
			{
				switch (eventCount % 5)
				{
					case 0:

						if(MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.BellasArtesReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.AngelReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.NohochMulReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.ChichenItzaReached)
						{
							BuildTrackSegment (track.splitTrackSegmentPrefabs, track.splitAssemblyRandomSequence.GetNext());
						}
						else
						{
							BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
						}

						break;
					case 1:

						BuildTrackSegment (track.splitTrackSegmentPrefabs, track.splitAssemblyRandomSequence.GetNext());

						break;
					case 2:

						if(MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.BellasArtesReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.AngelReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.NohochMulReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.ChichenItzaReached)
						{
							BuildTrackSegment (track.splitTrackSegmentPrefabs, track.splitAssemblyRandomSequence.GetNext());
						}
						else
						{
							BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
						}

						break;
					case 3:

						BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());

						break;
					case 4:

						BuildTrackSegment (track.regularCurveTrackSegmentPrefabs, track.regularCurveAssemblyRandomSequence.GetNext());

						break;
				}
			} 
			else if (difficulty == MapDifficulty.Nightmare) 
			{
				switch (eventCount % 5)
				{
					case 0:

						if(MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.BellasArtesReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.AngelReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.NohochMulReached ||
							MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions[0].Type == TaskType.ChichenItzaReached)
						{
							BuildTrackSegment (track.splitTrackSegmentPrefabs, track.splitAssemblyRandomSequence.GetNext());
						}
						else
						{
							BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
						}
						
						break;
					case 1:

						BuildTrackSegment (track.splitTrackSegmentPrefabs, track.splitAssemblyRandomSequence.GetNext());
					
						break;
					case 2:

						BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
					
						break;
					case 3:

						BuildTrackSegment (track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
						
						break;
					case 4:

						BuildTrackSegment (track.regularCurveTrackSegmentPrefabs, track.regularCurveAssemblyRandomSequence.GetNext());
					
						break;
				}
			}

            // Advances only on event slots.
            eventCount++;
		}
		else
		{
			// Even counts give a straight and odd counts a curve.
			if (difficulty == MapDifficulty.Tutorial || difficulty == MapDifficulty.Easy || difficulty == MapDifficulty.Medium) 
			{
				if (regularTrackSegmentCount % 2 == 0) 
				{
					BuildTrackSegment(track.regularStraightTrackSegmentPrefabs, track.regularStraightAssemblyRandomSequence.GetNext());
				} 
				else 
				{
					BuildTrackSegment(track.regularCurveTrackSegmentPrefabs, track.regularCurveAssemblyRandomSequence.GetNext());
				}
			} 
			else if (difficulty == MapDifficulty.Hard || difficulty == MapDifficulty.Nightmare) 
			{
				// Both branches build a curve, so on these difficulties every non-event segment is
				// a curve.
				if (regularTrackSegmentCount % 2 == 1) 
				{
					BuildTrackSegment(track.regularCurveTrackSegmentPrefabs, track.regularCurveAssemblyRandomSequence.GetNext());
				} 
				else 
				{
					BuildTrackSegment(track.regularCurveTrackSegmentPrefabs, track.regularCurveAssemblyRandomSequence.GetNext());
				}
			}
		}

        regularTrackSegmentCount++;
	}

	private void SetREVBattleAssemblyMode()
	{
        revBattleTrackSegmentCount = 0;
		trackAssemblyDelegate = new SimpleDelegate(REVBattleAssembly);
	}

	/// <summary>
	/// The first segment is REV prefab 0; later ones use the random sequence plus 1, so prefab 0 is
	/// not chosen again.
	/// </summary>
	private void REVBattleAssembly()
	{
		if (revBattleTrackSegmentCount == 0) 
		{
			BuildTrackSegment (track.REVSegmentPrefabs, 0);
		} 
		else 
		{
			BuildTrackSegment (track.REVSegmentPrefabs, track.revBatttleAssemblyRandomSequence.GetNext() + 1);
		}

        revBattleTrackSegmentCount++;
	}

    private int revBattleTrackSegmentCount;
    private int revTunnelTrackSegmentCount;

    public void SetREVTunnelAssemblyMode()
	{
        revTunnelTrackSegmentCount = 0;
		trackAssemblyDelegate = new SimpleDelegate(REVTunnelAssembly);
	}

	/// <summary>
	/// The first call adds one random tunnel prefab; every later call adds tunnel prefab 0.
	/// </summary>
	private void REVTunnelAssembly()
	{
        if (revTunnelTrackSegmentCount < 1)
        {
            BuildTrackSegment(tunnelSegments, track.tunnelAssemblyRandomSequence.GetNext(), true);
        }
        else
        {
            BuildTrackSegment(tunnelSegments, 0, true);
        }

        revTunnelTrackSegmentCount++;
    }

    private int speedStripsSegmentCount;
    private void SetSpeedStripsAssemblyMode()
    {
        speedStripsSegmentCount = 0;
        trackAssemblyDelegate = new SimpleDelegate(SpeedStripsAssembly);
    }

    private void SpeedStripsAssembly()
    {
        BuildTrackSegment(track.speedStripsSegmentPrefabs, track.speedStripsAssemblyRandomSequence.GetNext());
        speedStripsSegmentCount++;
    }

    /// <summary>
    /// Delegates compare equal when method and target match, so this is true only while the
    /// speed-strip mode is active.
    /// </summary>
    void Update()
    {
        if (trackAssemblyDelegate == new SimpleDelegate(SpeedStripsAssembly))
        {
            // Once the duration passes, replacing the delegate stops this check on later frames;
            // the restore is delayed 0.25 s so it happens during the 0.5 s white flash.
            if (Time.time - speedStripsStartTime > MonoSingleton<CarStatus>.Instance.speedStripsMinigameDuration)
            {
                trackAssemblyDelegate = new SimpleDelegate(RegularAssembly);
                GameManager.gameCamera.FlashFade(0.5f, Color.white);
                Invoke("RestorePreviousTrack", 0.25f);
            } 
        }
    }
}
