/*
 * Popup listing a quest's drop rewards and iteration rewards, both fetched from the Locator quest
 * data. Setup instantiates icons under the DropArea and RewardArea sections of the scroll content
 * and hides a section that has nothing to show. It hooks each icon's long tap to the item detail
 * window. A frame later, AdjustScrollDisplay turns scrolling and the scrollbar on only when the
 * content is taller than the viewport.
 */
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using SolteRex;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect
{
    using Galvezo.Icon;

    class QuestRewardWindow : Window
    {
        [SerializeField] RewardIcon dropRewardIcon;
        [SerializeField] RewardIcon iterationRewardIcon;
        [SerializeField] ScrollRect scrollRect;

        /// <summary>
        /// Upper bound on drop reward icons; iteration rewards are not limited.
        /// </summary>
        const int RewardDisplayMaxCount = 2;

        static readonly MessageId IterationCountFormat = new MessageId("Msg_QuestSelect_0300");

        public override void OnOpen()
        {
            this.PopupOpen(() => base.OnOpen());
            transform.Find("Button_Common@button").GetComponent<Button>().onClick.AddListener(() => CloseWindow());
        }

        public override void OnClose()
        {
            this.PopupClose(() => base.OnClose());
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();

            return true;
        }

        public void Setup(QuestID questId, int clearCount, bool dropDisplay = true)
        {
            var dropRewardArea = this.scrollRect.content.Find("DropArea");

            // ドロップ報酬
            if (dropDisplay) {
                var dropRewards = Locator.Instance.Quest.GetDropPickupRewards(questId);
                // The area is hidden when there are no drop rewards, and the activeSelf check
                // below then skips icon creation.
                dropRewardArea.gameObject.SetActive(dropRewards.Any());
                if (dropRewardArea.gameObject.activeSelf)
                {
                    var dropIconArea = dropRewardArea.Find("IconArea");
                    // Creates the smaller of the reward count and 2: five drop rewards show the
                    // first two, and one shows one.
                    for (var i = 0; i < RewardDisplayMaxCount; i++)
                    {
                        if (dropRewards.Length > i)
                        {
                            var icon = Instantiate(this.dropRewardIcon, dropIconArea, false);
                            icon.Set(dropRewards[i], false);
                            icon.OnLongTap += OpenItemDetail;
                        }
                    }
                }
            } else {
                dropRewardArea.gameObject.SetActive(false);
            }

            // 反復報酬
            var iterationRewards = Locator.Instance.Quest.GetIterationRewards(questId);
            var iterationRewardArea = this.scrollRect.content.Find("RewardArea");
            iterationRewardArea.gameObject.SetActive(iterationRewards.Any());

            if (iterationRewardArea.gameObject.activeSelf)
            {
                var iterationRewardIconArea = iterationRewardArea.Find("IconArea");
                for (var i = 0; i < iterationRewards.Length; i++)
                {
                    var icon = Instantiate(this.iterationRewardIcon, iterationRewardIconArea, false);
                    icon.Set(iterationRewards[i].reward, false);
                    icon.transform.Find("label_ClearNum").GetComponent<SyncText>()
                        .SyncFormat(IterationCountFormat, iterationRewards[i].iterationCount);
                    // The badge marks a tier already reached: a threshold of 5 shows it for
                    // clearCount 5 or more and hides it for 4.
                    icon.transform.Find("Badge").gameObject.SetActive(iterationRewards[i].iterationCount <= clearCount);
                    icon.OnLongTap += OpenItemDetail;
                }
            }

            this.StartCoroutine(this.AdjustScrollDisplay());
        }

        IEnumerator AdjustScrollDisplay()
        {
            // Waits a frame so the sizes read below include the icons just added.
            yield return null;

            var rootHeight = scrollRect.GetComponent<RectTransform>().sizeDelta.y;
            var contentHeight = scrollRect.content.GetComponent<RectTransform>().sizeDelta.y;

            // Content of 900 in a 700 viewport enables scrolling; equal heights disable both the
            // scrollbar and the ScrollRect.
            var enabled = contentHeight > rootHeight;
            scrollRect.verticalScrollbar.gameObject.SetActive(enabled);
            scrollRect.enabled = enabled;
        }

        /// <summary>
        /// Long-tap handler shared by both icon kinds; it forwards type, id and count to the
        /// Controller singleton.
        /// </summary>
        void OpenItemDetail(RewardType type, RewardID id, int count)
        {
            SingletonMonoBehaviour<Controller>.Instance.OpenItemDetailWindow(type, id, count);
        }
    }
}
