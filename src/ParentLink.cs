using UnityEngine;

/// <summary>
/// On a child collider: the root object that owns it.
/// </summary>
public class ParentLink : MonoBehaviour
{
	public GameObject parent;
}
