/*
 * Builds the in-game debug menu for the action scene and carries out each entry. Awake lists the
 * menu entries, and the base window turns them into controls through CreateItem. Each control's
 * callback does one of three things: it sets a static flag, draws a debug overlay in
 * OnRenderObject, or sends a JSON debug command to the server through Requester. Some server
 * replies come back through CommandMapper. The scene controller is looked up lazily by name, so it
 * only needs to exist in the scene by the time a command first uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using Galvezo.Character.Player;
using Galvezo.Network.ActionServer;
using Galvezo.Scene.Action;
using Galvezo.Scene.Action.AutoBattle;
using Galvezo.Sound;
using Galvezo.Battle.Skill;
using SolteRex;
using SolteRex.Action;
using CapsuleCollider = UnityEngine.CapsuleCollider;

namespace Galvezo.DebugCommand {

    public class ActionDebugWindow : DebugWindow {

        /// <summary>
        /// This class only writes DebugCoolDownSkip, DebugVisibleSkillCollsion and
        /// DebugVisibleAiTarget. DebugCollisionVisible is also read here, in OnRenderObject, to
        /// decide whether capsules are drawn.
        /// </summary>
        public static bool DebugCoolDownSkip = false;
        public static bool DebugCollisionVisible = false;
        public static bool DebugVisibleSkillCollsion = false;
        public static bool DebugVisibleAiTarget = false;

        /// <summary>
        /// Static list of colliders to draw as wireframes. VisivleAllCharacterCollision fills it,
        /// turning the toggle off clears it, and OnRenderObject prunes it.
        /// </summary>
        public static List<CapsuleCollider> capsules = new List<CapsuleCollider>();
        /// <summary>
        /// Kept private but exposed through the DebugVisibleEnemyHp interface property, so other
        /// code can subscribe to its changes. The HP toggle writes its Value.
        /// </summary>
        private static BoolReactiveProperty debugVisibleEnemyHp = new BoolReactiveProperty(false);
        public static bool DebugVisibleEnemyTarget = false;
        /// <summary>
        /// ReplayNowResultPanel emits 0 on this subject and ReplayPreviousResultPanel emits -1.
        /// Subscribers receive that index.
        /// </summary>
        public static Subject<int> DebugResultPanelIndex = new Subject<int>();

        private Controller _actionController;

        /// <summary>
        /// Searches for the "SceneController" GameObject only while the cached value is null. A
        /// controller destroyed with its scene compares equal to null in Unity, so the next access
        /// finds the new one.
        /// </summary>
        private Controller actionController {
            get {
                if (_actionController == null) {
                    _actionController = GameObject.Find("SceneController").GetComponent<Controller>();
                }
                return _actionController;
            }
        }

        public static IReactiveProperty<bool> DebugVisibleEnemyHp {
            get {
                return debugVisibleEnemyHp;
            }
        }

        private Transform enemyInfomation;
        private AutoBattle.Type tempAutoBattleType;
        private VisibleEnemyTargetReceiver enemyTargetReceiver;

        /// <summary>
        /// Entries are created in display order. Toggle callbacks cast their argument to bool, the
        /// stepper casts it to int, and sliders cast it to float. Toggles with defaultValue true
        /// (enemy, effect, map and UI display) describe features that start switched on.
        /// </summary>
        void Awake() {
            var commands = new List<Command> {
                new Command {
                    type = ButtonType.Toggle,
                    description = "debug情報",
                    action = (on) => {
                        DisplayDebugInformation((bool)on);
                    },
                    defaultValue = false
                },
                new Command {
                    type = ButtonType.StepperButton,
                    description = "FPS",
                    action = (sign) => {
                        ChangeFrameRateLimit((int)sign);
                    }
                },
                new Command {
                    type = ButtonType.Toggle,
                    description = "Warning以上のログ表示",
                    action = (on) => {
                        FilterLogType((bool)on);
                    },
                    defaultValue = false
                },
                new Command {
                    type = ButtonType.None
                },
                new Command {
                    type = ButtonType.Button,
                    description = "ユーザ情報表示",
                    action = (_) => {
                        DisplayUserInformation();
                    }
                },
                new Command {
                    type = ButtonType.None
                },
                new Command {
                    type = ButtonType.Button,
                    description = "ログアウト",
                    action = (_) => {
                        ForceLogout();
                    }
                },
                new Command {
                    type = ButtonType.Button,
                    description = "クエストクリア",
                    action = (_) => {
                        ClearQuest();
                    }
                },
                new Command {
                    type = ButtonType.None
                },
                new Command {
                    type = ButtonType.Button,
                    description = "絶対ころす",
                    action = (_) => {
                        KillAllEnemies();
                    }
                },
                new Command {
                    type = ButtonType.Button,
                    description = "自殺",
                    action = (_) => {
                        CommitSuicidePlayer();
                    }
                },
                new Command {
                    type = ButtonType.None
                },
                new Command {
                    type = ButtonType.Toggle,
                    description = "マニュアル操作",
                    action = (on) => {
                        ToggleManualOperation((bool)on);
                    },
                    defaultValue = false
                },
                new Command {
                    type = ButtonType.Button,
                    description = "待機キャラ復活",
                    action = (_) => {
                        ReviveStandbyCharacters();
                    },
                    defaultValue = false
                },
                new Command {
                    type = ButtonType.Toggle,
                    description = "HP自動回復",
                    action = (on) => {
                        ToggleInfiniteHp((bool)on);
                    },
                    defaultValue = false
                },
                new Command {
                    type = ButtonType.Toggle,
                    description = "AP自動回復",
                    action = (on) => {
                        ToggleInfiniteAura((bool)on);
                    },
                    defaultValue = false
                },
                  new Command {
                    type = ButtonType.Toggle,
                    description = "クールダウン0",
                    action = (on) => {
                        ToggleCoolDownSkip((bool)on);
                    },
                    defaultValue = false
                },
                new Command {
                    type = ButtonType.None
                },  
                new Command {
                    type = ButtonType.Toggle,
                    description = "敵のHP表示",
                    action = (on) => {
                        VisibleEnemyHP((bool)on);
                    },
                    defaultValue = false
                },
                new Command {
                    type = ButtonType.Toggle,
                    description = "スキル当たり判定",
                    action = (on) => {
                        VisibleSkillCollision((bool)on);
                    },
                    defaultValue = false
                },
                new Command {
                    type = ButtonType.Toggle,
                    description = "コリジョン表示",
                    action = (on) => {
                        VisivleAllCharacterCollision((bool)on);
                    },
                    defaultValue = false
                },
                new Command {
                    type = ButtonType.Toggle,
                    description = "エネミー表示",
                    action = (on) => {
                        ToggleRenderEnemyModel((bool)on);
                    },
                    defaultValue = true
                },
                new Command {
                    type = ButtonType.Toggle,
                    description = "エフェクト表示",
                    action = (on) => {
                        ToggleRenderEffect((bool)on);
                    },
                    defaultValue = true
                },
                new Command {
                    type = ButtonType.Toggle,
                    description = "AIターゲット表示",
                    action = (on) => {
                        VisibleAiTarget((bool)on);
                    },
                    defaultValue = false
                },
                new Command {
                    type = ButtonType.Toggle,
                    description = "Enemyターゲット表示",
                    action = (on) => {
                        VisibleEnemyTarget((bool)on);
                    },
                    defaultValue = false
                },
                new Command {
                    type = ButtonType.Toggle,
                    description = "マップ+オブジェクト表示",
                    action = (on) => {
                        InactivateMapModel((bool)on);
                    },
                    defaultValue = true
                },
                new Command {
                    type = ButtonType.Toggle,
                    description = "UI表示",
                    action = (on) => {
                        SwitchUIActive((bool)on);
                    },
                    defaultValue = true
                },
                new Command {
                    type = ButtonType.None
                },
                new Command {
                    type = ButtonType.Button,
                    description = "[reuslt]演出リプレイ",
                    action = (_) => {
                        ReplayNowResultPanel();
                    }
                },
                new Command {
                    type = ButtonType.Button,
                    description = "[result]戻る",
                    action = (_) => {
                        ReplayPreviousResultPanel();
                    }
                },
                new Command {
                    type = ButtonType.Slider,
                    description = "BGMボリューム",
                    action = (val) => {
                        // All three sliders share ChangeVolume and differ only in the
                        // PlayerCategory they pass. Their default of 1f is the starting volume.
                        ChangeVolume((float)val, PlayerCategory.Bgm);
                    },
                    defaultValue = 1f
                },
                new Command {
                    type = ButtonType.Slider,
                    description = "SEボリューム",
                    action = (val) => {
                        ChangeVolume((float)val, PlayerCategory.SystemSe);
                    },
                    defaultValue = 1f
                },
                new Command {
                    type = ButtonType.Slider,
                    description = "VOICEボリューム",
                    action = (val) => {
                        ChangeVolume((float)val, PlayerCategory.Voice);
                    },
                    defaultValue = 1f
                }
            };

            // Hands the finished list to the base window, which builds the controls from it.
            CreateItem(commands);
        }

        /// <summary>
        /// Disposes the enemy-target receiver and resets the static flag. Without the reset,
        /// DebugVisibleEnemyTarget would stay true after this window is gone.
        /// </summary>
        void OnDestroy() {
            if (enemyTargetReceiver != null) {
                enemyTargetReceiver.Dispose();
                enemyTargetReceiver = null;
            }
            DebugVisibleEnemyTarget = false;
        }

        /// <summary>
        /// Runs on every render. Destroyed colliders are removed before drawing, and so are null
        /// entries added for characters without a CapsuleCollider, because reading transform on
        /// them would throw.
        /// </summary>
        override public void OnRenderObject() {
            if (DebugCollisionVisible) {
                capsules.RemoveAll(x => x == null);
                capsules.ForEach(x => {
                    WireFrameDrawer.DrawCapsule(x.transform, x.height, x.radius, x.center);
                });
            }

            // The receiver stays null until VisibleEnemyTarget first runs. Both checks are needed
            // before drawing.
            if (this.enemyTargetReceiver != null
                && DebugVisibleEnemyTarget
            ) {
                this.enemyTargetReceiver.OnRenderObject();
            }
        }

        /// <summary>
        /// Sends a server command shaped like a skill use. It gets a freshly issued instance ID and
        /// the player's current yaw, taken from the Y Euler angle and wrapped in Degree.
        /// </summary>
        private void KillAllEnemies() {
            var param = new PlayerWazaParam();
            param.command = "killAllEnemies";
            param.skillInstanceID = InstanceIDIssuer.Issue().Value;
            param.angle = new Degree(actionController.MyCharacter.Controller.transform.eulerAngles.y).Value;

            Requester.Instance.Send(param);
        }

        /// <summary>
        /// NullParam carries only the command name. Its JSON body has a single field.
        /// </summary>
        private void ClearQuest() {
            var param = new NullParam();
            param.command = "clearQuest";

            Requester.Instance.Send(param);
        }

        /// <summary>
        /// Built the same way as KillAllEnemies, with a new instance ID and the current facing
        /// angle, but it uses a different command name.
        /// </summary>
        private void CommitSuicidePlayer() {
            var param = new PlayerWazaParam();
            param.command = "commitSuicidePlayer";
            param.skillInstanceID = InstanceIDIssuer.Issue().Value;
            param.angle = new Degree(actionController.MyCharacter.Controller.transform.eulerAngles.y).Value;

            Requester.Instance.Send(param);
        }

        /// <summary>
        /// Logs out with a fixed reason first, then loads the lobby scene, in that order.
        /// </summary>
        private void ForceLogout() {
            if (actionController == null) {
                return;
            }
            actionController.Logout(SolteRex.LogoutReason.ACTION_PLAYER_KILLED);
            actionController.LoadLobbyScene();
        }

        private void VisibleAiTarget(bool isOn) {
            DebugVisibleAiTarget = isOn;
        }

        private void VisibleSkillCollision(bool isOn) {
            DebugVisibleSkillCollsion = isOn;
        }

        private void VisibleEnemyHP(bool isOn) {
            debugVisibleEnemyHp.Value = isOn;
        }

        private void ToggleCoolDownSkip(bool isOn) {
            DebugCoolDownSkip = isOn;
        }

        /// <summary>
        /// The server keeps the on/off state. This window sends the new value and stores nothing
        /// locally.
        /// </summary>
        private void ToggleInfiniteHp(bool isOn) {
            var param = new BoolParam();
            param.command = "infiniteHp";
            param.boolean = isOn;

            Requester.Instance.Send(param);
        }

        /// <summary>
        /// Same pattern as ToggleInfiniteHp, using the infiniteAura command.
        /// </summary>
        private void ToggleInfiniteAura(bool isOn) {
            var param = new BoolParam();
            param.command = "infiniteAura";
            param.boolean = isOn;

            Requester.Instance.Send(param);
        }

        /// <summary>
        /// Turning it off empties the list and stops drawing. Turning it on gathers capsule
        /// colliders from the own character, every entry in Characters and every entry in
        /// EnemyCharacters. GetComponent returns null for characters without one, and
        /// OnRenderObject drops those entries.
        /// </summary>
        private void VisivleAllCharacterCollision(bool isOn) {
            DebugCollisionVisible = isOn;
            if (!isOn) {
                capsules.Clear();
                return;
            }

            var model = actionController.MyCharacter.Controller;
            capsules.Add(model.GetComponent<CapsuleCollider>());

            var players = actionController.Characters.Values;
            capsules.AddRange(players.Select(x => {
                return x.Controller.GetComponent<CapsuleCollider>();
            }));

            var enemies = actionController.EnemyCharacters.Values;
            capsules.AddRange(enemies.Select(x => {
                return x.Controller.GetComponent<CapsuleCollider>();
            }));
        }

        private void ToggleRenderEnemyModel(bool isOn) {
            RenderingOption.SetEnemyModelRendererEnabled(actionController, isOn);
        }

        private void ToggleRenderEffect(bool isOn) {
            RenderingOption.SetEffectRenderEnabled(isOn);
        }

        /// <summary>
        /// When the server accepts this, its reply carries the same name as
        /// CommandMapper.reviveCommandName. Requester's reply handler then runs ReviveCharactersUI
        /// to reset the local HP display.
        /// </summary>
        private void ReviveStandbyCharacters() {
            var param = new NullParam();
            param.command = "reviveStandbyCharacters";

            Requester.Instance.Send(param);
        }

        /// <summary>
        /// Switching on saves the current auto-battle type and sets None. Switching off restores
        /// the saved type. If off comes before any on, the restored value is the enum's default.
        /// </summary>
        private void ToggleManualOperation(bool isOn) {
            if (isOn) {
                tempAutoBattleType = actionController.MyCharacter.AutoBattleType.Value;
                actionController.MyCharacter.ChangeAutoState(AutoBattle.Type.None);
            } else {
                actionController.MyCharacter.ChangeAutoState(tempAutoBattleType);
            }
        }

        /// <summary>
        /// Creates the receiver on the first call and keeps it across later toggles. The local flag
        /// controls drawing in OnRenderObject, and the server is told to start or stop sending
        /// enemy target data.
        /// </summary>
        private void VisibleEnemyTarget(bool isOn) {
            DebugVisibleEnemyTarget = isOn;
            if (this.enemyTargetReceiver == null) {
                this.enemyTargetReceiver = new VisibleEnemyTargetReceiver(Session.Instance.Receiver, this.actionController);
            }

            var param = new BoolParam();
            param.command = "visualizeEnemyTarget";
            param.boolean = isOn;

            Requester.Instance.Send(param);
        }

        /// <summary>
        /// Emits index 0 and then toggles the window's display.
        /// </summary>
        private void ReplayNowResultPanel() {
            ActionDebugWindow.DebugResultPanelIndex.OnNext(0);

            ToggleDisplay();
        }

        /// <summary>
        /// Emits index -1 and then toggles the window's display, the same way as the replay entry.
        /// </summary>
        private void ReplayPreviousResultPanel() {
            ActionDebugWindow.DebugResultPanelIndex.OnNext(-1);

            ToggleDisplay();
        }

        /// <summary>
        /// The pattern matches object names that start with "Player" or "Enemy_". For example,
        /// "PlayerBody" and "Enemy_01" match, but "EnemyBoss" does not because it lacks the
        /// underscore. The active scene, the pattern and the toggle state are all passed to
        /// SharedDebugCommand.
        /// </summary>
        private void InactivateMapModel(bool isOn) {
            var active = isOn;
            var scene = SceneManager.GetActiveScene();
            var reg = new Regex("^(Player|Enemy_)");

            SharedDebugCommand.SetMeshRenderersEnabled(scene, reg, active);
        }

        /// <summary>
        /// Sets the children of the UI canvas and of the "Action" scene canvas together, then
        /// closes this window.
        /// </summary>
        private void SwitchUIActive(bool isOn) {
            var active = isOn;
            SharedDebugCommand.SetUICanvasChildrenActive(active);
            SharedDebugCommand.SetSceneCanvasChildrenActive("Action", active);

            CloseWindow();
        }

    }
}
