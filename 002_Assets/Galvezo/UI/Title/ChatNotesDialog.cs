using System;

namespace Galvezo.UI.Title
{
    /// <summary>
    /// ログインチャットノートダイアログ
    /// </summary>
    public class ChatNotesDialog : Window
    {
        /// <summary>
        /// 閉じた時の処理
        /// </summary>
        public Action OnConfirm;

        /// <summary>
        /// 戻るキー
        /// </summary>
        public override bool OnBackKey()
        {
            // 閉じれない
            return true;
        }

        /// <summary>
        /// 同意した時
        /// </summary>
        public void Confirm()
        {
            // The window closes before OnConfirm runs. OnConfirm may be unset.
            CloseWindow();

            OnConfirm?.Invoke();
        }
    }
}
