/*
 * Shows a popup with one reward's icon, name and description, plus a reading line above the name
 * for some reward types. Setup fills the widgets from the reward type, id and count. It then
 * starts a coroutine that waits one frame so layout can settle before deciding whether the
 * description needs scrolling. The close button and the back key both close the window.
 */
using Galvezo.UI;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Common
{
    internal class ItemDetail : Window
    {
        [SerializeField] private Icon.RewardIcon rewardIcon;
        [SerializeField] private SyncText nameRubyLabel;
        [SerializeField] private SyncText nameLabel;
        [SerializeField] private SyncText descLabel;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Button closeButton;
        [SerializeField] private GameObject itemCountRoot;
        [SerializeField] private GameObject spaceObject;

        /// <summary>
        /// Message key for the count format passed to the icon; Setup looks it up through the
        /// locator on each call.
        /// </summary>
        private static readonly MessageId itemNumFormat = new MessageId("Msg_Common_7030");

        public override void OnOpen()
        {
            this.PopupOpen(base.OnOpen);
            closeButton.onClick.AddListener(() => this.CloseWindow());
        }

        public override void OnClose()
        {
            this.PopupClose(base.OnClose);
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            this.CloseWindow();
            return true;
        }

        public void Setup(RewardType type, RewardID id, int count)
        {
            var numFormat = Utility.Singleton<Locator>.Instance.Message.GetOrDefault(itemNumFormat);
            rewardIcon.Set(id, type, count, numFormat, false);
            nameLabel.SyncItemName(type, id.Value);
            descLabel.SyncItemDesc(type, id.Value);

            // The ruby label is shown and filled only for skill cards and Gokui materials, and it
            // is hidden for every other type.
            switch (type)
            {
                case RewardType.Skillcard:
                case RewardType.GokuiMaterial:
                    nameRubyLabel.gameObject.SetActive(true);
                    nameRubyLabel.SyncRuby(id.Value);
                    break;
                default:
                    nameRubyLabel.gameObject.SetActive(false);
                    break;
            }

            // A count of zero hides the count row and shows the spacer instead, e.g. count 0 turns
            // itemCountRoot off and spaceObject on; any other value, negatives included, does the
            // opposite.
            itemCountRoot.SetActive(count != 0);
            spaceObject.SetActive(count == 0);

            StartCoroutine(WaitFrame());
        }

        /// <summary>
        /// Waiting one frame lets layout compute the description's preferred height. Scrolling is
        /// enabled only when that height is larger than the scroll view's own height, and the
        /// scrollbar is reset to 1, the top end in Unity's default bottom-to-top direction.
        /// </summary>
        private System.Collections.IEnumerator WaitFrame()
        {
            yield return null;
            // スクロールが必要かどうかの判定
            scrollRect.enabled = scrollRect.GetComponent<RectTransform>().rect.height < descLabel.preferredHeight;
            scrollRect.verticalScrollbar.value = 1f;
        }
    }
}
