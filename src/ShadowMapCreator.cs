/*
 * Sets an object's layer together with every descendant, next to a segment shadow-map method and a
 * fixed 128 size constant.
 */
using UnityEngine;

public static class ShadowMapCreator
{
    private const int SHADOW_MAP_SIZE = 128;

    public static Texture2D CreateShadowMapForSegment(TrackSegment trackSegment)
    {
        return null;
    }

    /// <summary>
    /// Depth-first: each object's layer is set before recursing into its children.
    /// </summary>
    private static void SetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }
}
