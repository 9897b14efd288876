/*
 * Draws lens-flare quads for a light on top of this camera's image after it renders. Each
 * FlareReflection entry supplies a size and a colour. DoFlares orients every quad from the
 * direction between the camera and the light. It draws the quads with immediate-mode GL in
 * orthographic viewport space, using one shared additive material.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object=UnityEngine.Object;

[ExecuteInEditMode]
public class LightFlare : OptimizedGameObject 
{
	/// <summary>
	/// One flare element, editable in the inspector. In DoFlares, its scale sets the quad's
	/// half-extent and its color tints the quad.
	/// </summary>
	[Serializable]
	public class FlareReflection
	{
		public int cellIndex;
		public float location=0;
		public float scale = 1.0f;
		public float aspectRatio = 1.0f;
		public Color color = Color.white;

		public FlareReflection(int cellIndex,float location,float scale, float aspectRatio,Color color)
		{
			this.cellIndex = cellIndex;
			this.location = location;
			this.scale = scale;
			this.aspectRatio = aspectRatio;
			this.color = color;
		}
	}
	
	public List<FlareReflection> flareReflections = new List<FlareReflection>();

	public Transform lightTransform;
	
	static Material _flareMaterial;
	
	/// <summary>
	/// Built lazily from inline shader source and shared by all instances. It blends additively in
	/// the Overlay queue with no depth test or depth write.
	/// </summary>
	static Material flareMaterial
	{
		get {
			if (!_flareMaterial) 
			{
				_flareMaterial = new Material (
					"Shader \"Hidden/LensFlare\"{ \t"+
					"Properties {        _MainTex (\"Base (RGB)\", 2D) = \"white\" {}\t} \t"+
					"SubShader {\t\tTags { \"Queue\"=\"Overlay\"}   \t"+
					"Pass {\t\t\tBlend SrcAlpha One\t\t \t"+
							"Cull Off         \tZTest Always        \tZWrite Off\t\t \t"+
							"SetTexture [_MainTex] {\t\t \t\tCombine Texture \t\t \t}     \t}\t} }");
			}
			return _flareMaterial;
		}
	}
	

	// Draws the flare reflections
	public void DoFlares(Vector3 from, Vector3 at, Vector3 lightPosition, float nearClipPlane)
	{
		float scale = 1.0f;
		Vector3 lightToCamera;
		Vector3 eyeToLight;
		Vector3 p;
		Vector3 normal;
		
		Vector3 rvec;
		Vector3 uvec;
		
		float d;
		
		// Find perpendicular vector
		normal = (at - from).normalized;
		// Point on the near plane along the view direction; with nearClipPlane 0 it is the camera
		// position itself.
		p = from + normal*nearClipPlane;

		eyeToLight = (lightPosition - from).normalized;
		
		d = Vector3.Dot(eyeToLight, normal);

		Vector3 m = eyeToLight*(nearClipPlane/d);

		// The light is replaced by a point one unit from the eye in its direction, so only its
		// direction matters, not its distance.
		lightPosition = from+eyeToLight;

		lightToCamera = lightPosition-p;
		rvec = lightToCamera.normalized;
		
		// uvec is perpendicular to rvec and the view direction, and its length is the sine of the
		// angle between them. A light 30 degrees off axis gives a length of 0.5, so quads narrow
		// as the light nears the view axis.
		uvec = Vector3.Cross(rvec,normal);
		
		// draw flares 

		GL.PushMatrix();

		GL.Viewport(cachedCamera.pixelRect);
		
		GL.LoadOrtho();

        GL.LoadIdentity();
		
		for(int i=0; i < flareReflections.Count; i++)
		{
			// Each quad's half-extents are these direction vectors scaled by the entry's scale. In
			// the 0..1 ortho space, their x and y place the corners.
			Vector3 right = rvec*flareReflections[i].scale * scale;
			Vector3 up = uvec*flareReflections[i].scale * scale;
			
			// Every quad is centred on the viewport origin (0,0).
			Vector3 pos = Vector3.zero;
			// lets instead draw a flat laying flare - this means we don't have to do
			// a projection test to show if the lens flare is within the field of view.
			
			GL.Color(flareReflections[i].color);
			
			GL.Begin(GL.QUADS);

			GL.TexCoord2(0,0);
			GL.Vertex(pos+(right)+(up));

			GL.TexCoord2(1,0);
			GL.Vertex(pos-(right)+(up));
			
			GL.TexCoord2(1,1);
			GL.Vertex(pos-(right)-(up));

			GL.TexCoord2(0,1);
			GL.Vertex(pos+(right)-(up));
			
			GL.End();
		}
		GL.PopMatrix();
	}
	
	IEnumerator OnPostRender()
	{
		// Waiting for end of frame draws the flares after the frame's rendering is complete.
		yield return new WaitForEndOfFrame();
		
		flareMaterial.SetPass(0);
		
		// The view runs from this transform along its forward axis. A near-plane distance of 0
		// makes DoFlares use the camera position as its reference point.
		DoFlares(cachedTransform.position,cachedTransform.position + cachedTransform.forward,lightTransform.position,0.0f);
	}
}
