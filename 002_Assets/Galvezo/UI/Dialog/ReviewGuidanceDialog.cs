/*
 * Popup inviting the player to review the app: Review opens the store page, while cancel and the
 * back key just close it.
 */
using Galvezo.UI.WebView;
using Galvezo.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Dialog
{

    public class ReviewGuidanceDialog : Window
    {
        [SerializeField] Button reviewButton;
        [SerializeField] Button cancelButton;

        public ReviewGuidanceDialog() { }

        public override void OnOpen()
        {
            reviewButton.onClick.AddListener(OpenStore);
            cancelButton.onClick.AddListener(() => { CloseWindow(); });
            base.OnOpen();
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        /// <summary>
        /// ストアページを開く
        /// </summary>
        public void OpenStore()
        {
            Application.OpenURL(WebViewUrlHolder.GetUrl(UrlType.PlayStore));
            // The Reviewed flag is saved as soon as the store page is opened, whether or not a
            // review is written.
            ClientSaveData.SetBool(ClientSaveDataKey.Reviewed, true);
            CloseWindow();
        }
    }

}
