using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps a spawned prefab clear of what is already on the segment.
/// </summary>
public class TrackSpawnSpaceCheck : MonoBehaviour
{
	public float radius = 1f;

	/// <summary>
	/// False when an object spawned on the segment is within radius of position. Despawned
	/// (inactive) entries still in the list take no space.
	/// </summary>
	public bool CanSpawnAtPosition(Vector3 position, TrackSegment trackSegment)
	{
		List<PoolManaged> spawnedObjects = trackSegment.spawnedObjectsList;
		for (int i = 0; i < spawnedObjects.Count; i++)
		{
			PoolManaged spawnedObject = spawnedObjects[i];
			if (spawnedObject == null || spawnedObject.gameObject == gameObject || !spawnedObject.gameObject.activeSelf)
			{
				continue;
			}
			if (Vector3.Distance(spawnedObject.cachedTransform.position, position) <= radius)
			{
				return false;
			}
		}
		return true;
	}
}
