/*
 * Sets the attached camera to render a depth texture on Start, unless it already has a depth
 * texture mode.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
    void Start() { Set(); }
    void Set()
    {
        // Only None is replaced, so a mode already set, such as DepthNormals, is kept.
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
}
