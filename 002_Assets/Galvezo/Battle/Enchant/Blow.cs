/*
 * Drives a knockback. Construction registers with the broadcaster, raises the bind count and
 * IsBlow flag, and moves the mover each frame along an eased path from startPosition toward
 * targetPosition. It also schedules Finish for when the timer from updatable.ToTimer(duration)
 * emits. Every subscription goes into one CompositeDisposable, which Finish disposes before
 * undoing the state changes and unregistering. When an OwnController drives the character and a
 * sender is set, start and finish are reported through it. Subclasses change the motion and the
 * ending through StartToBlow, Finish, Cancel and OnFinish.
 */
using System;
using Galvezo.Character;
using Galvezo.Character.Animation;
using Galvezo.Character.Avatar;
using Galvezo.Character.Status;
using Galvezo.Scene.Action;
using Galvezo.UniRxExtension;
using Galvezo.Utility;
using UniRx;
using UnityEngine;

namespace Galvezo.Battle.Enchant {
    public class Blow : IEnchantService {
        private static readonly float blowEndMotionTime = 1f / 3f;
        private static readonly float blowEndFadeTime = 0.1f;

        public class Parameter {
            public ActionCharacter actionCharacter;
            public TimeSpan duration;
            public SolteRex.BlowType blowType;
            public Broadcaster broadcaster;
            public float startedAt;
            public Vector3 startPosition;
            public Vector3 targetPosition;
            public SolteRex.Action.ISender sender;
        }

        protected Blow.Parameter parameter;
        protected CompositeDisposable disposable;
        private bool isBlowDown;

        public Blow(Parameter param, IObservable<TimeSpan> updatable, bool isBlowDown) {
            this.isBlowDown = isBlowDown;
            this.parameter = param;
            // ブローサービスの登録
            parameter.broadcaster.Subscribe<Blow>(this);

            // アニメーションしている時間後に終了する
            disposable = new CompositeDisposable();

            // キャラクター状態の変更
            var state = parameter.actionCharacter.State;
            // The bind count raised here is lowered by DecrementAllBind, so the two must stay
            // paired on every exit path.
            state.IncrementAllBind();
            state.IsBlow.Value = true;

            // StartToBlow is virtual and runs while this constructor executes, so overrides see
            // parameter and disposable set but no fields assigned later in a subclass constructor.
            StartToBlow();

            var mover = parameter.actionCharacter.Controller.Mover;
            // The two AddTo calls end the subscription when Finish disposes the composite or when
            // the mover's GameObject is destroyed, whichever comes first.
            updatable.ToTimer(parameter.duration)
                .Subscribe(Finish)
                .AddTo(disposable)
                .AddTo(mover.gameObject);

            // 自分のキャラクターがブローしたことを送信する
            if (parameter.actionCharacter.Controller is OwnController && parameter.sender != null) {
                parameter.sender.SendBlowStartedByClient(null);
            }

            // ブロー中モーションの追加
            if (!isBlowDown) {
                // Blow-downs skip this block. Example: a duration of 0.8 s gives a loop clip of
                // about 0.467 s. "motion_damage" then plays over the last 1/3 s with a 0.1 s fade
                // and ends with the blow.
                var damageStartTime = parameter.duration - TimeSpan.FromSeconds(blowEndMotionTime);
                parameter.actionCharacter.Controller.Motion.CrossFade("motion_damage_loop", damageStartTime, TimeSpan.FromSeconds(0), 1f);
                Observable.Timer(damageStartTime)
                    .Subscribe(_ => {
                        parameter.actionCharacter.Controller.Motion.CrossFade("motion_damage", TimeSpan.FromSeconds(blowEndMotionTime), TimeSpan.FromSeconds(blowEndFadeTime), 1f);
                    })
                    .AddTo(disposable)
                    .AddTo(mover.gameObject);
            }
        }

        protected virtual void StartToBlow() {
            // 移動
            var mover = parameter.actionCharacter.Controller.Mover;
            var duration = (float)parameter.duration.TotalSeconds;
            var direction = (parameter.targetPosition - parameter.startPosition).normalized;//目的地に向かう方向
            var changeValue = (parameter.targetPosition - parameter.startPosition).magnitude; // 移動量

            // 即時に移動量を加算
            var diff = 0f;
            // The rate is elapsed time over duration, so a blow that began earlier jumps ahead at
            // once. Example: duration 0.8 s, 0.2 s elapsed and a 1.3-unit Linear path give rate
            // 0.25 and an offset of 0.325. Unlike the per-frame step, this rate is not clamped.
            var rate = (Time.time - parameter.startedAt) / duration;
            switch (parameter.blowType) {
                case SolteRex.BlowType.EaseIn:
                    diff = LeanTween.easeInQuart(0, changeValue, rate);
                    break;
                case SolteRex.BlowType.EaseOut:
                    diff = LeanTween.easeOutExpo(0, changeValue, rate);
                    break;
                case SolteRex.BlowType.EaseInOut:
                    diff = LeanTween.easeInOutCirc(0, changeValue, rate);
                    break;
                case SolteRex.BlowType.Linear:
                // Any blow type not listed interpolates linearly.
                default:
                    diff = LeanTween.linear(0, changeValue, rate);
                    break;
            }
            mover.RepositionImmediate(parameter.startPosition + diff * direction);

            // フレームごとに移動量を加算
            var lastDiff = diff;
            Observable.EveryUpdate()
                .Subscribe(_ => {
                    var diff2 = 0f;
                    // Clamping keeps diff2 on the path. After duration it stays at changeValue, so
                    // the computed speed is zero for as long as this subscription lives.
                    var currTime = Mathf.Clamp(Time.time - parameter.startedAt, 0, duration);
                    switch (parameter.blowType) {
                        case SolteRex.BlowType.EaseIn:
                            diff2 = LeanTween.easeInQuart(0, changeValue, currTime / duration);
                            break;
                        case SolteRex.BlowType.EaseOut:
                            diff2 = LeanTween.easeOutExpo(0, changeValue, currTime / duration);
                            break;
                        case SolteRex.BlowType.EaseInOut:
                            diff2 = LeanTween.easeInOutCirc(0, changeValue, currTime / duration);
                            break;
                        case SolteRex.BlowType.Linear:
                        default:
                            diff2 = LeanTween.linear(0, changeValue, currTime / duration);
                            break;
                    }
                    // This is the yaw of the reversed travel direction, so the character faces
                    // back toward where the blow came from while it slides away.
                    var targetAngle = UnityEngine.Mathf.Atan2(-direction.x, -direction.z) * UnityEngine.Mathf.Rad2Deg;
                    // Speed is the eased distance gained since last frame divided by deltaTime;
                    // e.g. 0.05 units in a 1/60 s frame gives 3 units per second.
                    var velocity = (diff2 - lastDiff) * direction / Time.deltaTime;
                    mover.MoveWithBlow(direction, targetAngle, velocity.magnitude);
                    lastDiff = diff2;

                    mover.ReangleImmediate(targetAngle);
                })
                .AddTo(disposable)
                .AddTo(mover.gameObject);

            // 衝突レイヤーを設定する
            parameter.actionCharacter.State.CollisionLayer.SetNonCollidedLayer();
        }

        /// <summary>
        /// The duration argument is not read, so every caller gets the same teardown.
        /// </summary>
        public virtual void Finish(TimeSpan duration) {
            if (disposable != null && !disposable.IsDisposed) {
                disposable.Dispose();
            }

            // ブローサービスの登録解除
            parameter.broadcaster.Unsubscribe<Blow>(this);

            // 状態の変更
            var state = parameter.actionCharacter.State;
            // The null checks let the state reset be skipped when the character's state or
            // controller is gone.
            if (state != null) {
                state.IsBlow.Value = false;

                // アニメーション遷移
                var controller = parameter.actionCharacter.Controller;
                if (controller != null) {
                    controller.Mover.StopWithSkill();
                }

                state.DecrementAllBind();
                // Restores the layer changed by StartToBlow, but only when CollisionLayer.State is
                // set.
                if (state.CollisionLayer.State) {
                    state.CollisionLayer.SetOriginalLayer();
                }
            }

            OnFinish();
        }

        /// <summary>
        /// Runs the full Finish path; the TimeSpan.MaxValue argument has no effect there.
        /// </summary>
        public virtual void Cancel() {
            //ブローになっていないケース
            Finish(TimeSpan.MaxValue);
        }

        /// <summary>
        /// Kept separate so BlowDown can send the finish report without Blow's teardown.
        /// </summary>
        protected virtual void OnFinish() {
            // 自分のキャラクターがブローしたことを送信する
            if (parameter.actionCharacter.Controller is OwnController && parameter.sender != null) {
                parameter.sender.SendBlowFinishedByClient(null);
            }
        }
    }
}
