/*
 * Base panel for one quest entry: it shows the numbered title, the progress toward the next
 * iteration (周回) reward, and a button that opens the reward window. Awake wires the button. Setup
 * calls FindObject to resolve children lazily, then stores questId and clearCount.
 * OpenRewardWindow later passes those two values on, so it shows the quest from the most recent
 * Setup.
 */
using System.Linq;
using global::SolteRex;
using Galvezo.Icon;
using Galvezo.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect
{
    /// <summary>
    /// クエスト選択画面の情報表示
    /// </summary>
    class QuestSelectInformation : MonoBehaviour
    {
        [SerializeField]
        SyncText questTitleLabel;
        [SerializeField]
        Transform iterationRewardRoot;

        Icon.RewardIcon iterationRewardIcon;
        GameObject iterationCompleteBadge;
        SyncText iterationMessageLabel;

        static readonly MessageId QuestNameFormat = new MessageId("Msg_QuestSelect_0280"); // No.{0} {1}
        static readonly MessageId IterationMessageFormat = new MessageId("Msg_QuestSelect_0210"); // 周回 あと [n1]周

        /// <summary>
        /// Both are kept from Setup only so the reward window can be opened for this quest later.
        /// </summary>
        SolteRex.QuestID questId;
        int clearCount;
        Button rewardButton;

        protected virtual void Awake()
        {
            rewardButton = transform.Find("RewardArea/ButtonArea").GetComponent<Button>();
            // The lambda wraps the protected method so the listener calls it with no arguments.
            rewardButton.onClick.AddListener(() => OpenRewardWindow());
        }

        protected virtual void FindObject()
        {
            // iterationRewardIcon marks that the lookup has already run, so the Find calls happen
            // once per instance.
            if (iterationRewardIcon != null)
                return;

            iterationRewardIcon = iterationRewardRoot.Find("Item").GetComponent<Icon.RewardIcon>();
            iterationCompleteBadge = iterationRewardRoot.Find("Item/Badge").gameObject;
            iterationMessageLabel = iterationRewardRoot.Find("label_RewardNum").GetComponent<SyncText>();
        }

        /// <summary>
        /// UIを設定する
        /// </summary>
        /// <param name="item"></param>
        public virtual void Setup(QuestSelectModel.QuestItem item)
        {
            FindObject();

            questId = item.questId;
            clearCount = item.clearCount;

            var unknown = Singleton<Locator>.Instance.Message.GetOrDefault(new MessageId("Msg_QuestSelect_0270")); // ?????
            // The quest number is always shown, while the name is swapped for the placeholder
            // until the quest is released.
            questTitleLabel.SyncFormat(QuestNameFormat, item.number, item.release ? item.name : unknown);

            // 周回
            iterationRewardRoot.gameObject.SetActive(item.iterationRewards.Any());
            if (iterationRewardRoot.gameObject.activeSelf == true)
            {
                // Picks the first iteration reward whose threshold is still above the clear count.
                // For example, thresholds 5 and 10 with clearCount 7 select the 10 reward, and the
                // label reads 10 - 7 = 3 remaining.
                var reward = item.iterationRewards
                    .FirstOrDefault(x => item.clearCount < x.iterationCount);
                if (reward == null)
                {
                    iterationMessageLabel.gameObject.SetActive(false);
                    iterationCompleteBadge.SetActive(true);
                    // No threshold is left above the clear count, so the last reward is shown with
                    // the complete badge and the remaining-count label is hidden.
                    reward = item.iterationRewards.Last();
                }
                else
                {
                    iterationMessageLabel.gameObject.SetActive(true);
                    iterationCompleteBadge.SetActive(false);
                    iterationMessageLabel.SyncFormat(IterationMessageFormat, reward.iterationCount - item.clearCount);
                }
                iterationRewardIcon.Set(reward.reward);
            }

            // Without iteration rewards the button stays disabled, so the window cannot open for
            // such a quest.
            rewardButton.interactable = item.iterationRewards.Any();
        }

        /// <summary>
        /// 報酬ダイアログを表示する
        /// </summary>
        protected void OpenRewardWindow()
        {
            var window = Controller.Instance.AddWindow<QuestRewardWindow>(WindowType.QuestReward, Layer.FrontBack, true);
            // The values come from the last Setup call on this panel.
            window.Setup(questId, clearCount, true);
        }
    }
}
