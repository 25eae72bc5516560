/*
 * Makes the camera render into its own screen-sized color and depth textures and exposes them to
 * other effects, such as EdgeDetection. Two command buffers hook into the camera. After opaque
 * rendering, one copies the depth into a reserve texture published globally as _DepthTexture.
 * Before image effects, the other blits the color texture. OnDisable removes the hooks and
 * destroys the textures, and OnEnable rebuilds everything by running Start again.
 */
using UnityEngine;
using UnityEngine.Rendering;


namespace Galvezo.Environment
{
    using Camera = UnityEngine.Camera;
    /// <summary>
    /// Render target buffer.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class RenderTargetBuffer : MonoBehaviour
    {
        /// <summary>
        /// Gets the color texture.
        /// </summary>
        /// <value>The color texture.</value>
        public RenderTexture colorTexture { get; private set; }
        /// <summary>
        /// Gets the depth texture.
        /// </summary>
        /// <value>The depth texture.</value>
        public RenderTexture depthTexture { get; private set; }

        /// <summary>
        /// Separate copy of the depth, so shaders read depth from a texture other than the one
        /// still bound as the camera's depth target.
        /// </summary>
        RenderTexture depthTextureReserve;

        Camera _camera;

        CommandBuffer depthCommandBuffer;

        CommandBuffer blitCommandBuffer;

        void Start()
        {
            // The color texture has no depth bits, because depth lives in depthTexture and the two
            // are paired through SetTargetBuffers below.
            colorTexture = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
            depthTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.Depth);
            depthTextureReserve = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.Depth);
            depthTextureReserve.Create();

            _camera = GetComponent<Camera>();
            // Color goes to colorTexture and depth to depthTexture, and EdgeDetection later reads
            // depthTexture for its own passes.
            _camera.SetTargetBuffers(colorTexture.colorBuffer, depthTexture.depthBuffer);
            // Must run after _camera is assigned, since both helpers attach their command buffers
            // to it.
            SetDepthTextureToShader(depthTexture);
            BlitColorBuffer(_camera);
           
        }

        void SetDepthTextureToShader(RenderTexture depthTexture)
        {
            CommandBuffer commandBuffer = new CommandBuffer();
            commandBuffer.name = "Set depth texture";
            // Runs at AfterForwardOpaque, so the copy holds depth written by opaque geometry only.
            commandBuffer.CopyTexture(depthTexture, depthTextureReserve);
            commandBuffer.SetGlobalTexture("_DepthTexture", depthTextureReserve);
            _camera.AddCommandBuffer(CameraEvent.AfterForwardOpaque, commandBuffer);
            depthCommandBuffer = commandBuffer;
        }

        void BlitColorBuffer(Camera camera)
        {
            CommandBuffer commandBuffer = new CommandBuffer();
            commandBuffer.name = "Blit color buffer";
            commandBuffer.Blit(colorTexture, BuiltinRenderTextureType.None);
            camera.AddCommandBuffer(CameraEvent.BeforeImageEffects, commandBuffer);
            blitCommandBuffer = commandBuffer;
        }


        /// <summary>
        /// After a disable, _camera is still set but the command buffers are null, so this rebuilds
        /// exactly that case. On the first enable _camera is still null and Start runs normally.
        /// </summary>
        void OnEnable()
        {
            if (_camera != null && depthCommandBuffer == null)
            {
                Start();
            }
        }

        void OnDisable()
        {
            _camera.targetTexture = null;
            if (depthCommandBuffer != null)
            {
                // Each buffer is removed from the same camera event it was added to before being
                // released.
                _camera.RemoveCommandBuffer(CameraEvent.AfterForwardOpaque, depthCommandBuffer);
                depthCommandBuffer.Release();
                depthCommandBuffer = null;
            }

            if (blitCommandBuffer != null)
            {
                _camera.RemoveCommandBuffer(CameraEvent.BeforeImageEffects, blitCommandBuffer);
                blitCommandBuffer.Release();
                blitCommandBuffer = null;
            }

            if (colorTexture != null)
            {
                DestroyImmediate(colorTexture);
                colorTexture = null;
            }
            
     
            if (depthTexture != null)
            {
                DestroyImmediate(depthTexture);
                depthTexture = null;
            }
            
            if (depthTextureReserve != null)
            {
                DestroyImmediate(depthTextureReserve);
                depthTextureReserve = null;
            }
        }


    }
}
