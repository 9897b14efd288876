/*
 * Pools prefab instances on three levels. PoolManager maps pool names to SpawnPools, each
 * SpawnPool holds one PrefabPool per prefab, and each PrefabPool moves PoolManaged instances
 * between a spawned list and a despawned list. Instances are created inactive under the
 * PoolManager, activated on spawn, and deactivated and reparented on despawn. Init allocates
 * instanceCount instances of each prefab loaded from Resources/Prefabs; Spawn adds one instance
 * when a pool runs dry.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManaged:OptimizedGameObject
{
	[System.NonSerialized]
	public bool spawned = false;
	
	public string poolName = "Default";
	
	[System.NonSerialized]
	public PrefabPool prefabPool;
	
	public int instanceCount=1;
	
	[System.NonSerialized]
	public GameObject spawner;
	
	/// <summary>
	/// Optional hooks: instantiateDelegate runs once after creation, and the other two run on every
	/// spawn and despawn.
	/// </summary>
	public SimpleDelegate instantiateDelegate;
	public SimpleDelegate spawnDelegate;
	public SimpleDelegate despawnDelegate;
	
	public void Despawn()
	{
		// A timed despawn still pending would otherwise take this instance back from its next spawn.
		CancelInvoke("Despawn");
		prefabPool.Despawn(this);
	}
	
	public void DespawnAfterSeconds(float seconds)
	{
		// Uses Invoke by name, so Despawn can cancel it if the instance returns early.
		Invoke("Despawn",seconds);
	}
}

public class PrefabPool
{
	GameObject prefab;
	
	List<PoolManaged> spawned = new List<PoolManaged>();
	List<PoolManaged> despawned = new List<PoolManaged>();
	
	public PrefabPool(GameObject prefab) { this.prefab = prefab; }
	
	public GameObject Prefab { get { return prefab; } }
	
	PoolManaged AllocateNewInstance()
	{
		// The prefab must carry a PoolManaged component. The instance takes the prefab's name and
		// records this pool as its owner.
		PoolManaged newInstance = MonoBehaviour.Instantiate(prefab).GetComponent<PoolManaged>();
		newInstance.name = prefab.name;
		
		newInstance.prefabPool = this;
		
		despawned.Add(newInstance);
		
		newInstance.cachedTransform.parent = MonoSingleton<PoolManager>.Instance.cachedTransform;
		
		// The hook runs while the instance is still active, before it is hidden.
		if (newInstance.instantiateDelegate != null) newInstance.instantiateDelegate();
		
		newInstance.gameObject.SetActive(false);

		return newInstance;
	}
	
	public void AllocateInstances(int count)
	{
		for (int i = 0; i < count; i++)
		{
			if(prefab == null)
			{
				Debug.Log("Prefab null");
			}
			PoolManaged newInstance = MonoBehaviour.Instantiate(prefab).GetComponent<PoolManaged>();
			newInstance.name = prefab.name;
			newInstance.prefabPool = this;
			
			despawned.Add(newInstance);
			
			newInstance.cachedTransform.parent = MonoSingleton<PoolManager>.Instance.cachedTransform;
			
			if (newInstance.instantiateDelegate != null) newInstance.instantiateDelegate();
			
			newInstance.gameObject.SetActive(false);
		}
	}
	
	public PoolManaged Spawn()
	{
		PoolManaged instance;
		
		// The instance that has waited longest is reused first. An empty list adds one new
		// instance and logs a warning.
		if (despawned.Count > 0)
			instance = despawned[0];
		else
		{
			Debug.LogWarning("No more instances available for: "+prefab.name+", will allocate a new one but better tweak the pool size.");
			instance = AllocateNewInstance();
		}
		
		// Activated before spawnDelegate runs, so hooks such as particle playback act on an active
		// object.
		instance.gameObject.SetActive(true);
		despawned.Remove(instance);
		spawned.Add(instance);
		
		if (instance.spawnDelegate != null) instance.spawnDelegate();
		
		return instance;
	}
	
	public void Despawn(PoolManaged instance)
	{
		// Already back in the pool: listing it twice would hand it to two spawns.
		if (!spawned.Contains(instance)) return;
		if (instance.despawnDelegate != null) instance.despawnDelegate();
		
		// Reparented so that an instance moved under another object while in use returns under the
		// PoolManager.
		instance.cachedTransform.parent = MonoSingleton<PoolManager>.Instance.cachedTransform;
		
		instance.gameObject.SetActive(false);
		
		despawned.Add(instance);
		spawned.Remove(instance);
	}
	
	public int AllocatedInstances { get { return spawned.Count+despawned.Count; } }
	
	public void Clear()
	{
		// Unity's null check skips instances already destroyed elsewhere, while both lists are
		// still emptied.
		while (spawned.Count > 0)
		{
			if (spawned[0] != null) GameObject.Destroy(spawned[0].gameObject);
			spawned.RemoveAt(0);
		}
		while (despawned.Count > 0)
		{
			if (despawned[0] != null) GameObject.Destroy(despawned[0].gameObject);
			despawned.RemoveAt(0);
		}
		spawned.Clear();
		despawned.Clear();
	}
}

public class SpawnPool
{
	List<PrefabPool> prefabPools = new List<PrefabPool>();
	
	/// <summary>
	/// Linear search by prefab reference; returns null when the prefab was never allocated.
	/// </summary>
	PrefabPool GetPrefabPoolForPrefab(GameObject prefab)
	{
		foreach (PrefabPool prefabPool in prefabPools)
		{
			if (prefabPool.Prefab == prefab) return prefabPool;
		}
		return null;
	}
	
	public void AllocateInstancesForPrefab(GameObject prefab, int count)
	{
		PrefabPool prefabPool = GetPrefabPoolForPrefab(prefab);
		if (prefabPool == null)
		{
			prefabPool = new PrefabPool(prefab);
			prefabPools.Add(prefabPool);
		}
		prefabPool.AllocateInstances(count);
	}
	
	public int InstancesForPrefab(GameObject prefab)
	{
		PrefabPool prefabPool = GetPrefabPoolForPrefab(prefab);
		if (prefabPool != null) return prefabPool.AllocatedInstances;
		return 0;
	}
	
	public PoolManaged Spawn(GameObject prefab)
	{
		// The prefab must have been allocated into this pool first, because the lookup returns
		// null otherwise.
		return GetPrefabPoolForPrefab(prefab).Spawn();
	}
	
	public void Clear()
	{
		foreach (PrefabPool prefabPool in prefabPools)
			prefabPool.Clear();
		
		prefabPools.Clear();
	}
}

public class PoolManager:MonoSingleton<PoolManager>
{
	public PoolManaged[] prefabs;
	
	/// <summary>
	/// Static, so the pools outlive the component. OnApplicationQuit and OnDestroy both empty it.
	/// </summary>
	static Dictionary<string, SpawnPool> poolsDictionary = new Dictionary<string, SpawnPool>();
	
	Transform _cachedTransform;
	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform==null) _cachedTransform = GetComponent<Transform>();
			return _cachedTransform;
		}
	}
	
	void OnApplicationQuit()
	{
		Clear();
	}
	
	public static Dictionary<string, SpawnPool> Pools { get { return poolsDictionary; } }

	public override void Init ()
	{
		prefabs = LoadPoolManagedPrefabs();

		foreach(PoolManaged p in prefabs)
		{
			// Prefabs with the same poolName share one SpawnPool, and each prefab gets its own
			// PrefabPool inside it.
			SpawnPool pool =CreatePool(p.poolName);
			pool.AllocateInstancesForPrefab(p.gameObject, p.instanceCount);
		}
	}
	
	#region LoadOnStart
	PoolManaged[] LoadPoolManagedPrefabs()
	{
		return Resources.LoadAll<PoolManaged>("Prefabs");
	}
	#endregion
	
	#region LoadOnDemand
	public static PoolManaged FindPrefabWithName(string name)
	{
		foreach(PoolManaged pm in MonoSingleton<PoolManager>.Instance.prefabs)
		{
			if(pm.name == name) 
				return pm;
		}
		return null;
	}
	#endregion
	
	#region public functions to be called by nonMonoBehaviour
	public static PoolManaged SpawnPrefabWithName(string name)
	{
		PoolManaged prefab = FindPrefabWithName(name);

		// The name must match a prefab loaded in Init, whose pool already holds instances of it.
		return Pools[prefab.poolName].Spawn(prefab.gameObject);
	}

	public static SpawnPool CreatePool(string poolName)
	{
		SpawnPool pool;
		if (poolsDictionary.ContainsKey(poolName))
		{
			pool = poolsDictionary[poolName];
		}
		else
		{
			pool = new SpawnPool();
			poolsDictionary.Add(poolName, pool);
		}
		return pool;
	}
	
	public static void DespawnList(List<PoolManaged> despawnList)
	{
		for(int i=0;i< despawnList.Count; i++)
		{
			// Inactive entries are treated as already despawned and skipped; the list is emptied
			// either way.
			if(despawnList[i].gameObject.activeSelf)
				despawnList[i].Despawn();
		}
		despawnList.Clear();
	}
	
	public void Clear()
	{
		foreach (KeyValuePair<string, SpawnPool> pair in poolsDictionary)
			pair.Value.Clear();
		
		poolsDictionary.Clear();
	}
	
	void OnDestroy()
	{
		Clear();
	}
	#endregion
}
