/*
 * A blow that ends with the character lying down. It reuses Blow's movement with the "motion_blow"
 * clip. Its Finish only stops the mover, clears IsBlow and restores the collision layer, then
 * starts a down phase of downDuration. Finalize runs when that phase ends or on Cancel; it lowers
 * the bind count, disposes every subscription and unregisters. The static StartDeadDirection
 * overloads build an 800 ms linear knockback 1.3 units behind the character for death scenes,
 * registered in the battle's blow list under the player or enemy ID.
 */
using System;
using Galvezo.Character.Animation;
using Galvezo.Character.Status;
using Galvezo.Scene.Action;
using Galvezo.UniRxExtension;
using Galvezo.Utility;
using UniRx;
using UnityEngine;

namespace Galvezo.Battle.Enchant {
    /// <summary>
    /// ブローダウンのサービス
    /// </summary>
    public class BlowDown : Blow {
        /// <summary>
        /// Down phase for player deaths; enemy deaths pass their own length.
        /// </summary>
        public static readonly TimeSpan DownDurationDead = TimeSpan.FromMilliseconds(700);

        private const float ToBlowFadeSecond = 0.2f;
        private const float ToWakeUpFadeSecond = 0.3f;

        private TimeSpan downDuration;
        public readonly bool asPlayDirection;

        /// <summary>
        /// Passing isBlowDown true makes the base skip its damage clips. asPlayDirection true marks
        /// a death scene, which skips the wake-up clip.
        /// </summary>
        public BlowDown(Blow.Parameter param, TimeSpan downDuration, bool asPlayDirection,
            IObservable<TimeSpan> updatable)
            : base(param, updatable, true) {
            this.downDuration = downDuration;
            this.asPlayDirection = asPlayDirection;

            // ブローの開始
            this.IsBlowingOrDown = true;
        }

        /// <summary>
        /// 死亡演出時のブローダウンを開始する
        /// </summary>
        /// <param name="battleBroadcaster">バトル制御のブロードキャスター</param>
        /// <param name="player">プレイヤーキャラクター</param>
        /// <returns>死亡演出用ブローダウンのインスタンス</returns>
        public static BlowDown StartDeadDirection(BattleBroadcaster battleBroadcaster, PlayerCharacter player) {
            // Each call adds a fresh broadcaster even when the same player ID already has one,
            // which the duplicate-key list allows.
            var broadcaster = battleBroadcaster.BlowBroadcasterList.CreateItem(player.PlayerID.Value);
            var actionCharacter =
                new ActionCharacter(player.Controller, player.State, player.Status, player.Identification);
            var directionParam = GetParameterForDead(broadcaster, actionCharacter, player.Controller.Mover.transform);
            return StartDeadDirectionInternal(battleBroadcaster, directionParam, DownDurationDead);
        }

        /// <summary>
        /// 死亡演出時のブローダウンを開始する
        /// </summary>
        /// <param name="battleBroadcaster">バトル制御のブロードキャスター</param>
        /// <param name="enemy">敵キャラクター</param>
        /// <returns>死亡演出用ブローダウンのインスタンス</returns>
        public static BlowDown StartDeadDirection(BattleBroadcaster battleBroadcaster, EnemyCharacter enemy, TimeSpan deadDownDuration) {
            var broadcaster = battleBroadcaster.BlowBroadcasterList.CreateItem(enemy.EnemyID);
            var actionCharacter = new ActionCharacter(enemy.Controller, enemy.State, enemy.Status, enemy.Identification);
            var directionParam = GetParameterForDead(broadcaster, actionCharacter, enemy.Controller.Mover.transform);
            return StartDeadDirectionInternal(battleBroadcaster, directionParam, deadDownDuration);
        }

        /// <summary>
        /// 死亡演出時のブローダウン開始の内部処理
        /// </summary>
        /// <param name="battleBroadcaster">バトル制御のブロードキャスター</param>
        /// <param name="param">ブロー演出で使用するパラメータ</param>
        /// <returns>死亡演出用ブローダウンのインスタンス</returns>
        private static BlowDown StartDeadDirectionInternal(BattleBroadcaster battleBroadcaster, Parameter param, TimeSpan deadDownDuration) {
            // Each tick of the battle's Updatable becomes the time elapsed since param.startedAt,
            // and that stream goes to the base constructor's ToTimer together with duration.
            var updatable = battleBroadcaster.Updatable.Select(unit => TimeSpan.FromSeconds(Time.time - param.startedAt));
            return new BlowDown(param, deadDownDuration, true, updatable);
        }

        /// <summary>
        /// 死亡演出のブロー演出に使用するパラメータを取得する
        /// </summary>
        /// <param name="broadcaster">演出を行っているキャラクターのブローダウン情報</param>
        /// <param name="actionCharacter">ブローを受けるキャラクター</param>
        /// <param name="transform">ブローを受けるキャラクターのトランスフォーム</param>
        /// <returns>ブロー演出用のパラメータ</returns>
        private static Parameter GetParameterForDead(Broadcaster broadcaster, ActionCharacter actionCharacter, Transform transform) {
            var param = new Parameter();
            // Negating forward sends the character straight backward; e.g. facing +Z at the origin
            // gives a target of (0, 0, -1.3).
            var direction = -1 * transform.forward; // キャラクターの背後に吹き飛ばす
            param.actionCharacter = actionCharacter;
            param.blowType = SolteRex.BlowType.Linear;
            param.broadcaster = broadcaster;
            param.duration = TimeSpan.FromMilliseconds(800);
            // Because startedAt is now, StartToBlow's immediate offset begins at zero.
            param.startedAt = Time.time;
            param.startPosition = transform.position;
            param.targetPosition = param.startPosition + direction.normalized * 1.3f;
            return param;
        }

        public TimeSpan DeadDirectionPlayTime {
            get {
                TimeSpan time = new TimeSpan();
                // Blow time plus down time; for a player death that is 800 ms + 700 ms = 1500 ms.
                time += parameter.duration + downDuration;
                return time;
            }
        }

        public bool IsBlowingOrDown { get; private set; }

        /// <summary>
        /// Runs inside the base constructor, before this class's constructor body, so it may rely
        /// only on parameter.
        /// </summary>
        protected override void StartToBlow() {
            base.StartToBlow();

            // アニメーション追加
            parameter.actionCharacter.Controller.Motion.CrossFade(
                 "motion_blow", Galvezo.Character.Animation.Motion.infinityDuration, TimeSpan.FromSeconds(ToBlowFadeSecond), 1f);
        }

        /// <summary>
        /// Unlike Blow.Finish, this disposes and unregisters nothing and keeps the bind count
        /// raised; Finalize does those after the down phase. The per-frame movement subscription
        /// keeps running meanwhile, but with time clamped to duration its speed is zero.
        /// </summary>
        public override void Finish(TimeSpan duration) {
            var state = parameter.actionCharacter.State;
            if (state != null) {
                // キャラクター状態変更
                state.IsBlow.Value = false;
                var controller = parameter.actionCharacter.Controller;
                if (controller != null)
                {
                    controller.Mover.Stop(true, false, false);
                }

                // キャラクター衝突レイヤーを戻す
                if (state.CollisionLayer.State) {
                    state.CollisionLayer.SetOriginalLayer();
                }
            }

            Down();
            OnFinish();
        }

        /// <summary>
        /// Both timers join disposable, so disposing it in Finalize also drops a pending wake-up
        /// clip.
        /// </summary>
        private void Down() {
            // ブローダウンの時間後に終了する
            Observable.Timer(downDuration)
                .Subscribe(dueTime => {
                    // IsBlowingOrDown turns false only here, when the down timer fires; Cancel
                    // leaves it unchanged.
                    IsBlowingOrDown = false;
                    Finalize(dueTime);
                })
                .AddTo(disposable);

            if (!asPlayDirection) {
                // 食らい時ダウンの場合は、起き上がりモーションを再生
                var wakeupDuration = TimeSpan.FromSeconds(
                    Singleton<Locator>.Instance.General.BattleSetting.GettingUpSecondsForBlowDown);
                // The wake-up clip is timed to end with the down phase; e.g. downDuration 1.5 s
                // and 0.5 s of getting up start it at 1.0 s.
                var wakeupTime = downDuration - wakeupDuration;
                Observable.Timer(wakeupTime).Subscribe(_ => {
                    parameter.actionCharacter.Controller.Motion.CrossFade(
                        "motion_blow_wakeup", wakeupDuration, TimeSpan.FromSeconds(ToWakeUpFadeSecond), 1f);
                }).AddTo(disposable);
            }
        }

        /// <summary>
        /// dueTime is not read; the disposed check guards against running the dispose twice.
        /// </summary>
        private void Finalize(long dueTime) {
            parameter.actionCharacter.State.DecrementAllBind();
            if (disposable != null && !disposable.IsDisposed) {
                disposable.Dispose();
            }

            // ブローダウンサービスの登録解除
            parameter.broadcaster.Unsubscribe<BlowDown>(this);
        }

        /// <summary>
        /// Performs the same state reset as Finish, then finalizes at once, so no down timer or
        /// wake-up clip is started.
        /// </summary>
        public override void Cancel() {
            var state = parameter.actionCharacter.State;
            if (state != null) {
                // キャラクター状態変更
                state.IsBlow.Value = false;
                var controller = parameter.actionCharacter.Controller;
                if (controller != null)
                {
                    controller.Mover.Stop(true, false, false);
                }

                // キャラクター衝突レイヤーを戻す
                if (state.CollisionLayer.State) {
                    state.CollisionLayer.SetOriginalLayer();
                }
            }

            // ブローダウンの終了
            Finalize(Int64.MaxValue);
            OnFinish();
        }
    }
}
