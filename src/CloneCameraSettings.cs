/*
 * Copies field of view and clip planes from sourceCamera just before this camera renders, so both
 * match every frame.
 */
using UnityEngine;

public class CloneCameraSettings : OptimizedGameObject {

    public Camera sourceCamera;

    private void OnPreRender() {
        cachedCamera.fieldOfView = sourceCamera.fieldOfView;
        cachedCamera.nearClipPlane = sourceCamera.nearClipPlane;
        cachedCamera.farClipPlane = sourceCamera.farClipPlane;
    }
}
