/*
 * Title screen window with a login button that raises onClickLogin and a support button that opens
 * a support window. Listeners are added in OnOpen, and OnClose removes the login button's
 * listeners.
 */
using System;
using Galvezo.Utility;
using Galvezo.Utility.Config;
using UnityEngine;

namespace Galvezo.UI.Title
{
    /// <summary>
    /// タイトルウィンドウ
    /// </summary>
    public class TitleWindow : Window
    {
        /// <summary>
        /// ログインボタンが押された時
        /// </summary>
        public event Action onClickLogin = () => { };

        /// <summary>
        /// ログインボタン
        /// </summary>
        [SerializeField]
        private Button loginButton = null;

        /// <summary>
        /// サポートボタン
        /// </summary>
        [SerializeField]
        private Button supportButton = null;

        /// <summary>
        /// ウィンドウを開いた時
        /// </summary>
        public override void OnOpen()
        {
            base.OnOpen();
            // The lambda reads the event only when clicked, so handlers added after OnOpen still
            // run.
            loginButton.onClick.AddListener(() => onClickLogin());
            supportButton.onClick.AddListener(OpenSupportWindow);
        }

        /// <summary>
        /// ウィンドウを閉じた時
        /// </summary>
        public override void OnClose()
        {
            loginButton.onClick.RemoveAllListeners();
            base.OnClose();
        }

        /// <summary>
        /// サポートウィンドウを開く
        /// </summary>
        private void OpenSupportWindow()
        {
            var supportWindow = SingletonMonoBehaviour<Controller>.Instance.AddWindow<SupportWindow>(WindowType.SupportWindow, Layer.FrontBack, true);
            // Passes the stored uid and name when UserConfig can read them, and nulls otherwise,
            // so the support window opens whether or not a user record exists.
            if (UserConfig.TryRead(out var uid, out string name))
            {
                // ログインしている状態でタイトルに戻ってきた場合でもWindowを開けるとき
                supportWindow.Setup(uid, name);
            }
            else
            {
                // 上記に該当しないとき
                supportWindow.Setup(null, null);
            }
        }
    }
}
