/*
 * Applies a full-screen image effect while keeping the highlight layers out of it. While the
 * component is enabled, those layers are removed from the main camera's culling mask.
 * OnRenderImage draws the source through the effect material into a temporary buffer that shares
 * the RenderTargetBuffer's depth, then has a hidden copy of this camera render only the highlight
 * layers on top before copying to the destination. Without a depth texture the image passes
 * through unchanged. Disabling destroys the helper camera and puts the layers back in the main
 * camera's mask.
 */
using UnityEngine;

namespace Galvezo.Effect
{
    using Camera = UnityEngine.Camera;

    [RequireComponent(typeof(Camera))]
    public class FilterAnimation : UnityStandardAssets.ImageEffects.ImageEffectBase
    {
        /// <summary>
        /// Sent to the material as _Fade every rendered frame, within the range 0 to 1.
        /// </summary>
        [SerializeField, Range(0.0f, 1.0f)]
        private float fade;
        
        /// <summary>
        /// 0以降の補正値
        /// </summary>
        public float Fade {
            get {
                return fade;
            }
            set {
                fade = value;
            }
        }
        
        /// <summary>
        /// 0でフィルターは0、1でフィルターは100%の割合が青となる
        /// </summary>
        [SerializeField, Range(0.0f, 1.0f)]
        private float fadeLimit = 1;
        [SerializeField, Range(0.0f, 1.0f)]
        private float attenuation = 1;

        /// <summary>
        /// キャラクターだけのカメラ
        /// </summary>
        [SerializeField]
        private LayerMask highlightLayers = 0;

        /// <summary>
        /// フィルターテクスチャ
        /// </summary>
        [SerializeField]
        private Texture filterTexture;

        /// <summary>
        /// メインカメラ
        /// </summary>
        private Camera mainCam;

        /// <summary>
        /// アタッチされているカメラ
        /// </summary>
        private Camera _camera;

        /// <summary>
        /// デプス確認用のカメラを格納しています。
        /// </summary>
        private GameObject highlightCam;

        /// <summary>
        /// Filled in Awake and used in OnRenderImage, so the property names are hashed only once.
        /// </summary>
        private int FilterTexPropertyID;
        private int FadePropertyID;
        private int FadeLimitPropertyID;
        private int AttenuationPropertyID;

        private void Awake() {
            FilterTexPropertyID = Shader.PropertyToID("_FilterTex");
            FadePropertyID = Shader.PropertyToID("_Fade");
            FadeLimitPropertyID = Shader.PropertyToID("_FadeLimit");
            AttenuationPropertyID = Shader.PropertyToID("_Attenuation");
        }

        protected override void Start() {
            base.Start();

            if (_camera == null) {
                _camera = GetComponent<Camera>();
            }
        }

        /// <summary>
        /// OnEnable runs before Start, so the camera is resolved here as well. Camera.main is
        /// captured at enable time, and later culling changes go to that camera.
        /// </summary>
        private void OnEnable() {
            if (_camera == null) {
                _camera = GetComponent<Camera>();
            }

            mainCam = Camera.main;
            SetHighlightLayersOnMainCamera(true);
        }

        protected override void OnDisable() {
            base.OnDisable();

            if (highlightCam != null) {
                DestroyImmediate(highlightCam);
                highlightCam = null;
            }

            SetHighlightLayersOnMainCamera(false);
        }

        /// <summary>
        /// Turning culling on clears the highlight bits and turning it off sets them. For example,
        /// mask 1111 with highlight 0100 becomes 1011, and restoring ORs the bits back to 1111.
        /// </summary>
        private void SetHighlightLayersOnMainCamera(bool cullOn) {
            if (mainCam == null) {
                return; //=> null guard
            }

            if (cullOn) {
                mainCam.cullingMask &= ~highlightLayers;
            } else {
                mainCam.cullingMask |= highlightLayers;
            }
        }

        /// <summary>
        /// ハイライト用カメラを取得します。
        /// </summary>
        /// <returns>ハイライト用カメラのインスタンス</returns>
        private Camera GetHighlightCamera() {
            // The name is derived from the attached camera, so an existing helper object with that
            // name is reused instead of a new one being created.
            if (highlightCam == null) {
                // アタッチ先カメラの名前にくっつける形でハイライトカメラの名前を生成します。
                string highlightCamName = "_" + _camera.name + "_highlightCam";
                GameObject go = GameObject.Find(highlightCamName);
                if (go == null) {
                    // 無い場合は生成します
                    highlightCam = new GameObject(highlightCamName, typeof(Camera));
                } else {
                    highlightCam = go;
                }
            }

            // DontSave keeps the helper out of saved scenes.
            highlightCam.hideFlags = HideFlags.DontSave;

            // このクラスを設置しているカメラのトランスフォーム情報をコピーします。
            highlightCam.transform.position = _camera.transform.position;
            highlightCam.transform.rotation = _camera.transform.rotation;
            highlightCam.transform.localScale = _camera.transform.localScale;

            // 新しいカメラに対して「もとのカメラ」の設定をコピーします。
            Camera cam = highlightCam.GetComponent<Camera>();
            // CopyFrom brings over every setting, including the culling mask, which OnRenderImage
            // then replaces with highlightLayers. The helper is disabled so it renders only
            // through the explicit Render call.
            cam.CopyFrom(_camera);
            cam.enabled = false; // (＊1)勝手に書き込まないようにしておく

            // Nothing is cleared, so the highlight layers draw over the filtered image.
            cam.clearFlags = CameraClearFlags.Nothing;

            return cam;
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination) {
            // Looked up on every rendered frame. A missing component or depth texture means a
            // plain copy.
            Galvezo.Environment.RenderTargetBuffer renderTargetBuffer = GetComponentInParent<Galvezo.Environment.RenderTargetBuffer>();
            RenderTexture depthBuffer = null;
            if (renderTargetBuffer != null) {
                depthBuffer = renderTargetBuffer.depthTexture;
            }

            if (depthBuffer == null) {
                Graphics.Blit(source, destination);
                return;
            }
            // Sized to the depth texture so its color buffer can be bound together with that depth
            // buffer.
            RenderTexture tmpBuffer = RenderTexture.GetTemporary(depthBuffer.width, depthBuffer.height, depthBuffer.depth);

            Graphics.SetRenderTarget(null);
            GL.Clear(true, true, Color.clear);

            // The four values are pushed every frame, so inspector or animation changes take
            // effect immediately.
            this.material.SetTexture(FilterTexPropertyID, filterTexture);
            this.material.SetFloat(FadePropertyID, fade);
            this.material.SetFloat(FadeLimitPropertyID, fadeLimit);
            this.material.SetFloat(AttenuationPropertyID, attenuation);


            // キャラクター通常方向描画
            Graphics.SetRenderTarget(tmpBuffer.colorBuffer, depthBuffer.depthBuffer);
            Graphics.Blit(source, tmpBuffer, this.material);

            // キャラクターだけ描画したカメラの描画
            Camera highlightCam = GetHighlightCamera();
            if (highlightCam != null) {
                highlightCam.cullingMask = highlightLayers;
                highlightCam.targetTexture = null;
                // Binding the temporary color buffer with the shared depth makes the highlight
                // layers depth-test against the scene already rendered. targetTexture is cleared
                // first so it does not take priority over these buffers.
                highlightCam.SetTargetBuffers(tmpBuffer.colorBuffer, depthBuffer.depthBuffer);
                highlightCam.Render();
            }

            Graphics.Blit(tmpBuffer, destination);
            // Each GetTemporary is paired with a release within the same frame.
            RenderTexture.ReleaseTemporary(tmpBuffer);
        }
    }
}
