/*
 * Chooses pickups to spawn from an inspector list, keeping only items the player has unlocked in
 * saved progress. The order of the later picks comes from a UniqueRandomSequence built over the
 * remaining count.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSpawner : MonoBehaviour
{
	public List<PoolManaged> itemsToSpawn = new List<PoolManaged> ();
	
	UniqueRandomSequence itemIndexRandomIndex;

	void Awake ()
	{
		// References are taken by position before any removal, because each Remove shifts the
		// later indices. The list must hold at least six entries in this order, or the indexer
		// throws.
		PoolManaged magnet = itemsToSpawn [0];
		PoolManaged shield = itemsToSpawn [1];
		PoolManaged mega = itemsToSpawn [2];
		PoolManaged supervitamina = itemsToSpawn [3];
		PoolManaged floatingsimi = itemsToSpawn [4];
		PoolManaged katana = itemsToSpawn [5];

		if (!MonoSingleton<UserDataManager>.Instance.gameProgress.MagnetUnlock)
			itemsToSpawn.Remove (magnet);
		if (!MonoSingleton<UserDataManager>.Instance.gameProgress.ShieldUnlock)
			itemsToSpawn.Remove (shield);
		if (!MonoSingleton<UserDataManager>.Instance.gameProgress.MegaUnlock)
			itemsToSpawn.Remove (mega);
		if (!MonoSingleton<UserDataManager>.Instance.gameProgress.SuperVitaminaUnlock)
			itemsToSpawn.Remove (supervitamina);
		if (!MonoSingleton<UserDataManager>.Instance.gameProgress.FloatingAlratorUnlock)
			itemsToSpawn.Remove (floatingsimi);
		if (!MonoSingleton<UserDataManager>.Instance.gameProgress.SamuraiSwordUnlock)
			itemsToSpawn.Remove (katana);

		// Built after filtering, so the indices it yields match the shortened list.
		itemIndexRandomIndex = new UniqueRandomSequence (itemsToSpawn.Count, false);
	}

	public PoolManaged GetItemToSpawn ()
	{
		if (itemsToSpawn.Count > 0)
		{
			return itemsToSpawn [itemIndexRandomIndex.GetNext ()];
		}
		// Returns null when nothing is unlocked.
		return null;
	}

}
