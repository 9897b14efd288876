/*
 * Serializable camera settings for a track placement; consumed and released are runtime flags
 * Unity never serializes.
 */
using UnityEngine;

[System.Serializable]
public class CameraPlacementData
{
    public float triggerLength = -1;
    public Camera camera;
    public float triggerAlpha;
    public float transitionDuration;
    public float zoomSpeed;
    public bool manualTargetUpdate;

    [System.NonSerialized]
    public bool consumed;
    [System.NonSerialized]
    public bool released;
}
