/*
 * An edit-mode component that shows shadow values in the Inspector and pushes them into the scene
 * through a ShadowProperty.Applier that is created on first use. Values come in through
 * SetProperty and go out through GetProperty as a new ShadowProperty. Enabling the component,
 * editing it in the Inspector and calling SetProperty all end in Apply, which rebuilds a
 * ShadowProperty from the fields and applies it. With ExecuteInEditMode, OnEnable also runs in the
 * editor, so the shadow camera updates without entering Play mode.
 */
using UnityEngine;

namespace Galvezo
{
    namespace MapEditor
    {
        /// <summary>
        /// 影の設定
        /// </summary>
        [ExecuteInEditMode]
        public class ShadowSettings : MonoBehaviour
        {
            /// <summary>
            /// 適応者
            /// </summary>
            ShadowProperty.Applier applier;

            /// <summary>
            /// メインライトの回転角度
            /// </summary>
            [SerializeField]
            Vector2 angle = new Vector2(-50.0f, 30.0f);

            /// <summary>
            /// メインライトの回転角度のずらし
            /// </summary>
            [SerializeField]
            Vector2 angleBias = Vector2.zero;

            /// <summary>
            /// メインライトの影を作るカメラの注視点までの距離
            /// </summary>
            [SerializeField]
            float distance = 8.0f;

            /// <summary>
            /// 平行投影をする
            /// </summary>
            [SerializeField]
            bool orthographic = true;

            /// <summary>
            /// 頂点の画角
            /// </summary>
            [SerializeField]
            float fieldOfView = 60.0f;

            /// <summary>
            /// 平行投影の視野の高さ
            /// </summary>
            [SerializeField]
            float orthographicSize = 5.0f;

            /// <summary>
            /// ぼかしの大きさ
            /// </summary>
            [SerializeField]
            float softness = 0.25f;

            /// <summary>
            /// 影の色
            /// </summary>
            [SerializeField]
            Color color = Color.black;

            /// <summary>
            /// 影の濃さ(0.0~1.0)
            /// </summary>
            [SerializeField]
            float transparency = 0.5f;
            
            /// <summary>
            /// プロパティを指定して編集
            /// </summary>
            /// <param name="property">影の設定群</param>
            public void SetProperty(ShadowProperty property)
            {
                // The nine values are copied one field at a time. A field added to ShadowProperty
                // must also be added here and in GetProperty.
                angle               = property.angle;
                angleBias           = property.angleBias;
                distance            = property.distance;
                orthographic        = property.orthographic;
                fieldOfView         = property.fieldOfView;
                orthographicSize    = property.orthographicSize;
                softness            = property.softness;
                color               = property.color;
                transparency        = property.transparency;

                // The new values are applied at once so the scene matches the component.
                Apply();
            }

            /// <summary>
            /// プロパティを取得
            /// </summary>
            /// <returns>影の設定群</returns>
            public ShadowProperty GetProperty()
            {
                // A new object is built on every call, so changing the result does not change this
                // component.
                return new ShadowProperty()
                {
                    angle               = angle,
                    angleBias           = angleBias,
                    distance            = distance,
                    orthographic        = orthographic,
                    fieldOfView         = fieldOfView,
                    orthographicSize    = orthographicSize,
                    softness            = softness,
                    color               = color,
                    transparency        = transparency,
                };
            }

            private void OnEnable()
            {
                Apply();
            }

            /// <summary>
            /// Unity calls OnValidate in the editor when a serialized value changes, so shadow
            /// edits show up live.
            /// </summary>
            private void OnValidate()
            {
                // Inspector上で値が変更された時
                Apply();
            }

            private void Apply()
            {
                // The applier is created on first use and then reused by every later Apply.
                if (applier == null)
                {
                    applier = new ShadowProperty.Applier();
                }

                applier.ApplyToScene(GetProperty());
            }

        }
    }
}
