/*
 * Holds one character's model, motion and shadow. The constructor makes a default Model and
 * Motion, while the shadow is created later by InitializeShadow and bound to the current model and
 * bounds. After a model swap, ChangeShadowTarget points it at the new model. Dispose releases
 * motion and shadow but leaves the model alone.
 */
using System;
using UnityEngine;

using Galvezo.Character.Model;
using Galvezo.Environment;

namespace Galvezo
{
    namespace Character
    {
        namespace Avatar
        {
            public class Avatar : IDisposable
            {
                public Avatar()
                {
                    Model = new Model();
                    Motion = new Galvezo.Character.Animation.Motion();
                }

                /// <summary>
                /// モーデルデータ
                /// </summary>
                /// <value>The model.</value>
                public IModel Model { get; set; }

                /// <summary>
                /// モーション
                /// </summary>
                public Galvezo.Character.Animation.Motion Motion { get; set; }

                /// <summary>
                /// 影
                /// </summary>
                public Shadow Shadow { get; set; }

                /// <summary>
                /// 各要素を削除
                /// </summary>
                public void Dispose()
                {
                    // Motion can be null after AvatarModelLoader has swapped it out.
                    if (Motion != null)
                    {
                        Motion.Dispose();
                    }

                    if (Shadow != null)
                    {
                        Shadow.Destroy();
                    }
                }

                /// <summary>
                /// 影を初期化する
                /// </summary>
                /// <param name="bounds">地形の境界線</param>
                public void InitializeShadow(ShadowBounds bounds)
                {
                    // On a second call the bounds are ignored and only the target model changes.
                    if (Shadow == null)
                    {
                        Shadow = new Shadow();
                        Shadow.Initialize(Model, bounds);
                    }
                    else
                    {
                        ChangeShadowTarget();
                    }
                }

                /// <summary>
                /// 影のターゲットモデルを変更する
                /// </summary>
                public void ChangeShadowTarget()
                {
                    // Throws if Shadow is null, so InitializeShadow must have run first.
                    Shadow.SetTargetModel(Model);
                }

                /// <summary>
                /// 影の更新
                /// </summary>
                /// <param name="hitGround">HIT地面</param>
                public void UpdateShadow(RaycastHit hitGround)
                {
                    // The null check lets this run every frame before a shadow exists.
                    if (Shadow != null)
                    {
                        Shadow.Update(hitGround);
                    }
                }
            }
        }
    }
}
