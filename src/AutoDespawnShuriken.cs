/*
 * Plays every particle system on this object and its children on spawn and stops them on despawn,
 * through delegates it sets on its cached PoolManaged. While enabled, it checks every half second
 * and returns the object to its pool once none of the systems is alive.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDespawnShuriken : OptimizedGameObject
{
	ParticleSystem[] particleSystems;
	
	void Awake()
	{
		particleSystems = GetComponentsInChildren<ParticleSystem>();
		cachedPoolManaged.spawnDelegate = SpawnDelegate;
		cachedPoolManaged.despawnDelegate = DespawnDelegate;
	}
	
	void SpawnDelegate()
	{
		foreach (ParticleSystem ps in particleSystems)
			ps.Play();
	}
	void DespawnDelegate()
	{ 
		foreach (ParticleSystem ps in particleSystems)
			ps.Stop();
	}
	
	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}
	
	IEnumerator CheckIfAlive()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			int aliveCount=0;
			foreach (ParticleSystem ps in particleSystems)
				if (ps != null && ps.IsAlive()) aliveCount++;
			if (aliveCount == 0)
			{
				cachedPoolManaged.Despawn();
				yield break;
			}
		}
	}
}
