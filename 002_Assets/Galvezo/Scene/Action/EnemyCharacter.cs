/*
 * Builds and owns the client-side form of one enemy. The constructor creates a named GameObject
 * with an enemy controller, state, status and logical collision, and keeps a model loader.
 * LoadModel swaps in the loaded model and motion; if the enemy has already died by then, it starts
 * the blow motion. Die records the death time and hands over to the controller's death sequence,
 * whose callback disposes the enemy once its state is marked down.
 */
using System;
using System.Collections.Generic;
using Galvezo.Battle.Skill;
using Galvezo.Character;
using Galvezo.Character.Animation;
using Galvezo.Character.Enemy;
using Galvezo.Character.Model;
using Galvezo.Character.Moving;
using Galvezo.Character.Status;
using Galvezo.Effect;
using Galvezo.Effect.Damage;
using Galvezo.Generic.Enemy;
using Galvezo.Scene.Action.DirectionUI;
using Galvezo.UI.Battle;
using Galvezo.Utility;
using SolteRex;
using SolteRex.Action;
using UniRx;
using UnityEngine;
using EnemyController = Galvezo.Character.Enemy.Controller;
using CharacterStatus = Galvezo.Character.Status.CharacterStatus;

namespace Galvezo.Scene.Action
{
    public class EnemyCharacter : IOverheadUIHolder
    {
        public EnemyCharacter(string instanceID,
                              string enemyID,
                              Vector3 position, float angle,
                              IdentificationFriendOrFoe identification,
                              EnemyShapeSetting shapeSetting)
        {
            InstanceID = instanceID;
            EnemyID = enemyID;
            Identification = identification;

            var obj = new GameObject("Enemy_" + InstanceID);
            // The root GameObject also serves as the anchor for overhead UI.
            OverheadUIOrigin = obj.transform;

            SkillInstances = new List<SkillInstanceID>();
            SkillLaunchInstances = new List<SkillLaunchInstanceID>();

            // Must run before the state wiring below, which reads Controller.Model and
            // Controller.Mover.
            AttachController(obj, EnemyID, position, angle, shapeSetting);
            State = new CharacterState();
            Status = new CharacterStatus();
            ResistibleIds = new ReactiveCollection<string>();
            State.RunSpeedMultiplier.Subscribe((multiplier) =>
            {
                Controller.Motion.RunSpeedMultiplier = multiplier;
            });
            State.ImmuneEffect.SetTarget(Controller.Model);
            State.CollisionLayer = new CollisionLayer(Controller.Mover, CollisionLayers.EnemyOriginalLayerName,
                                                      CollisionLayers.EnemyNonCollidedLayerName);

            logicalCollision = Controller.Mover.gameObject.AddComponent<LogicalCollision>();
            // The Identification setter ran while logicalCollision was still null and so skipped
            // it, which is why the value is copied here.
            logicalCollision.Identification = Identification;

            modelLoader = new ModelLoader(obj.transform);
        }

        public CharacterStatus Status { get; private set; }

        public CharacterState State { get; private set; }

        public string InstanceID { get; private set; }

        public string EnemyID { get; private set; }

        public IdentificationFriendOrFoe Identification
        {
            get { return identification; }
            private set
            {
                if (logicalCollision != null)
                {
                    logicalCollision.Identification = value;
                }
                identification = value;
            }
        }

        public EnemyController Controller { get; private set; }

        public List<SkillInstanceID> SkillInstances { get; private set; }

        public List<SkillLaunchInstanceID> SkillLaunchInstances { get; private set; }

        public Transform OverheadUIOrigin { get; private set; }

        public ReactiveCollection<string> ResistibleIds { get; private set; }

        public bool IsDead
        {
            // deadTime stays 0 until Die stores Time.time, so any non-zero value marks the enemy
            // as dead.
            get { return deadTime != 0f; }
        }

        private IdentificationFriendOrFoe identification;

        private float deadTime;

        private ModelLoader modelLoader;
        private IDisposable loadingModel;

        private LogicalCollision logicalCollision;

        /// <summary>
        /// Releases the model loader and destroys the enemy's GameObject. Called from the death
        /// callback and from EnemyConnection.Dispose.
        /// </summary>
        public void Dispose()
        {
            modelLoader.Dispose();
            GameObject.Destroy(Controller.gameObject);
        }

        /// <summary>
        /// 敵の死亡通知
        /// </summary>
        public void Die(BattleBroadcaster broadcaster)
        {
            // Without a controller there is nothing to animate, and deadTime stays 0, so IsDead
            // remains false.
            if (Controller == null)
            {
                return;
            }

            deadTime = Time.time;

            // The callback disposes the enemy only if IsDown was set beforehand; otherwise the
            // GameObject stays in the scene.
            Controller.Die(EnemyID, this, broadcaster, disappearEffect =>
            {
                if (!State.IsDown.Value)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(disappearEffect))
                {
                    Generator.Generate(disappearEffect, Generator.FixedEffectRoot, Controller.transform.position, Quaternion.identity, 1f);
                }

                Dispose();
            });
        }

        private void AttachController(GameObject obj,
                                      string enemyType,
                                      Vector3 position, float angle,
                                      EnemyShapeSetting shapeSetting)
        {
            Controller = obj.AddComponent<EnemyController>();
            // UpdateMovingMotion becomes the controller's velocity callback, which drives the run
            // animation speed.
            Controller.Initialize(position, angle, UpdateMovingMotion);
            Controller.SetEnemyType(shapeSetting);
            var pos = Controller.transform.position;
            pos.y += Controller.Mover.Height / 2;
        }

        /// <summary>
        /// モデルを読み込む
        /// </summary>
        /// <param name="finish">string：enemyのInstanceID、GameObject：生成したオブジェクト</param>
        public void LoadModel(string modelName, Dictionary<string,string> motions, Action<string, GameObject> finish)
        {
            modelLoader.LoadModel(new CharacterSource { BaseModel = modelName, Motions = motions },
                (model, motion) =>
            {
                // A reload replaces any earlier model and motion, releasing them first so only one
                // set stays attached.
                if (Controller.Model != null)
                {
                    Controller.Model.DestroyBaseModel();
                    Controller.Model = null;
                }

                if (Controller.Motion != null)
                {
                    Controller.Motion.Dispose();
                    Controller.Motion = null;
                }

                Controller.Model = model;
                Controller.Model.SetRendererEnabled(true);
                Controller.Motion = motion;

                var appearance = Singleton<Locator>.Instance.Enemy.GetOrDefaultAppearance(EnemyID);
                // Handles an enemy that died while its model was loading: it goes straight into
                // the blow motion. loopLength is the time since death; for example, dying at 10.0
                // s and loading at 12.5 s gives 2.5 s.
                if (IsDead && !string.IsNullOrEmpty(appearance.motionBlow))
                {
                    Controller.Motion.Freezing = false;
                    var loopLength = TimeSpan.FromSeconds(Time.time - deadTime);
                    Controller.Motion.CrossFade(appearance.motionBlow, TimeSpan.MaxValue, TimeSpan.Zero, loopLength, 1f);
                }

                Controller.InitializeShadow();
                
                // finish gets the instance ID and the controller's GameObject, which
                // EnemyConnection uses for targeting and the overhead UI.
                finish(InstanceID, Controller.gameObject);
            });
        }

        private void UpdateMovingMotion(Vector3 velocity)
        {
            // Example: a velocity of (3, 0, 4) sets a run speed of 5.
            if (Controller != null)
            {
                Controller.Motion.SetRunSpeed(velocity.magnitude);
            }
        }
    }
}
