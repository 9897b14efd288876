/*
 * Gives the car a single collision entry point. OnCollisionEnter checks the other collider's tag
 * in a fixed order and forwards the Collision to one virtual handler. The handlers are empty here,
 * so subclasses override the ones they need. The class also supplies particle spawners for
 * subclasses. Each spawner takes a prefab by name from PoolManager, places it and returns it.
 */
using UnityEngine;

public class CarCollisionsHandlerBase : OptimizedGameObject
{
	private void OnCollisionEnter(Collision collision)
	{
		// A collider carries one tag, so at most one handler runs per contact. Tags not listed
		// here are ignored.
		if (collision.collider.CompareTag("Collectible"))
		{
			HitCollectible(collision);
		}
		else if (collision.collider.CompareTag("Coin"))
		{
			HitCoin(collision);
		}
		else if (collision.collider.CompareTag("Booster"))
		{
			HitBooster(collision);
		}
		else if (collision.collider.CompareTag("Checkpoint"))
		{
			HitCheckpoint(collision);
		}
		else if (collision.collider.CompareTag("PhysicsGroup"))
		{
			HitPhysicsGroup(collision);
		}

		else if (collision.collider.CompareTag("Ramp"))
		{
			HitRamp(collision);
		}
		else if (collision.collider.CompareTag("Barrel"))
		{
			HitBarrel(collision);
		}
		else if (collision.collider.CompareTag("NPCCar"))
		{
			HitNPCCar(collision);
		}
		else if (collision.collider.CompareTag("REVCar"))
		{
			HitREVCar(collision);
		}
		else if (collision.collider.CompareTag("Truck"))
		{
			HitTruck(collision);
		}
		else if (collision.collider.CompareTag("Car"))
		{
			HitCar(collision);
		}
		else if (collision.collider.CompareTag("TutorialTrigger"))
		{
			Debug.Log("hit tutorial trigger");
			HitTutorialTrigger(collision);
		}
		else if (collision.collider.CompareTag("AccelerometerTrigger"))
		{
			HitAccelerometerTrigger(collision);
		}
		else if (collision.collider.CompareTag("CityCol"))
		{
			HitCityCol(collision);
		}
	}

	private void OnCollisionExit(Collision collision)
	{
		Debug.Log("Collision Exit");
	}

	protected virtual void HitCityCol(Collision collision)
	{

	}

	protected virtual void HitCollectible(Collision collision)
	{
	}

	protected virtual void HitCoin(Collision collision)
	{
	}

	protected virtual void HitBooster(Collision collision)
	{
	}

	protected virtual void HitCheckpoint(Collision collision)
	{
	}

	protected virtual void HitPhysicsGroup(Collision collision)
	{
	}

	protected virtual void HitRamp(Collision collision)
	{
	}

	protected virtual void HitBarrel(Collision collision)
	{
	}

	protected virtual void HitNPCCar(Collision collision)
	{
	}

	protected virtual void HitTruck(Collision collision)
	{
	}

	protected virtual void HitCar(Collision collision)
	{
	}

	protected virtual void HitREVCar(Collision collision)
	{
	}

	protected virtual void HitTutorialTrigger(Collision collision)
	{
	}

	protected virtual void HitAirBoost(Collision Collision)
	{
	}

	protected virtual void HitBarrels(Collision Collision)
	{
	}
	protected virtual void HitAccelerometerTrigger(Collision Collision)
	{
	}

	/// <summary>
	/// The pickup is parented to t before its position is set, so it ends up at exactly the given
	/// world position while following t.
	/// </summary>
	protected GameObject CreateCoinPickupParticles(Transform t, Vector3 position, Color color)
	{
		Component pickup = PoolManager.SpawnPrefabWithName("Pickup moneda");
		pickup.transform.parent = t;
		pickup.transform.position = position;
		return pickup.gameObject;
	}

	protected GameObject CreateHitParticles(Vector3 position)
	{
        GameObject hitParticles = PoolManager.SpawnPrefabWithName("chocar Dr").gameObject;
		hitParticles.transform.parent = cachedTransform;
		hitParticles.transform.position = position;
		return hitParticles;
	}

	/// <summary>
	/// parent chooses between following this car and staying fixed in world space.
	/// </summary>
	protected GameObject CreateExplosionParticles(Vector3 position, bool parent)
	{
		GameObject explosion = PoolManager.SpawnPrefabWithName("Destruccion Dr").gameObject;
		if (parent)
		{
			explosion.transform.parent = cachedTransform;;
		}
		else
		{
			explosion.transform.parent = null;
		}
		explosion.transform.position = position;

		return explosion;
	}

	/// <summary>
	/// Debris color comes from the obstacle. A non-empty variation list uses index 1, clamped to
	/// the last entry, so a single-entry list uses index 0. Otherwise debryColor is used. With no
	/// obstacle, the prefab's own color stays.
	/// </summary>
	protected GameObject CreateDebry(Vector3 position, CrashableObstacle crashableObstacle)
	{
		GameObject debry = PoolManager.SpawnPrefabWithName("Debry").gameObject;
		debry.transform.position = position;
		debry.transform.parent = cachedTransform;

		if (crashableObstacle != null)
		{
			if (crashableObstacle.debryVariationsColor != null && crashableObstacle.debryVariationsColor.Length > 0)
			{
                int variationIndex = 1;
                variationIndex = Mathf.Min(variationIndex, crashableObstacle.debryVariationsColor.Length - 1);

				debry.GetComponent<ParticleSystem>().startColor = crashableObstacle.debryVariationsColor[variationIndex];

			}
			else
			{
				debry.GetComponent<ParticleSystem>().startColor = crashableObstacle.debryColor;
			}
		}

		return debry;
	}

	/// <summary>
	/// Spawns the glass debris prefab at the given position and parents it to this car.
	/// </summary>
	protected GameObject CreateGlassDebry(Vector3 position)
	{
		GameObject debry = PoolManager.SpawnPrefabWithName("Glass Debry").gameObject;
		debry.transform.position = position;
		debry.transform.parent = cachedTransform;

		return debry;
	}
}
