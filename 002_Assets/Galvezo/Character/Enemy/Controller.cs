/*
 * Drives an enemy character's scene object: it owns a Mover component, a model and a motion, and
 * reports its position to listeners. Awake builds these with default capsule sizes and starts
 * watching the transform, so every position change raises onUpdatePosition with a raised point.
 * Initialize, SetEnemyType and InitializeShadow configure the enemy after creation. Die runs the
 * death sequence and calls back after the death motion time, and OnDestroy raises onRemove and
 * releases the shadow, motion and position subscription.
 */
using System;

using UniRx;
using UniRx.Triggers;
using UnityEngine;

using Galvezo.Character.Animation;
using Galvezo.Character.Avatar;
using Galvezo.Character.Model;
using Galvezo.Character.Moving;
using Galvezo.Effect;
using Galvezo.Environment;
using Galvezo.Scene.Action;

namespace Galvezo.Character.Enemy {
    public class Controller : MonoBehaviour, Scene.Action.Indication.IIndicated, IController {
        /// <summary>
        /// Both events start with an empty handler, so raising them needs no null check.
        /// </summary>
        public event Action<UnityEngine.Vector3> onUpdatePosition = (UnityEngine.Vector3 pos) => {};
        public event Action onRemove = () => {};

        private IDisposable onUpdatePositionDisposable;
        private Shadow shadow;

        public const float EnemyDefaultHeight = 1.5f;
        public const float EnemyDefaultRadius = 0.5f;

        public IModel Model { get; set; }
        public Animation.Motion Motion { get; set; }
        public Mover Mover { get; private set; }

        public void SetEnemyType(EnemyShapeSetting shape) {
            // Capsule size comes from the shape setting; for example top 2.0, bottom 0.2 and
            // diameter 1.2 give height 1.8 and radius 0.6. A mass of 10000000 when pushOut is
            // false makes the body barely move when other rigidbodies push it.
            Mover.Height = shape.hitShapeTop - shape.hitShapeBottom;
            Mover.Radius = shape.hitShapeDiameter / 2;
            Mover.characterRigidbody.mass = shape.pushOut ? 1f : 10000000f;
        }

        public void Die(string enemyId, EnemyCharacter enemy, BattleBroadcaster broadcaster, Action<string> onFinish) {
            Mover.Stop();

            var appearance = Locator.Instance.Enemy.GetOrDefaultAppearance(enemyId);

            Motion.Freezing = true;

            Battle.Enchant.BlowDown mot = null;

            // A blow already in progress is reused as the death motion only if it is still blowing
            // or down; otherwise the blow is cancelled and a fresh death direction is started with
            // the appearance's dead play time.
            if (enemy.State.IsBlow.Value) {
                mot = broadcaster.GetEnchantedBlowDown(enemy.InstanceID);
                if (mot == null || !mot.IsBlowingOrDown) {
                    broadcaster.CancelBlow(enemy.InstanceID);
                    mot = null;
                }
            }

            if (mot == null) {
                mot = Battle.Enchant.BlowDown.StartDeadDirection(broadcaster, enemy, TimeSpan.FromSeconds(appearance.motionDeadPlayTime));
            }

            if (!string.IsNullOrEmpty(appearance.effectDead)) {
                Generator.Generate(appearance.effectDead, Generator.FixedEffectRoot, transform.position, Quaternion.identity);
            }

            // The timer is tied to this component with AddTo, so destroying the enemy before the
            // death motion ends means onFinish is not called.
            Observable
                .Timer(mot.DeadDirectionPlayTime)
                .Subscribe(time => {
                    onFinish(appearance.effectDisappear);
                })
                .AddTo(this);
            
            // The capsule collider is turned off so the dying enemy stops taking part in
            // collisions; an object without one is skipped.
            var col = GetComponent<CapsuleCollider>();
            if (col != null) {
                col.enabled = false;
            }
        }

        protected void Awake() {
            this.Model = new Avatar.Model();
            this.Motion = new Animation.Motion();
            // Mover is added as a component at runtime, so it is null until Awake has run, and
            // SetEnemyType, Initialize and SetTurnSpeed must come after it.
            this.Mover = gameObject.AddComponent<Mover>();
            this.Mover.Height = Controller.EnemyDefaultHeight;
            this.Mover.Radius = Controller.EnemyDefaultRadius;
            this.Mover.LayerName = "Enemy";
            this.Mover.Mass = 1f;
            // ObserveEveryValueChanged checks the position each frame and emits only when it has
            // changed.
            onUpdatePositionDisposable = transform
                .ObserveEveryValueChanged(x => x.position)
                .Subscribe(OnUpdatePosition)
                .AddTo(this);
        }

        void OnDestroy() {
            // onRemove is raised before the subscription, shadow and motion are released.
            onRemove();
            onUpdatePositionDisposable.Dispose();
            if (shadow != null) {
                shadow.Destroy();
            }
            if (Motion != null) {
                Motion.Dispose();
            }
        }

        void OnUpdatePosition(UnityEngine.Vector3 pos) {
            
            var p = pos;
            // The reported point is 0.75 units above the transform: a position of (2, 0, 3) is
            // sent as (2, 0.75, 3).
            p.y += 0.75f;
            onUpdatePosition(p);
        }

        public void Initialize(UnityEngine.Vector3 position, float angle, Action<UnityEngine.Vector3> onChangeVelocity) {
            transform.localPosition = position;
            transform.localEulerAngles = UnityEngine.Vector3.up * angle;
            // The handler is called once right away with the current velocity so the listener
            // starts in step, then again each time the running velocity changes.
            Mover.onChangeRunningVelocity += onChangeVelocity;
            onChangeVelocity(Mover.Velocity);
        }

        public void InitializeShadow() {
            // Uses whatever Model is set at call time and the ShadowBounds component, which is
            // null if the object has none; the shadow is destroyed in OnDestroy.
            shadow = new Shadow();
            var bounds = GetComponent<ShadowBounds>();
            shadow.Initialize(Model, bounds);
        }

        public void SetTurnSpeed(float speed) {
            Mover.TurnSpeed = speed;
        }
    }
}
