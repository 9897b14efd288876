/*
 * Tracks the most recently spawned pooled Clock in the static current field.
 */
using UnityEngine;

public class Clock : OptimizedGameObject {

    public static Clock current;

    private void Awake()
    {
        cachedPoolManaged.spawnDelegate += SpawnDelegate;
        cachedPoolManaged.despawnDelegate += DespawnDelegate;
    }

    void SpawnDelegate() {
        current = this;
    }

    /// <summary>
    /// Clears current only if it still points here, so despawning an older clock does not clear a
    /// newer one.
    /// </summary>
    void DespawnDelegate()
    {
        if (current == this) current = null;
    }
}
