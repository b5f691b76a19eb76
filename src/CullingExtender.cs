/*
 * Widens the assigned camera's field of view to 100 before culling and sets it back to 60 before
 * rendering, so objects just outside the rendered view are not culled.
 */
using UnityEngine;

public class CullingExtender : MonoBehaviour
{
    [Range(0, 0.5f)]
    public float extraCullHeight;
    public Camera _camera;
    void Start()
    {
        if (_camera == null)
        {
            _camera = GetComponent<Camera>();
        }
    }

    public void PreRenderAdjustFOV(Camera cam)
    {
        if (cam == _camera)
        {
            cam.fieldOfView = 60;
        }
    }
    public void PreCullAdjustFOV(Camera cam)
    {
        if (cam == _camera)
        {
            cam.fieldOfView = 100;
            // Resetting both matrices makes the camera rebuild them from the new field of view, so
            // culling uses the wider frustum.
            cam.ResetWorldToCameraMatrix();
            cam.ResetProjectionMatrix();
        }
    }

    public void OnEnable()
    {
        Camera.onPreCull += PreCullAdjustFOV;
        Camera.onPreRender += PreRenderAdjustFOV;
    }

    public void OnDisable()
    {
        Camera.onPreCull -= PreCullAdjustFOV;
        Camera.onPreRender -= PreRenderAdjustFOV;
    }
}
