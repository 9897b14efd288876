/*
 * Plain data holder pairing a height with a span given by a start alpha and a length.
 */
using UnityEngine;

public class LaneHeightSegment
{
    public float startAlpha;
    public float length;
    public float height;

    public LaneHeightSegment(float startAlpha, float length, float height)
    {
        this.startAlpha = startAlpha;
        this.length = length;
        this.height = height;
    }
}
