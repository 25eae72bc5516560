/*
 * A horizontally scrolling stamp picker. Setup rebuilds the items and decides whether to show the
 * accompany button. Sending any stamp calls the stored callback and closes the window. The arrow
 * buttons step the scrollbar, and their visibility follows the scrollbar value. Opening and
 * closing animate the Y scale.
 */
using Galvezo.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System;
using SolteRex;

namespace Galvezo.Chat
{
    public class StampWindow : Window
    {
        [SerializeField]
        StampItem itemPrefab = null;

        [SerializeField]
        ScrollRect scrollRect = null;

        [SerializeField]
        Galvezo.UI.Button rightButton;

        [SerializeField]
        Galvezo.UI.Button leftButton;

        [SerializeField]
        Galvezo.UI.Button accompanyButton;

        [SerializeField]
        IconImage accompanyImage;

        private static readonly IconID RecruitmentIconId = new IconID("stmp_001");
        private Action<IconID> sendStamp = a => { };

        private void Awake()
        {
            accompanyButton.onClick.AddListener (SendAccompany);

            rightButton.onClick.AddListener(() => ScrollPosition(1));
            leftButton.onClick.AddListener(() => ScrollPosition(-1));

            // Polled every frame: the right arrow is hidden within 0.02 of value 0 and the left
            // within 0.02 of 1. Tied to this GameObject so polling stops on destroy.
            scrollRect.horizontalScrollbar.ObserveEveryValueChanged(x => x.value)
                .Subscribe(value => {
                    rightButton.gameObject.SetActive(value > 0.02f);
                    leftButton.gameObject.SetActive(value < 0.98f);
                })
                .AddTo(this.gameObject);
        }

        public void Setup(
            IconID [] stamps,
            string currentAddress,
            bool isActionScene,
            Action<IconID> sendStamp)
        {
            this.sendStamp = sendStamp;
            foreach (Transform child in scrollRect.content) {
                Destroy (child.gameObject);
            }

            for (int i = 0; i < stamps.Length; ++i)
            {
                var item = Instantiate (itemPrefab, scrollRect.content, false);
                item.Setup (stamps[i], SendStamp);
            }

            // Hidden unless the address is not a lobby or stage and the scene is an action scene.
            accompanyButton.gameObject.SetActive (false);

            if(currentAddress.StartsWith("lobby") || currentAddress.StartsWith("stage"))
            {
                return;
            }

            // The button shows the recruitment stamp image but sends the "accompany" id from
            // SendAccompany.
            accompanyImage.Set(IconType.Stamp, RecruitmentIconId);
            accompanyButton.gameObject.SetActive (isActionScene);
        }

        private void SendAccompany() {
            sendStamp (new IconID ("accompany"));
            CloseWindow();
        }

        void SendStamp(IconID id)
        {
            sendStamp(id);
            CloseWindow();
        }

        private void ScrollPosition (int direction)
        {
            // One item's share of the range, scaled by the scrollable fraction. With 10 items and
            // a bar size of 0.5, 1/10 * 1/(1-0.5) = 0.2 per press. Direction 1 lowers the value.
            var moveRange = 1f / scrollRect.content.childCount * (1f / (1f - scrollRect.horizontalScrollbar.size));
            scrollRect.horizontalScrollbar.value -= moveRange * direction;
        }

        public override void OnOpen()
        {
            base.OnOpen();
            // Collapses to zero height before the pop-in tween grows Y to 1.
            transform.localScale = new Vector3 (1, 0, 0);
            LeanTween.scaleY (gameObject, 1, 0.2f).setEaseOutBack ();
        }

        public override void OnClose()
        {
            // base.OnClose runs only after the shrink tween finishes, so the close is deferred 0.2
            // seconds.
            LeanTween.scaleY (gameObject, 0, 0.2f).setEaseInBack ().setOnComplete (base.OnClose);
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }
    }
}
