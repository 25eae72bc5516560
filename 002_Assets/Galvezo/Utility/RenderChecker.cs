/*
 * Checks each frame whether this object's position lies in front of a camera and exposes the
 * result as a reactive boolean. RenderCamera starts as Camera.main and can be replaced later.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Galvezo.Utility
{
    using Camera = UnityEngine.Camera;
    /// <summary>
    /// レンダリングのチェッカー
    /// </summary>
    public class RenderChecker : MonoBehaviour
    {
        /// <summary>
        /// レンダリングのカメラ取得
        /// </summary>
        public Camera RenderCamera { get; set; }

        /// <summary>
        /// オブジェクトのレンダリング可否情報取得
        /// </summary>
        public ReadOnlyReactiveProperty<bool> WillRenderObject
        {
            get
            {
                // The read-only wrapper is built once, on first access, and reused, so all readers
                // share one view of the same property.
                if (readOnlyWillRenderObject == null)
                {
                    readOnlyWillRenderObject = willRenderObject.ToReadOnlyReactiveProperty();
                }

                return readOnlyWillRenderObject;
            }
        }
        private ReadOnlyReactiveProperty<bool> readOnlyWillRenderObject;
        private BoolReactiveProperty willRenderObject = new BoolReactiveProperty();

        private void Awake()
        {
            this.RenderCamera = Camera.main;

            this.UpdateAsObservable().Subscribe(
                _ =>
                {
                    var myPos = transform.position;
                    var rendPos = this.RenderCamera.projectionMatrix * this.RenderCamera.worldToCameraMatrix * new Vector4(myPos.x, myPos.y, myPos.z, 1.0f);
                    // For a perspective camera, clip-space w is the depth in front of the camera,
                    // so this tests only which side of the camera the point is on, not whether it
                    // is inside the view. For an orthographic camera w is 1, so the value stays
                    // true.
                    this.willRenderObject.Value = 0.0f <= rendPos.w;
                }
            );
        }
    }
}
