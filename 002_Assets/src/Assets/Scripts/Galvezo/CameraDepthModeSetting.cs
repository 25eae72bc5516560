using UnityEngine;

namespace Galvezo
{
    public class CameraDepthModeSetting : MonoBehaviour
    {
        [SerializeField]
        Camera camera;
        [SerializeField]
        DepthTextureMode mode = DepthTextureMode.Depth;

        void Start()
        {
            if (camera == null)
            {
                camera = Camera.main;
            }
            camera.depthTextureMode = mode;
        }
    }
}
