/*
 * Header bar that shows badges for the post parcel count and the achieved mission count, and opens
 * the post, mission and notice windows. Start subscribes to both counts, except during the
 * tutorial, when the header hides itself and subscribes to nothing. The Post and Mission buttons
 * load their message set first and add the window only after loading completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using SolteRex;
using Galvezo.UI.WebView;
using Galvezo.Utility;
using Galvezo.Scene;
using Galvezo.Models.Player;
using Galvezo.Models;

namespace Galvezo.UI
{
    public class HeaderMenu : Window
    {
        [SerializeField]
        private GameObject parcelCountBadge = null;
        [SerializeField]
        private SyncText parcelCountText = null;
        [SerializeField]
        private GameObject missionCountBadge = null;
        [SerializeField]
        private SyncText missionCountText = null;

        public override void OnActivate()
        {
            // LayerCanvas.Push calls OnInactivate on the window it covers, and Pop calls
            // OnActivate on the new top, so the header is visible only while it is the top window
            // of its layer.
            gameObject.SetActive(true);
            base.OnActivate();
        }

        public override void OnInactivate()
        {
            gameObject.SetActive(false);
            base.OnInactivate();
        }

        private void Start()
        {
            if (Player.Instance.IsTutorial)
            {
                gameObject.SetActive(false);
                return;
            }

            // Replaces the serialized reference with the first SyncText found under the badge.
            parcelCountText = parcelCountBadge.GetComponentInChildren<SyncText>();
            Player.Instance.BagInformation.ParcelCount
                .Subscribe(v =>
                {
                    parcelCountText.text = v.ToString();
                    // A count of zero hides the badge.
                    parcelCountBadge.gameObject.SetActive(v > 0);
                })
                .AddTo(this);

            Player.Instance.MissionAchievedCount.Count
                .Subscribe(v =>
                {
                    missionCountText.text = v.ToString();
                    missionCountBadge.gameObject.SetActive(v > 0);
                })
                .AddTo(this);
        }

        public void OnClickPost()
        {
            Locator.Instance.LoadMessage("Post").Subscribe(_ =>
            {
                Controller.Instance.AddWindow(WindowType.Post, Layer.FrontBack, true);
            }).AddTo(this);
        }

        public void OnClickMission()
        {
            Locator.Instance.LoadMessage("Mission").Subscribe(_ =>
            {
                Controller.Instance.AddWindow(WindowType.MissionWindow, Layer.FrontBack, true);
            }).AddTo(this);
        }

        public void OnClickNotice()
        {
            WebViewWindow webView = Controller.Instance.ShowWebViewWindow();
            webView.LoadURL(UrlType.Information);
        }
    }
}
