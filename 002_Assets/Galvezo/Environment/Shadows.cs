/*
 * Static manager for a projected shadow setup driven by Quality, which must be set before
 * Initialize. For High or Middle, Initialize activates the scene camera named ShadowCamera, gives
 * it a replacement shader and renders it into a new 512x512 shadow map. For Low or any other
 * value, it deactivates that camera. Other methods aim the shadow camera through its OrbitAttitude
 * target, set a global shadow transparency, and release the map.
 */
using Galvezo;
using UnityEngine;
using UnityEngine.Rendering;

namespace Galvezo.Environment
{
    using Camera = UnityEngine.Camera;
    /// <summary>
    /// Manager of shadow creating
    /// </summary>
    public static class Shadows
    {
        public const string ShadowCameraName = "ShadowCamera";

        public static ShadowQuality Quality
        {
            get
            {
                return quality;
            }
            set
            {
                quality = value;
            }
        }

        /// <summary>
        /// With the default Low, Initialize turns the shadow camera off unless Quality is raised
        /// first.
        /// </summary>
        static ShadowQuality quality = ShadowQuality.Low;

        public static RenderTexture ShadowMap { get; private set; }

        /// <summary>
        /// Null unless a shadow camera was found and activated, which is why SetLookAtTarget checks
        /// it.
        /// </summary>
        public static Camera ShadowCamera { get; private set; }

        /// <summary>
        /// Layer index of the CastShadow layer, set by Initialize; -1 if no layer has that name.
        /// </summary>
        public static int CastShadowLayer { get; private set; }

        /// <summary>
        /// Resolved only in InitializeProjectionTextureShadow, on the High and Middle path.
        /// </summary>
        private static int shadowTransparencyID;

        /// <summary>
        /// Initializes the shadow.
        /// </summary>
        public static void Initialize()
        {
            switch (Quality)
            {
                // High and Middle take the same path, and the map size does not vary between them.
                case ShadowQuality.High:
                    InitializeProjectionTextureShadow();
                    break;
                case ShadowQuality.Middle:
                    InitializeProjectionTextureShadow();
                    break;
                case ShadowQuality.Low:
                default:
                    ActivateShadowCamera(false);
                    break;
            }
            CastShadowLayer = LayerMask.NameToLayer("CastShadow");
        }

        public static void Destroy()
        {
            if(ShadowMap != null)
            {
                ShadowMap.Release();
                ShadowMap = null;
            }
        }

        public static void SetLookAtTarget(Transform transform)
        {
            if(ShadowCamera != null)
            {
                // Expects the shadow camera object to carry an OrbitAttitude component.
                ShadowCamera.GetComponent<OrbitAttitude>().target = transform;
            }
        }


        static void InitializeProjectionTextureShadow()
        {
            ActivateShadowCamera(true);
            // Created even when no shadow camera was found; the map is then stored, but nothing
            // renders into it.
            RenderTexture shadowMap = CreateShadowMap();
            ShadowMap = shadowMap;
            if(ShadowCamera != null)
            {
                ShadowCamera.targetTexture = shadowMap;
            }

            shadowTransparencyID = Shader.PropertyToID("g_ShadowTransparency");
        }

        /// <summary>
        /// Activates the shadow camera.
        /// </summary>
        /// <param name="activation">Activation flag.</param>
        static void ActivateShadowCamera(bool activation)
        {
            // GameObject.Find only returns active objects, so the camera has to be active in the
            // scene when this runs.
            GameObject shadowCameraObject = GameObject.Find(Shadows.ShadowCameraName);
            Camera shadowCamera = shadowCameraObject != null ? shadowCameraObject.GetComponent<Camera>() : null;

            // A missing object or camera returns quietly and leaves ShadowCamera unchanged.
            if(shadowCamera == null)
            {
                return;
            }

            if(activation)
            {
                shadowCamera.gameObject.SetActive(true);
                // An empty tag makes every object the camera sees draw with this shader.
                shadowCamera.SetReplacementShader(Shader.Find("Shadow/RenderShadow(R Channel)"), string.Empty);

                ShadowCamera = shadowCamera;
            }
            else
            {
                shadowCamera.gameObject.SetActive(false);
                ShadowCamera = null;
            }
        }

        static RenderTexture CreateShadowMap()
        {
            // Fixed at 512x512 with no depth buffer. RGB565 is preferred, and ARGB32 is used when
            // the device lacks it.
            int size = 512;
            RenderTextureFormat format = RenderTextureFormat.RGB565;
            if (!SystemInfo.SupportsRenderTextureFormat(format))
            {
                format = RenderTextureFormat.ARGB32;
            }


            var rt = new RenderTexture(size, size, 0, format)
            {
                name = "ShadowMap",
                hideFlags = HideFlags.DontSave
            };
            return rt;
        }

        /// <summary>
        /// Sets the shadow transparency.
        /// </summary>
        /// <param name="transparency">Transparency.</param>
        public static void SetShadowTransparency(float transparency)
        {
            // Uses the ID cached during High or Middle initialization, so call this only after
            // Initialize has taken that path.
            Shader.SetGlobalFloat(shadowTransparencyID, transparency);
        }
    }
}
