/*
 * Pooled obstacle that carries its debris colours and a crashed flag, which is cleared on each
 * spawn.
 */
using UnityEngine;

public class CrashableObstacle : OptimizedGameObject {
    
    public Color debryColor;
    public Color[] debryVariationsColor;

    /// <summary>
    /// NonSerialized keeps it out of the inspector, and the spawn reset clears any earlier value.
    /// </summary>
    [System.NonSerialized]
    public bool crashed;

    void Awake()
    {
        cachedPoolManaged.spawnDelegate += SpawnDelegate;
    }

    void SpawnDelegate() {
        crashed = false;
    }
}
