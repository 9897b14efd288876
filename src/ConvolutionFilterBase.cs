/*
 * Runs a square convolution kernel over a texture and returns the filtered copy, leaving the
 * source untouched. Subclasses supply the kernel, a scale factor and a bias. Apply reads every
 * pixel once, sums each kernel-weighted neighbourhood per channel, then scales by Factor and adds
 * Bias.
 */
using UnityEngine;

public abstract class ConvolutionFilterBase
{
	#region Abstract properties
	public abstract string FilterName { get; }
	public abstract float Factor { get; }
	public abstract float Bias { get; }
	public abstract float[,] FilterMatrix { get; }
	#endregion

	#region Public methods

	public Texture2D Apply(Texture2D sourceTexture)
	{

		Color[] imagePixels = sourceTexture.GetPixels();

		Color[] newPixels = new Color[imagePixels.Length];
		float redValue = 0f;
		float greenValue = 0f;
		float blueValue = 0f;
		float alphaValue = 0f;

		// The half-width comes from the column count alone, so the kernel must be square with an
		// odd side: a 3x3 kernel gives 1, a 5x5 gives 2.
		int filterOffset = (FilterMatrix.GetLength(1) - 1) / 2;
		int sampleIndex = 0;
		int pixelIndex = 0;

		// Only interior pixels are filtered, so no sample falls outside the array. A border
		// filterOffset pixels wide keeps the default all-zero Color in newPixels.
		for (int i = filterOffset; i < sourceTexture.height - filterOffset; i++)
		{
			for (int j = filterOffset; j < sourceTexture.width - filterOffset; j++)
			{
				redValue = 0;
				greenValue = 0;
				blueValue = 0;
				alphaValue = 0f;

				pixelIndex = i * sourceTexture.width + j;

				for (int filterY = -filterOffset; filterY <= filterOffset; filterY++)
				{
					for (int filterX = -filterOffset; filterX <= filterOffset; filterX++)
					{

						// Pixels are stored row by row. With width 10 and pixel (row 1, column 1),
						// pixelIndex is 11, and the offset (-1,-1) gives 11 - 1 - 10 = 0, the
						// top-left neighbour.
						sampleIndex = pixelIndex + filterX + (filterY * sourceTexture.width);

						redValue += imagePixels[sampleIndex].r * FilterMatrix[filterY + filterOffset, filterX + filterOffset];
						greenValue += imagePixels[sampleIndex].g * FilterMatrix[filterY + filterOffset, filterX + filterOffset];
						blueValue += imagePixels[sampleIndex].b * FilterMatrix[filterY + filterOffset, filterX + filterOffset];
						alphaValue += imagePixels[sampleIndex].a * FilterMatrix[filterY + filterOffset, filterX + filterOffset];

					}
				}

				redValue = Factor * redValue + Bias;
				greenValue = Factor * greenValue + Bias;
				blueValue = Factor * blueValue + Bias;
				// Bias is added to alpha as well as to the colour channels.
				alphaValue = Factor * alphaValue + Bias;

				newPixels[pixelIndex] = new Color(redValue, greenValue, blueValue, alphaValue);

			}

		}


		Texture2D newTex = new Texture2D(sourceTexture.width, sourceTexture.height);
		newTex.SetPixels(newPixels);
		// Apply uploads the written pixels so the new texture can be rendered.
		newTex.Apply();
		return newTex;
	}
	#endregion
}
