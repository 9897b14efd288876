/*
 * Lets the player rub away a layer of fog particles by touch and draws the result over this
 * camera's view. A second orthographic camera renders only the FogWiper layer, which holds the fog
 * particles, into a temporary render texture. OnPostRender then draws that texture as a
 * full-viewport additive quad tinted by fadeColor and fade. While a press is held, LateUpdate
 * clears the particles near the touch. Once none remain, it fades the erase-hand widget out and
 * deactivates this object. StartFogFade reactivates the object and fades the widget in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Object=UnityEngine.Object;

public class FogWiper : OptimizedGameObject 
{
	/// <summary>
	/// Width in pixels of the fog render texture; its height is fixed at 128.
	/// </summary>
	const int MAP_SIZE = 64;
	
	public  Material	material;
	
	Camera 				particlesCamera;
	ParticleSystem		fogParticleSystem;
	bool				killingParticles = false;
	Color				fadeColor = Color.white;
	
	public UIWidget		eraseHandUIWidget;
	
	RenderTexture		renderTexture;
	public Material		fogTextureMaterial;
	
	Material			fadeMaterial;
	
	float				fade = 0;
	
	void Awake()
	{
		fogParticleSystem = GetComponentInChildren<ParticleSystem>();
		
		InitRenderTexture();
	}
	
	void InitRenderTexture()
	{
		// Temporary texture with no depth buffer; OnDestroy releases it again.
		renderTexture = RenderTexture.GetTemporary(MAP_SIZE, 128, 0);

		RenderTexture.active = renderTexture;
		
		particlesCamera = new GameObject("Particles Camera").AddComponent<Camera>();	
		particlesCamera.orthographic = true;
		particlesCamera.orthographicSize = 50;
		// The negative near plane lets the orthographic camera capture particles on both sides of
		// its position.
		particlesCamera.nearClipPlane = -1000;
		particlesCamera.farClipPlane = 1000;
		// Renders only the FogWiper layer, which is the layer the fog particle system is moved to
		// below.
		particlesCamera.cullingMask = 1 << LayerMask.NameToLayer("FogWiper");
		
		particlesCamera.transform.parent = transform;
		particlesCamera.transform.localPosition = new Vector3(0,0,50);
		
		particlesCamera.backgroundColor = Color.clear;
		particlesCamera.clearFlags = CameraClearFlags.Color;
		
		particlesCamera.targetTexture = renderTexture;
		// Renders once right away, so the texture starts out cleared to transparent.
		particlesCamera.Render();
		
		fogParticleSystem.gameObject.layer = LayerMask.NameToLayer("FogWiper");
	}
	
	void OnDestroy()
	{
		RenderTexture.ReleaseTemporary(renderTexture);
	}
	
	public void StartFogFade()
	{
		gameObject.SetActive(true);
		
		fogParticleSystem.enableEmission = true;
		
		// The panel is made visible first. The coroutine then fades the widget's own alpha from 0
		// to 1 over one second.
		eraseHandUIWidget.panel.alpha = 1;
		
		StartCoroutine(FadeHandWidget(0,1,1));
	}
	
	IEnumerator FadeHandWidget(float start, float end, float duration)
	{
		// Steps by frame time, so the last value set may stop short of end. For a fade to 0, the
		// panel alpha is therefore forced to 0 afterwards.
		for(float t=0; t < duration; t+=Time.deltaTime)
		{
			eraseHandUIWidget.alpha = Mathf.Lerp(start, end, t/duration);
			yield return null;
		}
		if(end == 0)
		{
			eraseHandUIWidget.panel.alpha = 0;
		}
	}
	
	/// <summary>
	/// Receives the press state; while the press is held, LateUpdate wipes the particles under the
	/// touch.
	/// </summary>
	void OnPress(bool isDown)
	{
		if(isDown)
		{
			killingParticles = true;
		}
		else
		{
			killingParticles = false;
		}
	}
	
	void LateUpdate()
	{
		const int MAX_PARTICLES = 1000;
		
		// Holds up to 1000 particles. GetParticles fills at most that many and returns the count
		// it filled.
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[MAX_PARTICLES];
		
		int   numParticles = fogParticleSystem.GetParticles(particles);
		
		GetComponent<Camera>().backgroundColor = Color.clear;
		
		particlesCamera.clearFlags = CameraClearFlags.Color;
		
		if(killingParticles)
		{
			// Going through viewport coordinates carries the touch from the UI camera to the same
			// relative spot in the particle camera's world space.
			Vector2 touchPositionV = UICamera.currentCamera.ScreenToViewportPoint( UICamera.lastTouchPosition );
			Vector2 touchPositionW = particlesCamera.ViewportToWorldPoint(touchPositionV);
			
			for(int i=0; i < numParticles; i++)
			{
				// Particles within 5 world units of the touch in the XY plane are made fully
				// transparent rather than removed, and z is ignored.
				if(Vector2.Distance(touchPositionW, new Vector2(particles[i].position.x,particles[i].position.y) ) < 5)
				{
					particles[i].color = Color.clear;
				}
			}
			fogParticleSystem.SetParticles(particles, numParticles);
		}
		
		// hide if no more particles; the hand fades on its own widget, which stays active
		if(numParticles == 0)
		{	
			// Started on the widget, because this object is deactivated on the next line and the
			// coroutines it runs would stop.
			eraseHandUIWidget.StartCoroutine(FadeHandWidget(1,0,1));
			gameObject.SetActive(false);
		}
	}
	
	IEnumerator OnPostRender()  
	{	
		if(!fadeMaterial)
		{
			fadeMaterial = new Material (
				"Shader \"Hidden/Fade\"{ \t"+
					"Properties {        _MainTex (\"Base (RGB)\", 2D) = \"white\" {}        _Color (\"Main Color\", Color) = (0,0,0,1)\t} \t"+
					"SubShader {\t\tTags { \"Queue\"=\"Transparent\"}   \t"+
					"Pass {\t\t\tBlend SrcAlpha One\t\t \t"+
					"Cull Off         \tZTest Always\t\t \t"+
					"SetTexture [_MainTex] {               constantColor [_Color]\t\t \t\tCombine Texture \t\t \t}     \t}\t} }");
		}
		
		// Overlay alpha is a smoothstep of fade, so it eases in near 0 and 1. At fade 0.5 the
		// alpha is exactly 0.5.
		fadeMaterial.SetColor("_Color",new Color(fadeColor.r,fadeColor.g,fadeColor.b,Mathf.SmoothStep(0,1,fade)));
		fadeMaterial.SetTexture("_MainTex",renderTexture);
		fadeMaterial.SetPass(0);
		GL.PushMatrix();

		GL.Viewport(cachedCamera.pixelRect);
		// LoadOrtho maps 0..1 onto the viewport, so the quad from (0,0) to (1,1) below covers the
		// whole camera rect.
		GL.LoadOrtho();
        GL.LoadIdentity();
		
		GL.Begin(GL.QUADS);
		
		GL.TexCoord2(1,0);
		GL.Vertex3(1,0,0);

		GL.TexCoord2(1,1);
		GL.Vertex3(1,1,0);

		GL.TexCoord2(0,1);
		GL.Vertex3(0,1,0);
		
		GL.TexCoord2(0,0);
		GL.Vertex3(0,0,0);

		GL.End();
		
		GL.PopMatrix();
		
		yield return null;
	}



}
