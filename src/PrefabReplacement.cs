using UnityEngine;

/// <summary>
/// Prefabs the spawner may use instead of this one where it is not available.
/// </summary>
public class PrefabReplacement : MonoBehaviour
{
	public GameObject[] replacements;
}
