/*
 * Shows the repeat-clear reward panel on the result screen: the reward earned at the current clear
 * count, the next reward further on and how many more clears reach it. Set fills both icons from
 * the quest's reward list and lays them out. For a jewel-piece reward it also starts a character
 * release sequence and holds IsFinished false until that ends, so the result window will not move
 * past this panel. The button opens the quest reward list for the stored quest and count, so Set
 * must have run first.
 */
using System;
using System.Linq;
using Galvezo.Asset.AssetBundle;
using Galvezo.Network.Rpc;
using Galvezo.Sound;
using Galvezo.UI.QuestSelect;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace Galvezo.UI.Result
{
    public class ResultIterationReward : MonoBehaviour
    {
        [SerializeField]
        private SyncText countText;

        [SerializeField]
        private Icon.RewardIcon getRewardIcon;

        [SerializeField]
        private Icon.RewardIcon nextRewardIcon;

        [SerializeField]
        private GameObject arrowObject;

        [SerializeField]
        private SyncText nextCountText;

        [SerializeField]
        private Button iterationRewardButton;

        /// <summary>
        /// False only while the jewel-piece release sequence started by Set is pending; the result
        /// window checks it before sliding this panel away.
        /// </summary>
        public bool IsFinished { get; private set; }

        private QuestID questId;
        private int iterationCount;

        private static MessageId NextCountTextFormat = new MessageId("Msg_Result_0060");

        void Awake() {
            this.iterationRewardButton.onClick.AddListener(() => {
                var window = Controller.Instance.AddWindow<QuestRewardWindow>(WindowType.QuestReward, Layer.FrontBack, true);
                window.Setup(this.questId, this.iterationCount, false);
            });
        }

        public void Set(
            QuestID questId,
            Galvezo.QuestIterationRewardSetting[] rewardList,
            int iterationCount
        )
        {
            this.IsFinished = true;

            this.questId = questId;
            this.iterationCount = iterationCount;
            this.countText.text = iterationCount.ToString();

            // Both lookups take the first match in array order: getReward is the entry for exactly
            // this clear count, nextReward the first entry with a higher count, and either is null
            // when nothing matches.
            var getReward = rewardList
                .Where(x => x.iterationCount == iterationCount)
                .FirstOrDefault();
            var nextReward = rewardList
                .Where(x => x.iterationCount > iterationCount)
                .FirstOrDefault();

            if (getReward != null)
            {
                this.getRewardIcon.Set(getReward.reward);
                // Long-tapping an icon opens the item detail window for that reward.
                this.getRewardIcon.OnLongTap += OpenItemDetail;

                SoundManager.Instance.PlaySystemSe("se_result_loop_reward");
                
                // 和玉の場合は演出
                if (getReward.reward.type == RewardType.JewelPiece)
                {
                    this.IsFinished = false;
                    // The release sequence starts half a second later; AddTo ties the timer to
                    // this object, so it is dropped if the panel is destroyed first.
                    var cutInTime = TimeSpan.FromSeconds(0.5);
                    Observable.Timer(cutInTime)
                        .Subscribe(_ =>
                        {
                            new ResultReleaseCharacter(getReward.reward)
                                .Play(() => {
                                    this.IsFinished = true;
                                });
                        })
                        .AddTo(gameObject);
                }
            }

            if (nextReward != null)
            {
                this.nextRewardIcon.Set(nextReward.reward);
                this.nextRewardIcon.OnLongTap += OpenItemDetail;
                // Shows the clears still needed, e.g. count 3 with the next reward at 5 passes 2.
                this.nextCountText.SyncFormat(NextCountTextFormat, new object[]{nextReward.iterationCount - iterationCount});
            }

            // When only one icon has a reward it is moved to x = 0, keeping its y, and the arrow
            // and the empty icon are hidden; with both or neither the layout is left as is.
            if (getReward != null && nextReward == null)
            {
                this.getRewardIcon.Set(getReward.reward);

                var trans = this.getRewardIcon.GetComponent<RectTransform>();
                trans.anchoredPosition = new Vector2(0, trans.anchoredPosition.y);
                this.arrowObject.SetActive(false);
                this.nextRewardIcon.gameObject.SetActive(false);
            }
            else if (getReward == null && nextReward != null)
            {
                this.nextRewardIcon.Set(nextReward.reward);

                var trans = this.nextRewardIcon.GetComponent<RectTransform>();
                trans.anchoredPosition = new Vector2(0, trans.anchoredPosition.y);
                this.arrowObject.SetActive(false) ;
                this.getRewardIcon.gameObject.SetActive(false);
            }
        }

        private void OpenItemDetail(RewardType type, RewardID id, int count)
        {
            Galvezo.ControllerExtension.OpenItemDetailWindow(Controller.Instance, type, id, count);
        }
    }
}
