/*
 * Collects a player name and confirms it before sending it to the server. OpenReconfirmDialog
 * shows the entered text in a yes/no dialog, and the answer goes to DecidePlayerName. On yes, the
 * screen is darkened, a blocking sending message is shown and a name change request is sent; when
 * the response arrives, all of this is undone and OnDecidedPlayerName is raised. On no, nothing
 * happens and this dialog stays open.
 */
using System;
using Galvezo.Network.Rpc;
using Galvezo.UI.Dialog;
using Galvezo.UI.WebView;
using Galvezo.Utility;
using SolteRex;
using UniRx;

namespace Galvezo.UI.Title
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// プレイヤー名入力ウィンドウ
    /// </summary>
    public class InputPlayerNameDialog : Window
    {
        static readonly string reconfirmMessage
            = "プレイヤー名は\n\n<size=40>{0}</size>\n\nでよろしいですか？";

        /// <summary>
        /// 入力したプレイヤー名
        /// </summary>
        [SerializeField]
        Text playerNameText = null;

        /// <summary>
        /// 決定した時
        /// </summary>
        public Action OnDecidedPlayerName;

        /// <summary>
        /// プレイヤー名入力値に間違いがないかの最終確認ダイアログ
        /// </summary>
        public void OpenReconfirmDialog()
        {
            var message = playerNameText.text;
            ControllerExtension.ShowYesNoDialog(SingletonMonoBehaviour<Controller>.Instance, string.Format(reconfirmMessage, message), DecidePlayerName);
        }

        /// <summary>
        /// 選択時の処理
        /// </summary>
        public void DecidePlayerName(bool select)
        {
            if (select)
            {

                // 送信中のダイアログ
                Darken.Instance.Push();
                var dialog = SingletonMonoBehaviour<Controller>.Instance.ShowForcedDialog(new MessageId("Msg_Common_4020"));

                var name = playerNameText.text;
                var req = new ChangeAccountNameRequest
                {
                    Name = name,
                };

                req.Send().Subscribe(res =>
                {
                    // This Pop pairs with the Push made before sending. The sending dialog closes
                    // before this window, and the callback runs last.
                    Darken.Instance.Pop();

                    dialog.CloseWindow(); // 送信中を閉じる
                    CloseWindow();        // 入力自体を閉じる
                    OnDecidedPlayerName?.Invoke();
                });
            }
        }
    }
}
