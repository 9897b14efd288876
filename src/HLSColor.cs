/*
 * Converts hue in degrees, lightness and saturation to an RGB Color, taking each channel from the
 * hue shifted by a third of the circle.
 */
using UnityEngine;

// Hue (degrees), lightness, saturation to RGB.
public static class HLSColor
{
	public static Color ToColor(float hue, float lightness, float saturation, float alpha)
	{
		if (saturation <= 0)
		{
			return new Color(lightness, lightness, lightness, alpha);
		}
		float q = lightness < 0.5f ? lightness * (1 + saturation) : lightness + saturation - lightness * saturation;
		float p = 2 * lightness - q;
		// Wraps any hue, negatives included, into 0..1: -90 becomes 270, then 0.75.
		float h = (hue % 360 + 360) % 360 / 360f;
		return new Color(Channel(p, q, h + 1 / 3f), Channel(p, q, h), Channel(p, q, h - 1 / 3f), alpha);
	}

	private static float Channel(float p, float q, float t)
	{
		if (t < 0) t += 1;
		if (t > 1) t -= 1;
		if (t < 1 / 6f) return p + (q - p) * 6 * t;
		if (t < 0.5f) return q;
		if (t < 2 / 3f) return p + (q - p) * (2 / 3f - t) * 6;
		return p;
	}
}
