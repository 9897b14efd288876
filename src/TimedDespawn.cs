/*
 * When the pool spawns this object, it schedules the object's return to the pool after delay
 * seconds.
 */
using UnityEngine;

public class TimedDespawn : OptimizedGameObject
{
    public float delay = 1f;

    void Awake()
    {
        cachedPoolManaged.spawnDelegate = SpawnDelegate;
    }

    void SpawnDelegate()
    {
        Invoke("AutoDespawn", delay);
    }

    void AutoDespawn()
    {
        cachedPoolManaged.Despawn();
    }
}
