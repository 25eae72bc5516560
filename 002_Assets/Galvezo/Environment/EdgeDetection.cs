/*
 * Camera image effect that draws colored outlines around characters and tints occluding objects,
 * depth-tested against a depth buffer supplied by a RenderTargetBuffer on the same or a parent
 * object. Each frame, OnRenderImage uses a hidden copy of the camera to render occluder layers
 * into a silhouette image and character layers into a depth-normals image. Both share that
 * external depth buffer. Pass 0 of the edge material turns the silhouette image into a
 * reduced-size edge image, and pass 1 blends it over the frame. If the material or the depth
 * texture is unavailable, the frame is copied through unchanged.
 */
using UnityEngine;


namespace Galvezo.Environment
{
    using Camera = UnityEngine.Camera;
    /// <summary>
    /// Edge detection.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class EdgeDetection : MonoBehaviour
    {
        /// <summary>
        /// Edge sampling resolution.
        /// </summary>
        public enum Resolution
        {
            High = 0,
            Middle = 1,
            Low = 2,
        }

        /// <summary>
        /// Packed as (depth, normals, 1, normals) and sent to the shader as _Sensitivity.
        /// </summary>
        Vector4 sensitivity;

        /// <summary>
        /// Shader that create masked image with 1 pixel downsample.
        /// </summary>
        public Shader silhouetteShader;
        /// <summary>
        /// Shader that create depth texture and normal texture at once.
        /// </summary>
        public Shader depthNormalsShader;
        /// <summary>
        /// Shader that detect edge.
        /// </summary>
        public Shader edgeDetectShader;

        /// <summary>
        /// Built by CheckShaderAndCreateMaterial and reused while its shader still matches
        /// edgeDetectShader. OnDisable destroys it, and the next frame rebuilds it.
        /// </summary>
        Material edgeDetectMaterial;

        /// <summary>
        /// Sensitivity of depth edge detection.
        /// </summary>
        public float sensitivityDepth = 1.0f;
        /// <summary>
        /// Sensitivity of normal edge detection.
        /// </summary>
        public float sensitivityNormals = 0.1f;
        /// <summary>
        /// Sample distance.
        /// </summary>
        public float sampleDist = 0.5f;

        /// <summary>
        /// Color of edge color.
        /// </summary>
        public Color edgesColor = new Color(1f, 0.5f, 0f);
        /// <summary>
        /// Color of area that blainetted by occlusion character.
        /// </summary>
        public Color insideColor = new Color(0.2f, 0.1f, 0.0f);

        /// <summary>
        /// Sample resolution of edge detection.
        /// </summary>
        public Resolution resolution = Resolution.Middle;

        /// <summary>
        /// Layers that need edge detection.
        /// </summary>
        public LayerMask characterLayers = 0;
        /// <summary>
        /// Layers those are occlusion object.
        /// </summary>
        LayerMask occlusionLayers = 0;

        /// <summary>
        /// Clear value for the depth-normals target, so pixels that no character covers start at
        /// this color with alpha 0.
        /// </summary>
        Color depthClearColor = new Color(0.5f, 0.5f, 1f, 0f);

        Camera _camera;
        /// <summary>
        /// Hidden helper camera object, found or created by name in GetSilhouetteCamera and
        /// destroyed in OnDisable.
        /// </summary>
        GameObject silhouetteCam;

        bool isSupported = true;

        void Start()
        {
            CreateMaterial();

            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
            }

            // Only the initial packing; OnRenderImage repacks it every frame so changes made in
            // the inspector take effect.
            sensitivity = new Vector4(sensitivityDepth, sensitivityNormals, 1, sensitivityNormals);
            // Occluders always come from the layer named Occlusion, replacing any serialized
            // value, while characterLayers stays set from the inspector.
            occlusionLayers = LayerMask.GetMask("Occlusion");
        }

        /// <summary>
        /// Called every frame by OnRenderImage, so a material destroyed in OnDisable is rebuilt the
        /// next time the effect renders.
        /// </summary>
        bool CreateMaterial()
        {
            isSupported = true;
            edgeDetectMaterial = CheckShaderAndCreateMaterial(edgeDetectShader, edgeDetectMaterial);
            return isSupported;
        }

        /// <summary>
        /// Returns the given material when it already uses this supported shader, and otherwise
        /// builds a new one. A missing or unsupported shader disables the component and yields
        /// null.
        /// </summary>
        Material CheckShaderAndCreateMaterial(Shader shader, Material material)
        {
            if (!shader)
            {
                Debug.Log("Missing shader in " + ToString());
                enabled = false;
                return null;
            }

            if (shader.isSupported && material && material.shader == shader)
                return material;

            if (!shader.isSupported)
            {
                enabled = false;
                Debug.Log("The shader " + shader.ToString() + " on effect " + ToString() + " is not supported on this platform!");
                return null;
            }
            else
            {
                material = new Material(shader);
                // DontSave keeps this runtime material out of saved scenes and assets, so
                // OnDisable has to destroy it explicitly.
                material.hideFlags = HideFlags.DontSave;
                return material;
            }
        }

        void OnEnable()
        {
            isSupported = true;

            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
            }

            // The flag is OR-ed in, so any other depth texture modes already requested on the
            // camera are kept.
            _camera.depthTextureMode |= DepthTextureMode.DepthNormals;
        }

        /// <summary>
        /// DestroyImmediate also works in edit mode, where this component runs too because of
        /// ExecuteInEditMode.
        /// </summary>
        void OnDisable()
        {
            if (silhouetteCam != null)
            {
                DestroyImmediate(silhouetteCam);
                silhouetteCam = null;
            }

            if (edgeDetectMaterial != null)
            {
                DestroyImmediate(edgeDetectMaterial);
                edgeDetectMaterial = null;
            }
        }

        Camera GetSilhouetteCamera()
        {
            if (silhouetteCam == null)
            {
                // For example, a camera named Main gives _Main_SillouetteCam. An existing object
                // with that name is reused instead of creating a duplicate.
                string objName = "_" + _camera.name + "_SillouetteCam";
                GameObject obj = GameObject.Find(objName);
                if (obj == null)
                {
                    silhouetteCam = new GameObject(objName, typeof(Camera));
                }
                else
                {
                    silhouetteCam = obj;
                }
            }
            // Transform and settings are recopied on every call, so the helper follows the main
            // camera each frame.
            silhouetteCam.hideFlags = HideFlags.DontSave;
            silhouetteCam.transform.position = _camera.transform.position;
            silhouetteCam.transform.rotation = _camera.transform.rotation;
            silhouetteCam.transform.localScale = _camera.transform.localScale;
            Camera cam = silhouetteCam.GetComponent<Camera>();
            // CopyFrom overwrites every camera setting, so the overrides below must come after it.
            cam.CopyFrom(_camera);
            // Disabled so Unity never renders it on its own; it draws only through the explicit
            // RenderWithShader calls.
            cam.enabled = false;
            cam.depthTextureMode = DepthTextureMode.None;
            // No clearing here, because each target is cleared with GL.Clear beforehand and the
            // shared depth buffer must keep the scene's depth.
            cam.clearFlags = CameraClearFlags.Nothing;

            return cam;
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // The depth texture comes from a RenderTargetBuffer on this object or a parent, and
            // without one the effect has nothing to depth-test against.
            RenderTargetBuffer renderTargetBuffer = GetComponentInParent<RenderTargetBuffer>();
            RenderTexture depthTexture = null;
            if (renderTargetBuffer != null)
            {
                depthTexture = renderTargetBuffer.depthTexture;
            }

            // Falls back to a plain copy so the destination is still filled.
            if (!CreateMaterial() || depthTexture == null)
            {
                Graphics.Blit(source, destination);
                return;
            }

            // Sized to the depth texture rather than the source, because its color buffer is
            // paired with that texture's depth buffer below.
            RenderTexture silhouetteRenderTexture = RenderTexture.GetTemporary(depthTexture.width, depthTexture.height, source.depth);
            Graphics.SetRenderTarget(silhouetteRenderTexture);
            // Clears this temporary's own buffers only; the shared depth buffer used for drawing
            // is left untouched.
            GL.Clear(true, true, Color.clear);

            Camera silhouetteCamera = GetSilhouetteCamera();
            if (silhouetteCamera != null)
            {
                Shader.SetGlobalColor("_SilhouetteColor", insideColor);
                silhouetteCamera.cullingMask = occlusionLayers;
                // targetTexture is cleared so that the buffers passed to SetTargetBuffers decide
                // where the camera draws.
                silhouetteCamera.targetTexture = null;
                silhouetteCamera.SetTargetBuffers(silhouetteRenderTexture.colorBuffer, depthTexture.depthBuffer);
                // An empty replacement tag draws every object in the culling mask with
                // silhouetteShader.
                silhouetteCamera.RenderWithShader(silhouetteShader, string.Empty);
            }

            int depth = 0;
            // Allocated with no depth bits of its own, because the shared depth buffer is attached
            // for the character pass.
            RenderTexture depthNormalsRenderTexture = RenderTexture.GetTemporary(silhouetteRenderTexture.width, silhouetteRenderTexture.height, depth, RenderTextureFormat.ARGB32);
            Graphics.SetRenderTarget(depthNormalsRenderTexture);
            GL.Clear(true, true, depthClearColor);

            if(silhouetteCamera != null)
            {
                silhouetteCamera.cullingMask = characterLayers;
                silhouetteCamera.targetTexture = null;
                silhouetteCamera.SetTargetBuffers(depthNormalsRenderTexture.colorBuffer, depthTexture.depthBuffer);
                // With the tag Silhouette, only objects whose shaders carry that tag are drawn,
                // each with the subshader of depthNormalsShader whose tag value matches.
                silhouetteCamera.RenderWithShader(depthNormalsShader, "Silhouette");
            }

            sensitivity.Set(sensitivityDepth, sensitivityNormals, 1, sensitivityNormals);
            edgeDetectMaterial.SetVector("_Sensitivity", sensitivity);
            edgeDetectMaterial.SetFloat("_SampleDistance", sampleDist);
            edgeDetectMaterial.SetVector("_EdgesColor", edgesColor);
            edgeDetectMaterial.SetTexture("_DepthNormalsTexture", depthNormalsRenderTexture);

            // High keeps full size, Middle halves each side and Low quarters it. For example, a
            // 1920x1080 depth texture at Middle gives a 960x540 edge target.
            int div = (resolution == Resolution.High) ? 1 : ((resolution == Resolution.Middle) ? 2 : 4);
            int width = silhouetteRenderTexture.width / div;
            int height = silhouetteRenderTexture.height / div;

            RenderTexture edgeDetectRenderTexture = RenderTexture.GetTemporary(width, height, silhouetteRenderTexture.depth);
            // Bilinear filtering smooths the reduced edge image when pass 1 samples it across the
            // full-size frame.
            edgeDetectRenderTexture.filterMode = FilterMode.Bilinear;

            // Pass 0 runs over the silhouette image, with the depth-normals texture and settings
            // bound above, into the reduced target.
            Graphics.Blit(silhouetteRenderTexture, edgeDetectRenderTexture, edgeDetectMaterial, 0);

            edgeDetectMaterial.SetTexture("_BlendTexture", edgeDetectRenderTexture);
            // Pass 1 combines the source frame with the edge image bound as _BlendTexture and
            // writes the final output.
            Graphics.Blit(source, destination, edgeDetectMaterial, 1);

            // All three temporaries are returned on every frame that reaches this point; the
            // early-return path allocates none.
            RenderTexture.ReleaseTemporary(edgeDetectRenderTexture);
            RenderTexture.ReleaseTemporary(depthNormalsRenderTexture);
            RenderTexture.ReleaseTemporary(silhouetteRenderTexture);
        }
    }
}
