/*
 * Polls each frame until the floor reflection's texture exists, then binds it to this renderer's
 * shared material as _ReflectionTex.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class CopyFloorReflection : MonoBehaviour {

	public FloorReflection floorReflection;
	// Use this for initialization
	IEnumerator Start () {
		while( floorReflection.reflectionTexture == null)
			yield return null;
		
		GetComponent<Renderer>().sharedMaterial.SetTexture("_ReflectionTex", floorReflection.reflectionTexture);
	}
}
