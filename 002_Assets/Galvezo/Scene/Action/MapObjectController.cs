/*
 * Subscribes to the receiver's server events and keeps the action scene's map state in step with
 * them: obstacles and waypoint guides are stored by message id, and several notifications go to a
 * BattleInformation window. Player input is switched off through ActionInputManager during
 * presentation camera sequences and frozen battle skits, and switched back on by a timer or a
 * per-frame poll. Dispose must remove exactly the handlers the constructor adds, so a new event
 * needs lines in both places.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Galvezo.Battle;
using Galvezo.Camera;
using Galvezo.Character.Effect;
using Galvezo.Effect;
using Galvezo.Map;
using Galvezo.UI;
using Galvezo.UI.Battle;
using Galvezo.Environment;
using Galvezo.Scene.Action.Input;
using Galvezo.Scene.Action.BattleUI;
using Galvezo.Utility;
using SolteRex;
using SolteRex.Action;
using UniRx;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Galvezo.Scene.Action {
    public class MapObjectController : IDisposable {
        /// <summary>
        /// Holds obstacles by id: a repeated spawn id is ignored, and an entry is disposed and
        /// removed when its destroy message arrives.
        /// </summary>
        readonly Dictionary<string, ObstacleObject> obstacles = new Dictionary<string, ObstacleObject>();
        readonly Dictionary<string, GuideObject> guides = new Dictionary<string, GuideObject>();
        /// <summary>
        /// Owns the presentation camera timers, so disposing it cancels any pending input
        /// re-enable.
        /// </summary>
        CompositeDisposable disposable = new CompositeDisposable();
        ActionWorldSpaceUIGenerator worldSpaceUI;
        IReceiver receiver = null;
        /// <summary>
        /// Once OnFinishQuest sets this, the presentation timer no longer turns input back on.
        /// </summary>
        bool questFinished;
        BattleInformation battleInformation = null;
        /// <summary>
        /// The Time.time at which the battle skit input lock may end, with 0 meaning no lock; while
        /// a lock is active it is only ever moved later.
        /// </summary>
        float ignoreInputEndTime = 0f;
        /// <summary>
        /// Id of the latest frozen skit; a cancel lifts the lock only when its id matches this one.
        /// </summary>
        BattleSkitId ignoreInputId;
        /// <summary>
        /// Non-null while a lock is waiting or active, so a second frozen skit extends the existing
        /// lock instead of subscribing again.
        /// </summary>
        IDisposable ignoreInputDisposable = null;
        ReadOnlyReactiveProperty<bool> isInitializedOwnCharacter;
        UiPointingController uiPointingController;

        /// <summary>
        /// Builds a new list on each access, so callers get a snapshot that later spawns and
        /// destroys do not change.
        /// </summary>
        public ReadOnlyCollection<ObstacleObject> Obstacles =>
            obstacles.Values.ToList().AsReadOnly();

        /// <summary>
        /// Returns whichever guide the dictionary enumerates first, or null when none are active.
        /// </summary>
        public GuideObject Guide =>
            guides.Count > 0 ? guides.FirstOrDefault().Value : null;

        public PlayerCharacter MyCharacter {
            get; set;
        }

        public MapObjectController(IReceiver receiver, ActionWorldSpaceUIGenerator worldSpaceUI, ReadOnlyReactiveProperty<bool> isInitializedOwnCharacter) {
            this.battleInformation = Galvezo.UI.Controller.Instance.AddWindow<BattleInformation>(WindowType.BattleInformation, Layer.Back, false);
            this.receiver = receiver;
            this.receiver.OnRecvObstacleSpawned += SpawnObstacle;
            this.receiver.OnRecvObstacleDestroyed += DestroyObstacle;
            this.receiver.OnRecvChangeObstacleHitPoint += ChangeObstacleHitPoint;
            this.receiver.OnRecvSyncObstacleEmojiStamp += ReceiveObstacleEmojiStamp;
            this.receiver.OnRecvPresentationCameraActivation += ReceivePresentationCameraActivation;
            this.receiver.OnRecvEnableWayPoint += EnableWayPoint;
            this.receiver.OnRecvNextWayPoint += NextWayPoint;
            this.receiver.OnRecvDisableWayPoint += DisableWayPoint;
            this.receiver.OnRecvStartQuestTimer += this.battleInformation.OnRecvStartQuestTimer;
            this.receiver.OnRecvSyncQuestElapsedTime += this.battleInformation.OnRecvSyncQuestElapsedTime;
            this.receiver.OnRecvDisplayTimerObjectNotification += this.battleInformation.OnRecvDisplayTimerObjectNotification;
            this.receiver.OnRecvCountDownObjectNotification += this.battleInformation.OnRecvCountDownObjectNotification;
            this.receiver.OnRecvTelopMessage += this.battleInformation.OnRecvTelopMessage;
            this.receiver.OnRecvDropNotification += this.battleInformation.OnRecvDropNotification;
            this.receiver.OnRecvPlayBattleSkit += this.OnRecvPlayBattleSkit;
            this.receiver.OnRecvCancelBattleSkit += this.OnRecvCancelBattleSkit;
            // Built before its handlers are subscribed on the next two lines, since those handlers
            // belong to this instance.
            this.uiPointingController = new UiPointingController(this);
            this.receiver.OnRecvEnableUiPointing += this.uiPointingController.OnRecvEnableUiPointing;
            this.receiver.OnRecvDisableUiPointing += this.uiPointingController.OnRecvDisableUiPointing;
            this.worldSpaceUI = worldSpaceUI;
            this.isInitializedOwnCharacter = isInitializedOwnCharacter;
        }

        public void Dispose() {
            if (this.receiver != null) {
                this.receiver.OnRecvObstacleSpawned -= SpawnObstacle;
                this.receiver.OnRecvObstacleDestroyed -= DestroyObstacle;
                this.receiver.OnRecvChangeObstacleHitPoint -= ChangeObstacleHitPoint;
                this.receiver.OnRecvSyncObstacleEmojiStamp -= ReceiveObstacleEmojiStamp;
                this.receiver.OnRecvPresentationCameraActivation -= ReceivePresentationCameraActivation;
                this.receiver.OnRecvEnableWayPoint -= EnableWayPoint;
                this.receiver.OnRecvNextWayPoint -= NextWayPoint;
                this.receiver.OnRecvDisableWayPoint -= DisableWayPoint;
                this.receiver.OnRecvStartQuestTimer -= this.battleInformation.OnRecvStartQuestTimer;
                this.receiver.OnRecvSyncQuestElapsedTime -= this.battleInformation.OnRecvSyncQuestElapsedTime;
                this.receiver.OnRecvDisplayTimerObjectNotification -= this.battleInformation.OnRecvDisplayTimerObjectNotification;
                this.receiver.OnRecvCountDownObjectNotification -= this.battleInformation.OnRecvCountDownObjectNotification;
                this.receiver.OnRecvTelopMessage -= this.battleInformation.OnRecvTelopMessage;
                this.receiver.OnRecvDropNotification -= this.battleInformation.OnRecvDropNotification;
                this.receiver.OnRecvPlayBattleSkit -= this.OnRecvPlayBattleSkit;
                this.receiver.OnRecvCancelBattleSkit -= this.OnRecvCancelBattleSkit;
                this.receiver.OnRecvEnableUiPointing -= this.uiPointingController.OnRecvEnableUiPointing;
                this.receiver.OnRecvDisableUiPointing -= this.uiPointingController.OnRecvDisableUiPointing;
            }
            if (!this.disposable.IsDisposed) {
                this.disposable.Dispose();
            }

            // Obstacles are disposed before the map is cleared; guides are only cleared.
            foreach (var obs in obstacles) {
                obs.Value.Dispose();
            }
            this.obstacles.Clear();
            this.guides.Clear();
        }

        public void OnFinishQuest() {
            this.questFinished = true;
        }

        /// <summary>
        /// The first spawn for an id wins, and later duplicates are dropped without updating the
        /// existing object.
        /// </summary>
        void SpawnObstacle(ObstacleSpawned param) {
            if (this.obstacles.ContainsKey(param.id)) {
                return;
            }
            var modelParam = ConvertToTransformParameterFrom(param.model.transform);
            var colliderParam = ConvertToTransformParameterFrom(param.collision.transform);
            var obstacle = new ObstacleObject(param, modelParam, colliderParam);
            this.obstacles.Add(param.id, obstacle);
        }

        /// <summary>
        /// Places the effect half the collider's height above the "Collider" child. For example, a
        /// box with size.y 2 gives an offset of (0, 1, 0); collider types other than capsule and
        /// box get offset 0.
        /// </summary>
        void GenerateHitEffect(ObstacleObject obstacle, string hitEffectId) {
            var collider = obstacle.Obstacle.transform.Find("Collider");
            var colliderHeight = 0f;
            if (obstacle.colliderType == "capsule") {
                colliderHeight = collider.GetComponent<CapsuleCollider>().height;
            }
            else if (obstacle.colliderType == "box") {
                colliderHeight = collider.GetComponent<BoxCollider>().size.y;
            }
            ReactionEffectGenerator.Hit(collider, Vector3.up * colliderHeight / 2, hitEffectId);
        }

        void DestroyObstacle(ObstacleDestroyed param) {
            if (this.obstacles.TryGetValue(param.id, out var target)) {
                // An obstacle with HP gets a hit effect with an empty effect id and its HP forced
                // to 0 before disposal, so anything watching CurrentHP sees it reach zero.
                if (target.HasHP) {
                    GenerateHitEffect(target, string.Empty);
                    target.CurrentHP.Value = 0;
                }
                target.Dispose();
                this.obstacles.Remove(param.id);
            }
        }

        /// <summary>
        /// For a known id, plays the hit effect, takes the server's HP value and flashes the model
        /// white for 0.1 seconds. Unknown ids are ignored.
        /// </summary>
        void ChangeObstacleHitPoint(ChangeObstacleHitPoint param) {
            if (this.obstacles.TryGetValue(param.id, out var target)) {
                GenerateHitEffect(target, param.hitEffectID);
                target.CurrentHP.Value = param.currentHP.Value;
                ModelLightEmitter.EmitObstacleModel(target.Obstacle.gameObject, TimeSpan.FromSeconds(0.1), Color.white);
            }
        }

        ObstacleFactory.TransformParameter ConvertToTransformParameterFrom(SerializedTransform tr) {
            return new ObstacleFactory.TransformParameter(new Vector3(tr.position.x, tr.position.y, tr.position.z), new Quaternion(tr.rotation.x, tr.rotation.y, tr.rotation.z, tr.rotation.w), new Vector3(tr.scale.x, tr.scale.y, tr.scale.z));
        }

        void ReceiveObstacleEmojiStamp(SyncObstacleEmojiStamp param) {
            if (this.obstacles.TryGetValue(param.id, out var target)) {
                // Two stamps are shown for the same duration: one above the obstacle and one for
                // viewing it from a distance.
                this.worldSpaceUI.GenerateOverheadStamp(IconType.Emoji, param.emojiStamp, target, param.remainTime);
                this.worldSpaceUI.GenerateDistantObstacleStamp(target, param.emojiStamp, param.remainTime);
            }
        }

        void ReceivePresentationCameraActivation(PresentationCameraActivation param) {
            //演出用カメラに切り替え
            var presentation = CameraController.Instance.Presentation;
            presentation.enabled = true;
            presentation.SetMovingSequence(param);
            //自分のキャラが存在する場合は操作不能にする
            if (this.MyCharacter != null) {
                ActionInputManager.Instance.EnableAll(SwitchingType.PresentationCamera, false);
                Shadows.SetLookAtTarget(UnityEngine.Camera.main.transform);
            }
            //演出終了後は操作を有効にする
            Observable.Timer(TimeSpan.FromSeconds(param.movingList.Sum(x => x.duration + x.stayTime) + param.lastMovingDuration - param.elapsed)).Subscribe(_ => {
                if (this.questFinished) {
                    return;
                }
                // Input comes back only if the character exists when the timer fires, and the
                // shadow target returns from the camera to that character.
                if (this.MyCharacter != null) {
                    ActionInputManager.Instance.EnableAll(SwitchingType.PresentationCamera, true);
                    Shadows.SetLookAtTarget(this.MyCharacter.Controller.transform);
                }
            }).AddTo(this.disposable);
        }

        void EnableWayPoint(EnableWayPoint param) {
            // A repeated enable for an active id is ignored; NextWayPoint is the way to move an
            // existing guide.
            if (this.guides.ContainsKey(param.id)) {
                return;
            }
            var wayPoint = new GuideObject();
            wayPoint.SetNextWayPoint(param.position, param.autoMovePriority);
            this.guides.Add(param.id, wayPoint);
        }

        /// <summary>
        /// Unknown ids are ignored, so a waypoint must be enabled before it can be advanced.
        /// </summary>
        void NextWayPoint(NextWayPoint param) {
            if (guides.ContainsKey(param.id)) {
                guides[param.id].SetNextWayPoint(param.position, param.autoMovePriority);
            }
        }

        void DisableWayPoint(DisableWayPoint param) {
            if (this.guides.ContainsKey(param.id)) {
                this.guides.Remove(param.id);
            }
        }

        /// <summary>
        /// Emits at once if the own character is already initialized; otherwise it waits for the
        /// property to become true.
        /// </summary>
        IObservable<Unit> OnInitializedOwnCharacter() {
            if(this.isInitializedOwnCharacter.Value) {
                return Observable.ReturnUnit();
            }
            return this.isInitializedOwnCharacter.Where(x => x).Select(_ => Unit.Default);
        }

        void OnRecvPlayBattleSkit(PlayBattleSkit param) {
            if(param.hasFrozen) {
                // elapsed is in milliseconds. With Time.time 100, elapsed 2000 and a total play
                // time of 5, endTime = 100 − 2 + 5 = 103. A later skit with an earlier end does
                // not shorten the lock.
                float clientElapsedTime = (float)param.elapsed.Value / 1000;
                float totalPlayTime = Locator.Instance.BattleSkit.GetTotalPlayTime(param.id);
                float endTime = Time.time - clientElapsedTime + totalPlayTime;
                this.ignoreInputId = param.id;
                if(ignoreInputEndTime < endTime) ignoreInputEndTime = endTime;
                // The lock starts only after the own character is initialized, and at most one
                // subscription exists at a time. Non-frozen skits are only forwarded to the
                // window.
                if(ignoreInputDisposable == null) {
                    this.ignoreInputDisposable = this.OnInitializedOwnCharacter().Subscribe(_ => {
                        this.DisableInputWhilePlayingBattleSkit();
                    });
                }
            }
            this.battleInformation.OnRecvPlayBattleSkit(param);
        }

        void DisableInputWhilePlayingBattleSkit() {
            ActionInputManager.Instance.EnableAll(SwitchingType.BattleSkit, false);
            // TakeWhile reads the field every frame, so end times pushed later by newer skits are
            // honored. When the poll completes, the stored subscription is released, the state is
            // reset and input is enabled again.
            Observable.EveryUpdate().TakeWhile(_ => ignoreInputEndTime >= Time.time).Subscribe(_ => { }, () => {
                if(ignoreInputDisposable != null) {
                    ignoreInputDisposable.Dispose();
                    ignoreInputEndTime = 0;
                    ignoreInputDisposable = null;
                }
                ActionInputManager.Instance.EnableAll(SwitchingType.BattleSkit, true);
            });
        }

        void OnRecvCancelBattleSkit(CancelBattleSkit param) {
            this.battleInformation.OnRecvCancelBattleSkit(param);
            // A cancel for an older skit id leaves the lock alone. Setting the end time to 0 also
            // ends the running poll on its next frame, and disposing the stored subscription
            // cancels a lock that is still waiting for the character.
            if(ignoreInputDisposable != null && ignoreInputId == param.id) {
                ignoreInputDisposable.Dispose();
                ignoreInputEndTime = 0;
                ignoreInputDisposable = null;
                ActionInputManager.Instance.EnableAll(SwitchingType.BattleSkit, true);
            }
        }
    }
}
