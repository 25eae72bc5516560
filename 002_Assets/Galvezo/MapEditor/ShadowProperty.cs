/*
 * Holds serializable shadow values with their defaults. The nested Applier copies them into
 * components on a scene object named "ShadowCamera". ApplyToScene first finds and caches
 * ShadowMap, OrbitAttitude, ProjectionController and the child Projector's material. It then
 * writes each group of values only when its target was found, so a missing component just skips
 * that group. MapSettings stores these objects as presets, and ShadowSettings converts between
 * them and its own Inspector fields.
 */
using System;
using UnityEngine;
using Galvezo.Environment;

namespace Galvezo
{
    namespace MapEditor
    {
        /// <summary>
        /// 影の設定
        /// </summary>
        [Serializable]
        public class ShadowProperty
        {
            /// <summary>
            /// 影の設定をシーンに反映するクラス
            /// </summary>
            public class Applier
            {
                /// <summary>
                /// 影生成クラス
                /// </summary>
                ShadowMap shadowMap;

                /// <summary>
                /// 影用カメラの姿勢を操作するクラス
                /// </summary>
                OrbitAttitude lightAttitude;

                /// <summary>
                /// 影用カメラの射影を操作するスクリプト
                /// </summary>
                ProjectionController projectionController;

                /// <summary>
                /// 投影シャドウのマテリアルを操作する
                /// </summary>
                Material projectorMaterial;

                /// <summary>
                /// シーンに影の設定を反映する
                /// </summary>
                /// <param name="shadow">影の設定</param>
                public void ApplyToScene(ShadowProperty shadow)
                {
                    // The lookup runs before any write. References found once stay cached for the
                    // rest of this Applier's life.
                    AqcuireShadowSource();

                    if (shadowMap != null)
                    {
                        // softness becomes the ShadowMap's blurSpread, and transparency becomes
                        // its shadowTransparency.
                        shadowMap.blurSpread = shadow.softness;
                        shadowMap.shadowTransparency = shadow.transparency;
                    }

                    if (lightAttitude != null)
                    {
                        // The angle, its bias and the distance go to OrbitAttitude, which
                        // positions the shadow camera.
                        lightAttitude.angle = shadow.angle;
                        lightAttitude.angleBias = shadow.angleBias;
                        lightAttitude.distance = shadow.distance;
                    }

                    if (projectionController != null)
                    {
                        // All three projection values are written every time, whichever projection
                        // mode is chosen.
                        projectionController.orthographic     = shadow.orthographic;
                        projectionController.fieldOfView      = shadow.fieldOfView;
                        projectionController.orthographicSize = shadow.orthographicSize;
                    }

                    if (projectorMaterial != null)
                    {
                        // The shadow color is written to the projector material's "_Color"
                        // property.
                        projectorMaterial.SetColor("_Color", shadow.color);
                    }
                }

                /// <summary>
                /// 影に関係しているコンポーネントを取得する
                /// </summary>
                private void AqcuireShadowSource()
                {
                    // The search runs again only while shadowMap or lightAttitude is missing. Once
                    // both are found, a missing projectionController or material is never searched
                    // for again.
                    if (shadowMap == null || lightAttitude == null)
                    {
                        // GameObject.Find only returns active objects, so an inactive shadow
                        // camera leaves every reference null and no values are applied.
                        GameObject obj = GameObject.Find("ShadowCamera");

                        if (obj != null)
                        {
                            shadowMap = obj.GetComponent<ShadowMap>();
                            lightAttitude = obj.GetComponent<OrbitAttitude>();
                            projectionController = obj.GetComponent<ProjectionController>();

                            if (projectionController != null)
                            {
                                // SetupComponents is called each time the camera is looked up,
                                // before ApplyToScene writes any projection values.
                                projectionController.SetupComponents();
                            }

                            var projector = obj.GetComponentInChildren<Projector>();
                            this.projectorMaterial = projector.material;
                        }
                    }
                }
            }

            /// <summary>
            /// メインライトの回転角度
            /// </summary>
            public Vector2 angle = new Vector2(-50.0f, 30.0f);

            /// <summary>
            /// メインライトの回転角度のずらし
            /// </summary>
            public Vector2 angleBias = Vector2.zero;

            /// <summary>
            /// メインライトの影を作るカメラの注視点までの距離
            /// </summary>
            public float distance = 8.0f;

            /// <summary>
            /// 平行投影をする
            /// </summary>
            public bool orthographic = true;

            /// <summary>
            /// 頂点の画角
            /// </summary>
            public float fieldOfView = 60.0f;

            /// <summary>
            /// 平行投影の視野の高さ
            /// </summary>
            public float orthographicSize = 5.0f;

            /// <summary>
            /// ぼかしの大きさ
            /// </summary>
            public float softness = 1.0f;

            /// <summary>
            /// 影の色
            /// </summary>
            public Color color = Color.black;

            /// <summary>
            /// 影の濃さ(0.0~1.0)
            /// </summary>
            public float transparency = 0.5f;
        }
    }
}
