using UnityEngine;
using System;

/// <summary>
/// Planar reflection of the floor: each frame a reflection camera, mirrored below the floor plane
/// (through this transform, normal along its up), renders the main camera's view into
/// reflectionTexture.
/// </summary>
public class FloorReflection : MonoBehaviour
{
	public int textureSize = 256;
	public Camera reflectionCamera;

	[NonSerialized] public RenderTexture reflectionTexture;

	void Start()
	{
		if (reflectionCamera == null)
		{
			reflectionCamera = new GameObject("Floor Reflection Camera").AddComponent<Camera>();
			// Rendered on demand below, not by itself.
			reflectionCamera.enabled = false;
		}
		reflectionTexture = RenderTexture.GetTemporary(textureSize, textureSize, 16);
		reflectionCamera.targetTexture = reflectionTexture;
	}

	void LateUpdate()
	{
		Camera source = Camera.main;
		if (source == null || reflectionTexture == null)
		{
			return;
		}

		Vector3 normal = transform.up;
		Transform sourceTransform = source.transform;
		Vector3 sourceForward = sourceTransform.TransformDirection(Vector3.forward);
		Vector3 position = sourceTransform.position - 2 * Vector3.Dot(sourceTransform.position - transform.position, normal) * normal;
		Vector3 forward = sourceForward - 2 * Vector3.Dot(sourceForward, normal) * normal;

		reflectionCamera.transform.position = position;
		reflectionCamera.transform.LookAt(position + forward);
		reflectionCamera.fieldOfView = source.fieldOfView;
		reflectionCamera.nearClipPlane = source.nearClipPlane;
		reflectionCamera.farClipPlane = source.farClipPlane;
		reflectionCamera.Render();
	}
}
