using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Breakable obstacle (tag "PhysicsGroup"): a hit disables its collider and throws its child
/// rigidbodies. SpawnDelegate (on pool spawn, and sent by TrackCreator when a segment is moved)
/// puts the pieces back together.
/// </summary>
public class PhysicsGroup : MonoBehaviour
{
	/// <summary>Left empty, it is filled with the rigidbodies below this object.</summary>
	public List<Rigidbody> childRigidBodies = new List<Rigidbody>();

	Vector3[] startPositions;
	Quaternion[] startRotations;
	bool[] startCollidersEnabled;

	void Awake()
	{
		if (childRigidBodies.Count == 0)
		{
			foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>(true))
			{
				if (body.gameObject != gameObject)
				{
					childRigidBodies.Add(body);
				}
			}
		}

		startPositions = new Vector3[childRigidBodies.Count];
		startRotations = new Quaternion[childRigidBodies.Count];
		startCollidersEnabled = new bool[childRigidBodies.Count];
		for (int i = 0; i < childRigidBodies.Count; i++)
		{
			Transform piece = childRigidBodies[i].transform;
			startPositions[i] = piece.localPosition;
			startRotations[i] = piece.localRotation;
			Collider pieceCollider = childRigidBodies[i].GetComponent<Collider>();
			startCollidersEnabled[i] = pieceCollider != null && pieceCollider.enabled;
		}

		PoolManaged poolManaged = GetComponent<PoolManaged>();
		if (poolManaged != null)
		{
			poolManaged.spawnDelegate += SpawnDelegate;
		}
	}

	public void SpawnDelegate()
	{
		for (int i = 0; i < childRigidBodies.Count; i++)
		{
			Rigidbody body = childRigidBodies[i];
			body.isKinematic = true;
			body.transform.localPosition = startPositions[i];
			body.transform.localRotation = startRotations[i];
			Collider pieceCollider = body.GetComponent<Collider>();
			if (pieceCollider != null)
			{
				pieceCollider.enabled = startCollidersEnabled[i];
			}
		}

		Collider groupCollider = GetComponent<Collider>();
		if (groupCollider != null)
		{
			groupCollider.enabled = true;
		}
	}
}
