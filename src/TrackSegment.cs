using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One pooled road piece. Its lofts are splines in the segment's local space (loft 0 the road, loft 1
/// the second branch of a Split segment); alpha is the fraction of a loft's length, so equal alpha
/// steps are equal distances. The end connector is where TrackCreator places the next segment.
/// </summary>
public class TrackSegment : OptimizedGameObject
{
	// Spline parameter samples per spline span for the arc length tables.
	private const int SAMPLES_PER_SPAN = 32;
	private const int LANE_COUNT = 3;

	public ETrackSegmentType type;
	public ERoadType roadType;
	public bool nonStraight;
	public bool enableSpawn = true;
	/// <summary>Alpha at which a Split segment lets the car swap to loft 1.</summary>
	public float splitPoint;

	public List<SplinePath> lofts = new List<SplinePath>();

	/// <summary>End connector in the segment's local space: the end point of loft 0 and its heading
	/// change as Euler angles. A Split segment's loft 1 ends at the mirror (-x, and negated angles).</summary>
	public Vector3 connectionPosition;
	public Vector3 connectionRotation;

	public PolarVector3 cameraStartPosition;
	public bool randomizeAngleAxis;
	public float cameraDodge;
	public List<CameraPlacementData> cameraPlacements = new List<CameraPlacementData>();

	[NonSerialized] public TrackSegment nextTrackSegment;
	[NonSerialized] public float trackStartDistance;
	/// <summary>Per lane, index lane + 1; filled at run time by spawned objects (SpawnData).</summary>
	[NonSerialized] public List<LaneHeightSegment>[] laneHeightSegments = CreateLaneHeightLists();
	[NonSerialized] public List<PoolManaged> spawnedObjectsList = new List<PoolManaged>();
	[NonSerialized] public List<Transform> spawnObjectsStuntTransforms = new List<Transform>();

	[NonSerialized] private float[][] arcLengthTables;
	[NonSerialized] private Renderer[] segmentRenderers;

	static List<LaneHeightSegment>[] CreateLaneHeightLists()
	{
		List<LaneHeightSegment>[] lists = new List<LaneHeightSegment>[LANE_COUNT];
		for (int i = 0; i < LANE_COUNT; i++)
		{
			lists[i] = new List<LaneHeightSegment>();
		}
		return lists;
	}

	void Awake()
	{
		// Only the segment's own renderers: objects spawned on it later are parented here too.
		segmentRenderers = GetComponentsInChildren<Renderer>(true);
		if (cachedPoolManaged != null)
		{
			cachedPoolManaged.spawnDelegate += SegmentSpawned;
			cachedPoolManaged.despawnDelegate += SegmentDespawned;
		}
	}

	void SegmentSpawned()
	{
		for (int i = 0; i < cameraPlacements.Count; i++)
		{
			cameraPlacements[i].consumed = false;
			cameraPlacements[i].released = false;
		}
		// A segment's own fixed content (the rivals of the bonus stretches) is spawned with it; its lanes start
		// after a wait, by which time TrackCreator has placed the segment.
		FixedTrackSegmentSpawner fixedSpawner = GetComponent<FixedTrackSegmentSpawner>();
		if (fixedSpawner != null)
		{
			fixedSpawner.SpawnOnTrackSegment(this);
		}
	}

	/// <summary>
	/// What was spawned on this segment goes back to its pools with it, so a re-used segment starts
	/// empty.
	/// </summary>
	void SegmentDespawned()
	{
		PoolManager.DespawnList(spawnedObjectsList);
		spawnObjectsStuntTransforms.Clear();
		for (int i = 0; i < laneHeightSegments.Length; i++)
		{
			laneHeightSegments[i].Clear();
		}
		nextTrackSegment = null;
	}

	#region Lofts
	public float GetLength(int loftIndex)
	{
		float[] table = GetArcLengthTable(loftIndex);
		return table[table.Length - 1];
	}

	public void GetPositionAndRotation(int loftIndex, float alpha, out Vector3 position, out Quaternion rotation)
	{
		SplinePath loft = lofts[loftIndex];
		float t = GetSplineParameter(loftIndex, alpha);
		Vector3 localPoint = loft.EvaluatePoint(t);

		// The heading is the spline's direction at t, a central difference kept inside the loft.
		const float step = 0.005f;
		Vector3 localTangent = loft.EvaluatePoint(Mathf.Min(t + step, loft.SegmentCount)) - loft.EvaluatePoint(Mathf.Max(t - step, 0f));
		Quaternion localRotation = localTangent.magnitude > 0 ? Quaternion.LookRotation(localTangent) : Quaternion.identity;

		position = cachedTransform.TransformPoint(localPoint);
		rotation = cachedTransform.rotation * localRotation;
	}

	/// <summary>
	/// As above, then moved laneOffset units along the road's right at that point.
	/// </summary>
	public void GetPositionAndRotation(int loftIndex, float alpha, float laneOffset, out Vector3 position, out Quaternion rotation)
	{
		GetPositionAndRotation(loftIndex, alpha, out position, out rotation);
		position = Matrix4x4.TRS(position, rotation, Vector3.one).MultiplyPoint3x4(new Vector3(laneOffset, 0, 0));
	}

	/// <summary>
	/// Cumulative length at every sample of the loft, built on first use (lofts are fixed data).
	/// </summary>
	float[] GetArcLengthTable(int loftIndex)
	{
		if (arcLengthTables == null || arcLengthTables.Length != lofts.Count)
		{
			arcLengthTables = new float[lofts.Count][];
		}
		if (arcLengthTables[loftIndex] == null)
		{
			SplinePath loft = lofts[loftIndex];
			float[] table = new float[loft.SegmentCount * SAMPLES_PER_SPAN + 1];
			Vector3 previous = loft.EvaluatePoint(0f);
			for (int i = 1; i < table.Length; i++)
			{
				Vector3 point = loft.EvaluatePoint(i / (float)SAMPLES_PER_SPAN);
				table[i] = table[i - 1] + Vector3.Distance(previous, point);
				previous = point;
			}
			arcLengthTables[loftIndex] = table;
		}
		return arcLengthTables[loftIndex];
	}

	/// <summary>
	/// Maps alpha (clamped to 0..1) to the spline parameter at that fraction of the loft's length.
	/// </summary>
	float GetSplineParameter(int loftIndex, float alpha)
	{
		float[] table = GetArcLengthTable(loftIndex);
		float length = Mathf.Clamp01(alpha) * table[table.Length - 1];

		int low = 0;
		int high = table.Length - 1;
		while (high - low > 1)
		{
			int middle = (low + high) / 2;
			if (table[middle] <= length) low = middle;
			else high = middle;
		}
		float span = table[high] - table[low];
		float fraction = span > 0 ? (length - table[low]) / span : 0;
		return (low + fraction) / SAMPLES_PER_SPAN;
	}
	#endregion

	#region Connection
	public Vector3 connectionWorldPosition
	{
		get
		{
			return cachedTransform.TransformPoint(connectionPosition);
		}
	}

	/// <summary>
	/// The heading change across the segment. TrackCreator multiplies it onto the segment's own
	/// rotation, which gives the connector's world rotation.
	/// </summary>
	public Quaternion connectionWorldRotation
	{
		get
		{
			return Quaternion.Euler(connectionRotation);
		}
	}
	#endregion

	#region Lane heights
	/// <summary>
	/// Height of lane index laneIndex (callers pass lane + 1) at alpha: the highest span covering
	/// alpha (from startAlpha to startAlpha + length), or 0 when none does.
	/// </summary>
	public float GetLaneHeight(int laneIndex, float alpha)
	{
		List<LaneHeightSegment> segments = laneHeightSegments[laneIndex];
		bool covered = false;
		float height = 0;
		for (int i = 0; i < segments.Count; i++)
		{
			LaneHeightSegment segment = segments[i];
			if (alpha >= segment.startAlpha && alpha <= segment.startAlpha + segment.length && (!covered || segment.height > height))
			{
				height = segment.height;
				covered = true;
			}
		}
		return height;
	}

	public void GetLaneHeight(int laneIndex, float alpha, out float height)
	{
		height = GetLaneHeight(laneIndex, alpha);
	}
	#endregion

	#region Cameras
	/// <summary>
	/// Each placement takes the game camera once alpha reaches triggerAlpha and lets it go after
	/// triggerLength; a negative length holds it until 0.95, where the car starts moving the camera
	/// to the next segment's framing.
	/// </summary>
	public void UpdateCameras(float alpha)
	{
		for (int i = 0; i < cameraPlacements.Count; i++)
		{
			CameraPlacementData placement = cameraPlacements[i];
			if (!placement.consumed && alpha >= placement.triggerAlpha)
			{
				placement.consumed = true;
				GameManager.gameCamera.SetFixed(placement);
			}
			float releaseAlpha = placement.triggerLength < 0 ? 0.95f : placement.triggerAlpha + placement.triggerLength;
			if (placement.consumed && !placement.released && alpha >= releaseAlpha)
			{
				placement.released = true;
				GameManager.gameCamera.ReleaseFixed();
			}
		}
	}
	#endregion

	#region Shaders
	public void SetDefaultShaders()
	{
		SetShader(MonoSingleton<GameManager>.Instance.opaqueShader);
	}

	public void SetDistanceFadeShaders()
	{
		SetShader(MonoSingleton<GameManager>.Instance.distanceAlphaShader);
	}

	void SetShader(Shader shader)
	{
		for (int i = 0; i < segmentRenderers.Length; i++)
		{
			segmentRenderers[i].material.shader = shader;
		}
	}
	#endregion
}
