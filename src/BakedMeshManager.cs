/*
 * Loads every asset under Resources/Meshes into a name-keyed dictionary at Init and returns meshes
 * by name. For an unknown name it creates and stores an empty Mesh, so later calls return that
 * same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class BakedMeshManager : MonoSingleton<BakedMeshManager>
{
	Dictionary<string, Mesh> meshDictionary = new Dictionary<string, Mesh>();

	public override void Init()
	{
		Object[] meshList = Resources.LoadAll("Meshes");
		for (int i = 0; i < meshList.Length; ++i)
		{
			var aMesh = meshList[i];

			meshDictionary.Add(aMesh.name, aMesh as Mesh);
		}
	}

	public static Mesh GetMeshWithName(string name)
	{
		if (!MonoSingleton<BakedMeshManager>.Instance.meshDictionary.ContainsKey(name))
		{
			MonoSingleton<BakedMeshManager>.Instance.meshDictionary.Add(name, new Mesh());
		}
		return MonoSingleton<BakedMeshManager>.Instance.meshDictionary[name];
	}
}
