/*
 * Sets the depth texture mode chosen in the inspector on a camera at Start, using the main camera
 * when none is assigned.
 */
using UnityEngine;

namespace Galvezo
{
    public class CameraDepthModeSetting : MonoBehaviour
    {
        [SerializeField]
        UnityEngine.Camera camera;
        [SerializeField]
        DepthTextureMode mode = DepthTextureMode.Depth;

        void Start()
        {
            if (camera == null)
            {
                camera = UnityEngine.Camera.main;
            }
            camera.depthTextureMode = mode;
        }
    }
}
