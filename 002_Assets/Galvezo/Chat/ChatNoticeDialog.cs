/*
 * Fills a notice dialog with a plain name line, a synchronized notice message and a localized
 * close-button label, and wires the close button to close the window. The caller adds the window
 * and then makes one SetDialog call.
 */
using SolteRex;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Models.Player;
using Galvezo.Network.Rpc;
using Galvezo.UI;
using Galvezo.Utility;

namespace Galvezo.Chat
{
    public class ChatNoticeDialog : ChatDialogWindowBase
    {
        /// <summary>
        /// 対象名表記用
        /// </summary>
        [SerializeField] private Text nameText;

        /// <summary>
        /// 通知内容表記用
        /// </summary>
        [SerializeField] private SyncText comfirmText;

        /// <summary>
        /// 閉じるボタン用
        /// </summary>
        [SerializeField] private Galvezo.UI.Button closeButton;

        /// <summary>
        /// 通知を行うダイアログを表記する
        /// </summary>
        /// <param name="name">表示する対象</param>
        /// <param name="text">通知文</param>
        public void SetDialog(string name, MessageId text, MessageId closeText)
        {
            nameText.text = name;
            comfirmText.Sync(text);
            closeButton.onClick.AddListener(() => CloseWindow());
            // The label is found by the child path "label" under the close button, so the button
            // prefab must keep a child of that name carrying a SyncText.
            closeButton.transform.Find("label").GetComponent<SyncText>().Sync(closeText);
        }
    }
}
