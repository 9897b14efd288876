// Stand-in for the Unity engine: Camera (holds its settings; projection math from its transform; draws nothing).
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		// The first enabled Camera on the active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				if (go == null) return null;
				Camera cam = go.GetComponent<Camera>();
				return cam != null && cam.enabled ? cam : null;
			}
		}

		// The viewport rect in pixels of the target texture or the screen.
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}

		public void Render() { }

		// Half extents of the view at distance z in front of the camera.
		void HalfSize(float z, out float halfW, out float halfH)
		{
			Rect px = pixelRect;
			float aspect = px.height > 0f ? px.width / px.height : 1f;
			halfH = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			halfW = halfH * aspect;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect px = pixelRect;
			return new Vector3((position.x - px.x) / px.width, (position.y - px.y) / px.height, position.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfW, halfH;
			HalfSize(position.z, out halfW, out halfH);
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfW, (position.y * 2f - 1f) * halfH, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfW, halfH;
			HalfSize(local.z, out halfW, out halfH);
			Rect px = pixelRect;
			float vx = halfW != 0f ? local.x / halfW * 0.5f + 0.5f : 0.5f;
			float vy = halfH != 0f ? local.y / halfH * 0.5f + 0.5f : 0.5f;
			return new Vector3(px.x + vx * px.width, px.y + vy * px.height, local.z);
		}
	}
}
