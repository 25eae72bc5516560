/*
 * A popup window with a label, a TMP input field with a placeholder, and an OK button. Each of the
 * three texts can be set from a SolteRex.MessageId through Sync or from a plain string. Opening
 * and closing go through PopupOpen and PopupClose, which receive the base handlers as callbacks.
 * Pressing OK or the back key closes the window and then passes the input field's text to OnClick.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Galvezo.Chat;
using Galvezo.Utility;

namespace Galvezo.UI.Dialog
{
    /// <summary>
    /// テキスト入力を行うダイアログ
    /// </summary>
    public class TextInputDialog : Window
    {
        [SerializeField]
        private SyncText label = null;

        [SerializeField]
        private TMP_InputField inputField = null;

        [SerializeField]
        private SyncText inputFieldPlaceholder = null;

        [SerializeField]
        private SyncText buttonLabel = null;

        /// <summary>
        /// ラベルテキスト
        /// </summary>
        public string Label {
            get { return label.text; }
            set { label.text = value; }
        }

        /// <summary>
        /// OKボタン押下時にデリゲート呼び出し
        /// </summary>
        public Action<string> OnClick { get; set; }

        /// <summary>
        /// ウィンドウが開けられた時の処理
        /// </summary>
        public override void OnOpen()
        {
            // The base handler is not called directly; it is handed to PopupOpen as a callback,
            // and OnClose does the same with PopupClose.
            this.PopupOpen(() => base.OnOpen());
        }

        /// <summary>
        /// ウィンドウが閉じられた時の処理
        /// </summary>
        public override void OnClose()
        {
            this.PopupClose(() => base.OnClose());
        }

        /// <summary>
        /// システムバックキー押下処理
        /// </summary>
        public override bool OnBackKey()
        {
            // The back key acts exactly like OK, so the dialog closes and OnClick still receives
            // whatever has been typed.
            OnClickOK();
            return true;
        }

        /// <summary>
        /// ラベルを初期化
        /// </summary>
        public void SyncLabel(SolteRex.MessageId id)
        {
            // The Sync and Set pairs write to the same SyncText, so whichever runs last decides
            // the shown text.
            label.Sync(id);
        }

        /// <summary>
        /// ラベルを初期化
        /// </summary>
        public void SetLabel(string message)
        {
            label.text = message;
        }

        /// <summary>
        /// インプットフィールドのプレースホルダーを初期化
        /// </summary>
        public void SyncInputFieldPlaceHolder(SolteRex.MessageId id)
        {
            inputFieldPlaceholder.Sync(id);
        }

        /// <summary>
        /// インプットフィールドのプレースホルダーを初期化
        /// </summary>
        public void SetInputFieldPlaceHolder(string message)
        {
            inputFieldPlaceholder.text = message;
        }

        /// <summary>
        /// OKボタンラベルを初期化
        /// </summary>
        public void SyncButtonLabel(SolteRex.MessageId id)
        {
            buttonLabel.Sync(id);
        }

        /// <summary>
        /// OKボタンラベルを初期化
        /// </summary>
        public void SetButtonLabel(string message)
        {
            buttonLabel.text = message;
        }

        /// <summary>
        /// OKボタンを押下
        /// </summary>
        public void OnClickOK()
        {
            // The window is closed before the callback runs, and inputField.text is read after
            // CloseWindow. OnClick is optional; with no handler set, OK only closes the window.
            CloseWindow();
            OnClick?.Invoke(inputField.text);
        }
    }
}
