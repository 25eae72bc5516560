/*
 * Builds the lobby's debug command panel. Awake finds the lobby scene controller and camera
 * controller by GameObject name, then passes a list of commands to the DebugWindow base through
 * CreateItem. Each command pairs a control type with a lambda that calls one of the private
 * handlers below. The handlers call those controllers, send debug RPCs whose subscriptions end
 * with this GameObject, or switch renderers and UI through SharedDebugCommand. A quest select
 * window can be spawned as a sibling, and it is destroyed whenever this panel is toggled or
 * closed.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Galvezo.DebugCommand
{
    public class LobbyDebugWindow : DebugWindow
    {
        // 必要なもの
        [SerializeField]
        private QuestSelectDebugWindow questSelectWindowPrefab;

        /// <summary>
        /// Set once in Awake. ForceLogout, the quest select window and its battle start all go
        /// through this reference.
        /// </summary>
        private Scene.Lobby.Controller controller;
        private Scene.Lobby.CameraController cameraController;


        private QuestSelectDebugWindow questSelectWindow;


        private void Awake()
        {
            // Awake needs active objects named "SceneController" and "Main Camera" that carry
            // these components. If one is missing, Find returns null and the GetComponent call
            // throws, so no commands get created.
            controller = GameObject.Find("SceneController").GetComponent<Scene.Lobby.Controller>();
            cameraController = GameObject
                .Find("Main Camera")
                .GetComponent<Scene.Lobby.CameraController>();

            // ボタンのリストを作る
            List<DebugWindow.Command> items = new List<DebugWindow.Command>
            {
                new DebugWindow.Command
                {
                    // Every action receives its value as object and unboxes it to the type its
                    // control supplies: bool for Toggle, int for StepperButton, float for Slider.
                    // A value of any other boxed type makes the cast throw.
                    type=ButtonType.Toggle,
                    description="debug情報",
                    action=on=>DisplayDebugInformation((bool)on),
                    defaultValue=false
                },
                new DebugWindow.Command
                {
                    type=ButtonType.StepperButton,
                    description="FPS",
                    action=sign=>ChangeFrameRateLimit((int)sign),
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Toggle,
                    description="Warning以上のログ表示",
                    action=on=>FilterLogType((bool)on),
                    defaultValue=false
                },
                new DebugWindow.Command
                {
                    type=ButtonType.None
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Button,
                    description="ユーザ情報表示",
                    action=_=>DisplayUserInformation()
                },
                new DebugWindow.Command
                {
                    type=ButtonType.None
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Button,
                    description="ログアウト",
                    action=_=>ForceLogout()
                },
                new DebugWindow.Command
                {
                    type=ButtonType.None
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Button,
                    description="クエスト一覧",
                    action=_=>OpenQuestSelectWindow()
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Button,
                    description="全クエスト開放",
                    action=_=>ReleaseAllQuest()
                },
                new DebugWindow.Command
                {
                    type=ButtonType.None
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Button,
                    description="全キャラ取得",
                    action=_=>GetAllCharacter()
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Button,
                    description="全カード取得",
                    action=_=>GetAllSkillCard()
                },
                new DebugWindow.Command
                {
                    type=ButtonType.None
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Button,
                    description="カメラ位置リセット",
                    action=_=>ResetCameraPosition()
                },
                new DebugWindow.Command
                {
                    type=ButtonType.StepperButton,
                    description="カメラズーム",
                    action=val=>ZoomInOut((int)val)
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Slider,
                    description="カメラズーム",
                    action=val=>ZoomInOutBySlider((float)val),
                    defaultValue=1f
                },
                new DebugWindow.Command
                {
                    type=ButtonType.None
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Toggle,
                    description="マップ+オブジェクト表示",
                    action=on=>InactivateMapModel((bool)on),
                    defaultValue=true
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Toggle,
                    description="UI表示",
                    action=on=>SwitchUIActive((bool)on),
                    defaultValue=true
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Slider,
                    description="BGMボリューム",
                    action=val=>ChangeVolume((float)val,Sound.PlayerCategory.Bgm),
                    defaultValue=1f
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Slider,
                    description="SEボリューム",
                    action=val=>ChangeVolume((float)val,Sound.PlayerCategory.SystemSe),
                    defaultValue=1f
                },
                new DebugWindow.Command
                {
                    type=ButtonType.Slider,
                    description="VOICEボリューム",
                    action=val=>ChangeVolume((float)val,Sound.PlayerCategory.Voice),
                    defaultValue=1f
                },
            };

            CreateItem(items);
        }

        public override void ToggleDisplay()
        {
            // Removes the quest list first, so hiding or re-showing this panel never leaves it
            // behind on its own.
            if (questSelectWindow != null)
            {
                Destroy(questSelectWindow.gameObject);
                // Destroy only takes effect at the end of the frame. Clearing the field now stops
                // a second call in the same frame from destroying the same object again.
                questSelectWindow = null;
            }
            base.ToggleDisplay();
        }

        public override void CloseWindow()
        {
            // Same teardown as ToggleDisplay. SwitchUIActive also reaches this path.
            if (questSelectWindow != null)
            {
                Destroy(questSelectWindow.gameObject);
                questSelectWindow = null;
            }
            base.CloseWindow();
        }


        /// <summary>
        /// 強制ログアアウトしてタイトルまで戻る
        /// </summary>
        private void ForceLogout()
        {
            // Ends the session with the Debug reason before the title scene is loaded.
            controller.Logout(SolteRex.LogoutReason.Debug);
            controller.LoadTitleScene();
        }

        /// <summary>
        /// クエストセレクトウィンドウを出す(他にコマンドありのウィンドウを表示できない)
        /// </summary>
        private void OpenQuestSelectWindow()
        {
            // The controller is handed over right after Instantiate, before the new window's Start
            // builds its buttons. It is therefore in place before any quest can be clicked.
            questSelectWindow = Instantiate<QuestSelectDebugWindow>(questSelectWindowPrefab);
            questSelectWindow.SetSceneController(controller);
            // Makes the quest window a sibling of this panel under the same parent. With
            // worldPositionStays false, the prefab's local layout is kept rather than its world
            // position.
            questSelectWindow.transform.SetParent(transform.parent, false);
        }

        private void ReleaseAllQuest()
        {
            // ContinueWith refreshes the player's quest progress only after the release response
            // arrives, so the local state matches the server. AddTo disposes the chain when this
            // GameObject is destroyed.
            new Network.Rpc.DebugReleaseAllQuestsRequest()
                .Send()
                .ContinueWith(_ =>
                {
                    Debug.Log("Release All Quest.");
                    return Models.Player.Player.Instance.QuestProgress.Update();
                })
                .Subscribe()
                .AddTo(gameObject);
        }

        private void GetAllSkillCard()
        {
            Network.Rpc.DebugGetAllSkillCardsRequest request = new Network.Rpc.DebugGetAllSkillCardsRequest()
            {
                Count = 1
            };

            request
                .Send()
                .Subscribe(_ =>
                {
                    Debug.Log("Get All Scene Cards");
                })
                .AddTo(gameObject);
        }

        private void GetAllCharacter()
        {
            // Only logs when the response arrives. Unlike ReleaseAllQuest, no local player model
            // is refreshed here.
            Network.Rpc.DebugGetAllCharactersRequest request = new Network.Rpc.DebugGetAllCharactersRequest();

            request
                .Send()
                .Subscribe(_ =>
                {
                    Debug.Log("Get All Character");
                })
                .AddTo(gameObject);
        }

        /// <summary>
        /// カメラズームイン/ズームアウト
        /// </summary>
        private void ZoomInOut(int sign)
        {
            // The stepper sends -1 or +1, so one press passes -1.02 or 1.02 to the camera
            // controller.
            cameraController.ZoomInOut(1.02f * sign);
        }

        private void ResetCameraPosition()
        {
            cameraController.ResetPosition();
        }

        private void ZoomInOutBySlider(float value)
        {
            // The slider value goes to MoveOnRail unchanged. It starts at the command's
            // defaultValue of 1.
            cameraController.MoveOnRail(value);
        }

        /// <summary>
        /// マップ非アクティブ
        /// 子オブジェクトのMeshRenderを無効化して表示を消している
        /// </summary>
        private void InactivateMapModel(bool isOn)
        {
            UnityEngine.SceneManagement.Scene activeScene = SceneManager.GetActiveScene();
            // Root objects whose names start with "Player" are excluded, so characters stay
            // visible. For example, "Player01" is skipped, while "Map" has its MeshRenderers
            // switched.
            var pattern = new System.Text.RegularExpressions.Regex("^Player");
            bool isEnabled = isOn;
            // Only MeshRenderer components change. SkinnedMeshRenderer is a different type and is
            // not affected.
            SharedDebugCommand.SetMeshRenderersEnabled(activeScene, pattern, isEnabled);
        }

        private void SwitchUIActive(bool isOn)
        {
            bool isActive = isOn;
            // Covers both the UI controller's canvases and the root canvases of the scene named
            // "Lobby". The toggle's state drives both.
            SharedDebugCommand.SetUICanvasChildrenActive(isActive);
            SharedDebugCommand.SetSceneCanvasChildrenActive("Lobby", isActive);
            // Unity内の仕様で、ActiveSceneのUI子要素をSetActive(false)しても、
            // DevicePadなどはDebugWindow表示時にActiveのまま残ってしまう。(DevicePadに限りエラーが発生しない。)
            // そのためウィンドウ自体を閉じる
            CloseWindow();
        }


    }
}
