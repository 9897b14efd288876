/*
 * Builds a new texture that takes its RGB from the source and its alpha from the destination,
 * pixel by pixel.
 */
using UnityEngine;

public static class TextureTools
{
    public static Texture2D CopyAlpha(Texture2D src, Texture2D dst)
    {
        if (src.width != dst.width || src.height != dst.height)
        {
            // On a size mismatch the source itself comes back and no new texture is made.
            return src;
        }

        Color[] srcPixels = src.GetPixels();

        Color[] dstPixels = dst.GetPixels();
        Color[] finalPixels = new Color[dstPixels.Length];

        for (int i = 0; i < dstPixels.Length; i++)
        {
            finalPixels[i] = new Color(srcPixels[i].r, srcPixels[i].g, srcPixels[i].b, dstPixels[i].a);
        }

        // Neither input is modified.
        Texture2D final = new Texture2D(dst.width, dst.height);
        final.SetPixels(finalPixels);
        final.Apply();

        return final;
    }
}
