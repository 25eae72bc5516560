/*
 * Asks the player for a name, checks it, and asks for confirmation before returning it. OK runs
 * CheckWhetherSafeName; a rejected name shows an error and leaves the dialog open. A valid name
 * opens PlayerNameConfirmWindow, and only its Yes passes the name to onComplete and closes this
 * dialog.
 */
using System;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Dialog
{

    public class NameInputDialog : Window
    {
        [SerializeField] InputField inputField;
        [SerializeField] Button buttonOK;

        public NameInputDialog()
        {
        }

        // ウィンドウ生成終了時処理
        public override void OnOpen()
        {
            this.PopupOpen(base.OnOpen);
        }
        // ウィンドウ消去時処理
        public override void OnClose()
        {
            this.PopupClose(base.OnClose);
        }

        /// <summary>
        /// 名前決定時プレイヤー確認用ウィンドウを開く
        /// </summary>
        public void SetUp(Action<string> onComplete)
        {
            buttonOK.onClick.AddListener(() =>
            {
                // A name caught by the word filter requests two error dialogs: Msg_Common_3070
                // from the check, then Msg_Common_3030 here.
                if (!CheckWhetherSafeName(inputField.text))
                {
                    Controller.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_3030"));
                    return;
                }

                var playerCheckWindow = Controller.Instance.AddWindow(WindowType.DialogNameConfirm, Layer.Front) as PlayerNameConfirmWindow;
                // The name shown is the text when OK is pressed; the one returned is read again
                // from the field when Yes is pressed.
                playerCheckWindow.SetDialog(inputField.text, (bool answer) =>
                {
                    // No returns to this dialog so the name can be edited.
                    if (!answer)
                    {
                        return;
                    }
                    
                    // 名前を返す
                    onComplete.Invoke(inputField.text);
                    // ウィンドウを閉じる
                    CloseWindow();
                });
            });
        }

        // 禁止ワードに問題がないかチェック
        bool CheckWhetherSafeName(string checkName)
        {
            //空文字列の場合はNG
            if (string.IsNullOrEmpty(checkName))
            {
                // Null and empty input is rejected without a message from this method; the OK
                // handler then shows the generic error.
                return false;
            }

            // 禁止ワードに一致していたらNG
            if (Utility.Singleton<Locator>.Instance.WordsFilter.Contains(checkName))
            {
                Controller.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_3070"));
                return false;
            }

            return true;
        }
    }

}
