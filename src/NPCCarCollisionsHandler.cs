/*
 * Handles the collisions of an NPC car. Ramps make it jump, physics groups are knocked away once,
 * and barrels and trucks explode and crash it. Hits with other NPC cars have no effect.
 */
using UnityEngine;

public class NPCCarCollisionsHandler : CarCollisionsHandlerBase 
{
	NPCCar _cachedCar;
	/// <summary>
	/// Looked up lazily on first use and then cached.
	/// </summary>
	public NPCCar cachedCar
	{
		get
		{
			if(_cachedCar == null)
			{
				_cachedCar = GetComponent<NPCCar>();
			}
			return _cachedCar;
		}
	}
	protected override void HitRamp(Collision collision)
	{
		cachedCar.Jump(collision.collider.gameObject.GetComponent<Ramp>().height);
	}

	void HitRigidBodies(System.Collections.Generic.List<Rigidbody> rigidBodies, Vector3 hitVector, float force)
	{
		for(int i = 0; i < rigidBodies.Count; ++i)
		{
			// VelocityChange ignores mass, so every body gets the same velocity kick, and the same
			// vector also serves as torque.
			rigidBodies[i].AddForce(hitVector * force, ForceMode.VelocityChange);
			rigidBodies[i].AddTorque(hitVector * force, ForceMode.VelocityChange);
		}
	}
	
	protected override void HitPhysicsGroup(Collision collision)
	{
		PhysicsGroup physicsGroup = collision.collider.GetComponent<PhysicsGroup>();
		CreateHitParticles(collision.contacts[0].point);
		// Disabling the group's collider keeps a later contact from hitting it again.
		physicsGroup.GetComponent<Collider>().enabled = false;
		// Local forward, tilted slightly upward, times 40 gives a kick of about 41.2 units.
		HitRigidBodies(physicsGroup.childRigidBodies, cachedTransform.TransformDirection(new Vector3(0, 0.25f, 1)), 40);
	}

	protected override void HitBarrel(Collision collision)
	{
		CreateExplosionParticles(collision.contacts[0].point + new Vector3(0, 0.25f, 0), false);
		// The barrel goes back to its pool, and the car switches to Burned.
		collision.collider.GetComponent<PoolManaged>().Despawn();
		cachedCar.Crash();
	}

	protected override void HitNPCCar(Collision collision)
	{
	}

	protected override void HitTruck(Collision collision)
	{
		CreateExplosionParticles(collision.contacts[0].point + new Vector3(0, 0.25f, 0), false);
		cachedCar.Crash();
	}
	
}
