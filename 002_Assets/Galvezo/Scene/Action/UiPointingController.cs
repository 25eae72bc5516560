/*
 * Shows a pointing window that directs the player to one battle UI element, or to no element, when
 * an enable message arrives. The window is removed on a disable message, on a click of the
 * highlighted button, or when the own character invokes a skill. OnRecvEnableUiPointing restricts
 * the chat footer buttons and opens the window. It then either attaches the window to an element
 * found by its scene path or, when there is no element, lets touches pass through the window and
 * waits for the own character so it can hook that character's skill event. DisableUiPointing
 * undoes each of these steps. A non-null pointingWindow marks an open pointing, so a second enable
 * message arriving while one is open is ignored.
 */
using Galvezo.Character;
using Galvezo.Character.Avatar;
using Galvezo.Chat;
using Galvezo.Scene.Action.Input;
using Galvezo.UI;
using Galvezo.UI.Battle;
using Galvezo.UI.UiPointing;
using SolteRex.Action;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Label = SolteRex.Action.UiPointingType;

namespace Galvezo.Scene.Action
{
    public class UiPointingController
    {
        //最後に開いたUIPointing (Msgで閉じるときに使用する)
        UiPointingWindow pointingWindow = null;

        //複数指定された場合は最後に強調した要素
        Button emphasisButton = null;

        //マップオブジェクトのコントローラー
        MapObjectController objectController = null;

        //Unityのタッチイベントを拡張した、独自タッチイベントのレイヤー
        TouchScript.Layers.UILayer uiLayer = null;

        //元のタッチスクリーン入力のレイヤーマスク
        LayerMask touchInputLayerMask = 0;

        //強調対象UI要素のパス
        static readonly Dictionary<UiPointingType, string> emphasisUiPaths = new Dictionary<UiPointingType, string>
        {
            { Label.None, string.Empty },
            { Label.MainCharacter, "UiController/BackCanvas/Content/BattleUI(Clone)/OwnPlayer/MainCharacter" },
            { Label.SubCharacter, "UiController/BackCanvas/Content/BattleUI(Clone)/OwnPlayer/SubCharacter1" },
            { Label.Skill,        "UiController/BackCanvas/Content/BattleUI(Clone)/OwnPlayer/SkillCards/SkillCard1" }
        };

        public UiPointingController(MapObjectController objectController)
        {
            this.objectController = objectController;
        }

        /// <summary>
        /// 有効化処理
        /// </summary>
        public void OnRecvEnableUiPointing(EnableUiPointing param)
        {
            // Only one pointing is open at a time; further enable messages do nothing until
            // DisableUiPointing clears the window reference.
            if (pointingWindow != null)
            {
                return;
            }
            // Copies the message's offset fields one by one into a Unity Vector3 for the window
            // setup calls.
            var offset = new Vector3 { x = param.offset.x, y = param.offset.y, z = param.offset.z };

            // チャットのボタンを制限する
            ChatController.Instance.Window.Footer.IsRestrictButton = true;

            // The window is assigned before the element check below, so the early exit at
            // DisableUiPointing finds a window and also lifts the chat restriction set just above;
            // otherwise its null check would skip that reset.
            pointingWindow = Galvezo.UI.Controller.Instance.AddWindow<UiPointingWindow>(WindowType.UiPointing, Layer.BackFront, false);

            // Types missing from emphasisUiPaths, or paths not found in the scene, give null and
            // lead to the untargeted branch below.
            GameObject pickUpUi = GetPickupButton(param.type);
            if (pickUpUi != null)
            {
                //ボタンが押せなければUI指示は無効とする
                var wazaButton = pickUpUi.GetComponent<WazaButton>();
                // Only a WazaButton that is present and not interactable cancels the pointing;
                // elements without that component are always highlighted.
                if (wazaButton != null && wazaButton.IsButtonInteractable() == false)
                {
                    DisableUiPointing();
                    return;
                }

                // The last argument is true only for the Skill type.
                pointingWindow.Setup(param.iconType, pickUpUi, offset, param.type == UiPointingType.Skill);
                emphasisButton = pickUpUi.GetComponentInChildren<Button>();
                if (emphasisButton != null)
                {
                    // A click on the highlighted button closes the pointing; DisableUiPointing
                    // removes this listener again, so it acts at most once per opened pointing.
                    emphasisButton.onClick.AddListener(DisableUiPointing);
                }
            }
            else
            {
                pointingWindow.Setup(param.iconType, offset);
                // The coroutine subscription is tied to the window's GameObject by AddTo, so
                // waiting for the own character ends if the window is destroyed first.
                Observable.FromCoroutine(SetupIgnoreTouchScreenLayer).Subscribe().AddTo(pointingWindow.gameObject);
            }
        }

        /// <summary>
        /// 無効化処理
        /// </summary>
        public void OnRecvDisableUiPointing(DisableUiPointing param)
        {
            DisableUiPointing();
        }

        /// <summary>
        /// Shared close path for the disable message, the button click and the skill event; the
        /// null check makes repeated calls harmless once the first has run.
        /// </summary>
        private void DisableUiPointing()
        {
            if (pointingWindow == null)
            {
                return;
            }
            if (emphasisButton != null)
            {
                emphasisButton.onClick.RemoveListener(DisableUiPointing);
            }
            ChatController.Instance.Window.Footer.IsRestrictButton = false;
            pointingWindow.OnClose();
            // Clearing the reference is what allows the next enable message to open a new window.
            pointingWindow = null;

            // 無視したタッチスクリーンのレイヤーを、元に戻す。
            ResetTouchScreenLayer();
        }

        /// <summary>
        /// Kept as a named method so the -= in ResetTouchScreenLayer removes the same delegate that
        /// SetupIgnoreTouchScreenLayer added.
        /// </summary>
        private void OnFlicked()
        {
            DisableUiPointing();
        }

        /// <summary>
        /// 無視するタッチスクリーンのレイヤーを変更し、スキル発動時に閉じるよう登録します。
        /// </summary>
        private IEnumerator SetupIgnoreTouchScreenLayer()
        {
            uiLayer = ActionInputManager.Instance.gameObject.GetComponentInChildren<TouchScript.Layers.UILayer>();
            // The original mask is saved so ResetTouchScreenLayer can restore it. For example, if
            // the window sits on layer 5, GetMask gives 1<<5 and its complement clears only that
            // bit, so touches reach everything except the window.
            touchInputLayerMask = uiLayer.LayerMask;

            // UIPointingウィンドウのレイヤー以外をヒットさせる
            uiLayer.LayerMask = ~LayerMask.GetMask(LayerMask.LayerToName(pointingWindow.gameObject.layer));

            var playerController = GetOwnPlayerController();
            // Polls once per frame until the own character exists and has an OwnController.
            while (playerController == null)
            {
                // 自キャラクターが生成された後、通知イベントを登録できるまで待つ
                yield return null;
                playerController = GetOwnPlayerController();
            }
            playerController.WazaControl.OnSkillInvoke += OnFlicked;
        }

        /// <summary>
        /// 無視するタッチスクリーンのレイヤーを、元に戻す。
        /// </summary>
        private void ResetTouchScreenLayer()
        {
            // uiLayer is set only by the untargeted branch's coroutine, so a pointing attached to
            // a button skips the restore.
            if (uiLayer == null)
            {
                return;
            }
            uiLayer.LayerMask = touchInputLayerMask;
            uiLayer = null;

            // If the own character is gone by now, the skill handler is not removed.
            var playerController = GetOwnPlayerController();
            if (playerController == null)
            {
                return;
            }
            playerController.WazaControl.OnSkillInvoke -= OnFlicked;
        }

        /// <summary>
        /// 指定された種類の強調対象UIを取得します。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private GameObject GetPickupButton(UiPointingType type)
        {
            if (emphasisUiPaths.ContainsKey(type) == false)
            {
                return null;
            }

            var path = emphasisUiPaths[type];
            var button = GameObject.Find(path);
            // None is exempt from the warning because it is expected to have no element.
            if (button == null && type != UiPointingType.None)
            {
                Debug.LogWarning("Error : 指定UIが見つかりません、パスが変更された可能性があります");
            }
            return button;
        }

        /// <summary>
        /// Returns null both when there is no own character yet and when its controller is not an
        /// OwnController.
        /// </summary>
        private OwnController GetOwnPlayerController()
        {
            if (objectController.MyCharacter == null)
            {
                return null;
            }
            return objectController.MyCharacter.Controller as OwnController;
        }
    }
} // Galvezo.Scene.Action
