/*
 * Sits on the car's position each frame and turns collisions into explosions. OnCollisionEnter
 * builds a method name from the other collider's tag plus "Hit" and sends it to this object, so a
 * "Barrel" tag reaches BarrelHit. Each handler picks a point, then Explode spawns the "Destruccion
 * Dr" effect and returns the hit object to its pool.
 */
using UnityEngine;

public class CrashExplosion : OptimizedGameObject {

	void OnCollisionEnter(Collision collision) {
        // With DontRequireReceiver, a tag that has no matching method is ignored instead of
        // logging an error.
        SendMessage(collision.collider.tag + "Hit", collision, SendMessageOptions.DontRequireReceiver);
	}

    public void BarrelHit(Collision collision) {
        Vector3 point = collision.collider.transform.position + new Vector3(0, 0.5f, 0);
        Explode(collision.collider.gameObject, point);
    }

    public void RampHit(Collision collision) {

    }

    public void PhysicsGroupHit(Collision collision) {
        Vector3 point = collision.collider.transform.position + new Vector3(0, 0.5f, 0);
        Explode(collision.collider.gameObject, point);
    }

    public void NPCCarHit(Collision collision) {
        // The collider belongs to a child, so the pooled root is reached through ParentLink. For
        // an NPCCar the explosion sits 0.25 above its stunt transform, and for anything else it
        // uses the first contact point.
        GameObject root = collision.gameObject.GetComponent<ParentLink>().parent;
        Vector3 point;

        if (root.GetComponent<NPCCar>() != null) {
            point = root.GetComponent<NPCCar>().stuntTransform.position + new Vector3(0, 0.25f, 0);
        } else {
            point = collision.contacts[0].point;
        }

        Explode(root, point);
    }

    public void TruckHit(Collision collision) {
        Vector3 point;
        point = collision.collider.transform.position + new Vector3(0, 0.5f, 0);

        // The truck's lane height segment is removed from the track before the truck is despawned.
        collision.collider.GetComponent<SpawnData>().RemoveLaneHeighSegmentFromTrack();

        Explode(collision.collider.gameObject, point);
    }

    /// <summary>
    /// The hit object needs a PoolManaged component, because it is returned to its pool instead of
    /// being destroyed.
    /// </summary>
    public void Explode(GameObject hitObject, Vector3 position) {
        CreateExplosionParticles(position);

        hitObject.GetComponent<PoolManaged>().Despawn();
    }

    protected GameObject CreateExplosionParticles(Vector3 position) {
        GameObject explosion = PoolManager.SpawnPrefabWithName("Destruccion Dr").gameObject;
        explosion.transform.position = position;
        return explosion;
    }

    /// <summary>
    /// Debris is parented to this transform, so it follows the car. It takes the obstacle's debris
    /// colour when an obstacle is given.
    /// </summary>
    protected GameObject CreateDebry(Vector3 position, CrashableObstacle crashableObstacle) {
        GameObject debry = PoolManager.SpawnPrefabWithName("Debry").gameObject;
        debry.transform.position = position;
        debry.transform.parent = cachedTransform;
        if (crashableObstacle != null) {
            debry.GetComponent<ParticleSystem>().startColor = crashableObstacle.debryColor;
        }
        return debry;
    }

    protected GameObject CreateGlassDebry(Vector3 position) {
        GameObject debry = PoolManager.SpawnPrefabWithName("Glass Debry").gameObject;
        debry.transform.position = position;
        debry.transform.parent = cachedTransform;
        return debry;
    }

    /// <summary>
    /// Runs after the other updates, so the explosion collider lines up with the car's final
    /// position for the frame.
    /// </summary>
    private void LateUpdate() {
        cachedTransform.position = GameManager.car.stuntTransform.position;
    }
}
