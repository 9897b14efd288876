using UnityEngine;

// Camera base: a full-screen fade (0 clear, 1 covered by fadeColor) and a view offset. Nothing is
// drawn; the values are kept for whoever shows the screen.
public class BaseCamera : OptimizedGameObject
{
	public float fade;
	public Color fadeColor = Color.black;
	public Vector2 viewOffset;
	// Fade units lost per second while a fade runs; 0 when none runs.
	private float fadeSpeed;

	public void FadeIn(float duration)
	{
		StartFade(duration, Color.black);
	}

	public void FlashFade(float duration, Color color)
	{
		StartFade(duration, color);
	}

	private void StartFade(float duration, Color color)
	{
		fadeColor = color;
		fade = 1;
		fadeSpeed = 1 / duration;
	}

	protected virtual void LateUpdate()
	{
		if (fadeSpeed > 0)
		{
			fade = Mathf.Max(0, fade - fadeSpeed * Time.deltaTime);
			if (fade == 0)
			{
				fadeSpeed = 0;
			}
		}
	}
}
