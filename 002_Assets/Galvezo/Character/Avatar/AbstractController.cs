/*
 * Base MonoBehaviour for a character. In Awake it creates an Avatar that holds model, motion and
 * shadow, and adds a Mover set up from playerHeight and playerRadius. Model and Motion forward to
 * the avatar. Each frame the Mover's ground hit is passed to the shadow. Subclasses that override
 * Awake, OnDestroy or Update must call the base versions.
 */
using UnityEngine;

using Galvezo.Character.Model;
using Galvezo.Character.Moving;

namespace Galvezo
{
    namespace Character
    {
        namespace Avatar
        {
            public abstract class AbstractController : MonoBehaviour, IController
            {
                public Avatar avatar;

                /// <summary>
                /// Copied into the Mover in Awake, so it must be set before then; later changes do
                /// not reach the Mover.
                /// </summary>
                public float playerHeight = 1.5f;

                public float playerRadius = 0.5f;

                /// <summary>
                /// モーデルデータ
                /// </summary>
                public IModel Model
                {
                    get
                    {
                        return avatar.Model;
                    }
                    set
                    {
                        avatar.Model = value;
                    }
                }

                /// <summary>
                /// モーション
                /// </summary>
                public Galvezo.Character.Animation.Motion Motion
                {
                    get
                    {
                        return avatar.Motion;
                    }
                    set
                    {
                        avatar.Motion = value;
                    }
                }

                /// <summary>
                /// 移動
                /// </summary>
                public Mover Mover { get; private set; }

                protected virtual void Awake()
                {
                    // Model, Motion and the shadow methods use this avatar, so they need Awake to
                    // have run first.
                    avatar = new Avatar();

                    // Adds a new Mover component each time Awake runs.
                    Mover = gameObject.AddComponent<Mover>();
                    Mover.Height = playerHeight;
                    Mover.Radius = playerRadius;
                    Mover.Mass = 10000;
                    Mover.LayerName = "Player";
                }

                protected virtual void OnDestroy()
                {
                    // Releases the avatar's motion and shadow when the object is destroyed.
                    avatar.Dispose();
                }

                /// <summary>
                /// 影を初期化する
                /// </summary>
                /// <param name="bounds">背景の境界線</param>
                public virtual void InitializeShadow(Galvezo.Environment.ShadowBounds bounds)
                {
                    // The first call creates the shadow, and later calls only retarget it to the
                    // current model.
                    avatar.InitializeShadow(bounds);
                }

                /// <summary>
                /// 影のターゲットモデルを変更する
                /// </summary>
                public void ApplyShadowTargetModel()
                {
                    // InitializeShadow must have run first, since Avatar uses the shadow without a
                    // null check.
                    avatar.ChangeShadowTarget();
                }

                protected virtual void Update()
                {
                    // Runs every frame; the shadow ignores it until InitializeShadow has created
                    // one.
                    avatar.UpdateShadow(Mover.HitGround);
                }
            }
        }
    }
}
