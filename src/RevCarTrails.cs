using UnityEngine;

/// <summary>
/// Trails behind the REV car ("Rev Car Trails" pool). FadeIn starts the particles and fades the
/// trail materials in over fadeDuration; FadeOut stops the particles and fades them out.
/// </summary>
public class RevCarTrails : MonoBehaviour
{
	public float fadeDuration = 0.5f;

	float alpha;
	float targetAlpha;
	Renderer[] trailRenderers;
	ParticleSystem[] particleSystems;

	void Awake()
	{
		trailRenderers = GetComponentsInChildren<Renderer>(true);
		particleSystems = GetComponentsInChildren<ParticleSystem>(true);
	}

	public void FadeIn()
	{
		alpha = 0;
		targetAlpha = 1;
		foreach (ParticleSystem system in particleSystems)
		{
			system.Play();
		}
		ApplyAlpha();
	}

	public void FadeOut()
	{
		targetAlpha = 0;
		foreach (ParticleSystem system in particleSystems)
		{
			system.Stop();
		}
	}

	void Update()
	{
		if (alpha == targetAlpha)
		{
			return;
		}
		float step = fadeDuration > 0 ? Time.deltaTime / fadeDuration : 1;
		alpha = alpha < targetAlpha ? Mathf.Min(alpha + step, targetAlpha) : Mathf.Max(alpha - step, targetAlpha);
		ApplyAlpha();
	}

	void ApplyAlpha()
	{
		foreach (Renderer trailRenderer in trailRenderers)
		{
			Color color = trailRenderer.material.color;
			color.a = alpha;
			trailRenderer.material.color = color;
		}
	}
}
