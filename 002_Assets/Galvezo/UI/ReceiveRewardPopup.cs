/*
 * Plays a reward-received animation for one reward and closes only when back is pressed after the
 * animation has finished. Set instantiates the Spine prefab, shows either the item set or the Zeni
 * set, fills the icon or amount, and starts the front and back-start animations. When the
 * back-start animation ends, isComplete is set. The back key then plays the back-end animation and
 * closes in its callback. Closing runs the optional onClose callback before the base close.
 */
using System;
using Galvezo.Icon;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using Galvezo.Sound;

namespace Galvezo.UI
{
    public class ReceiveRewardPopup : Window
    {
        /// <summary>
        /// Animation names for one reward kind: front plays alongside backStart, and backEnd plays
        /// on dismissal.
        /// </summary>
        [Serializable]
        private struct AnimationSet
        {
            [SerializeField] public string front;
            [SerializeField] public string backStart;
            [SerializeField] public string backEnd;
        }

        [SerializeField] private GameObject spinePrefab;

        [SerializeField] private AnimationSet itemAnimation;
        [SerializeField] private AnimationSet jennyAnimation;

        private SpineUIController frontSpine;
        private SpineUIController backSpine;
        /// <summary>
        /// False from each Set until backStart finishes. While it is false, OnBackKey plays nothing
        /// and closes nothing but still returns true.
        /// </summary>
        private bool isComplete;

        private SolteRex.RewardType type;
        private Action onClose;
        public override void OnClose()
        {
            onClose?.Invoke();
            base.OnClose();
        }

        public override bool OnBackKey()
        {
            if (isComplete)
            {
                // Zeni uses jennyAnimation and every other type uses itemAnimation, matching the
                // set that Set made visible.
                backSpine.Play((type == SolteRex.RewardType.Zeni ? jennyAnimation : itemAnimation).backEnd, () => CloseWindow());
            }
            return true;
        }

        public void Set(SolteRex.RewardType rewardType, RewardID rewardId, int rewardCount, Action onClose = null)
        {
            this.onClose = onClose;
            type = rewardType;
            // Each call creates a new Spine instance as a child and finds its parts by name;
            // frontSpine and backSpine point at the newest instance.
            var spine = UnityEngine.Object.Instantiate(spinePrefab, transform, false);

            var itemSet = spine.transform.Find("ItemSet");
            var jennySet = spine.transform.Find("JennySet");

            frontSpine = spine.transform.Find("Front").GetComponent<SpineUIController>();
            backSpine = spine.transform.Find("Back").GetComponent<SpineUIController>();

            itemSet.gameObject.SetActive(rewardType != SolteRex.RewardType.Zeni);
            jennySet.gameObject.SetActive(rewardType == SolteRex.RewardType.Zeni);
            isComplete = false;
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySystemSe("se_sys_login_bonus");
            // Zeni writes the amount as text into the Zeni set; every other type fills the item
            // icon with its type, id and count.
            switch (rewardType)
            {
                default:
                    itemSet.transform.Find("Icon").GetComponent<RewardIcon>().Set(new RewardSetting
                    {
                        type = rewardType,
                        id = rewardId,
                        number = rewardCount
                    });
                    frontSpine.Play(itemAnimation.front);
                    backSpine.Play(itemAnimation.backStart, CompleteAnimation);
                    break;
                case SolteRex.RewardType.Zeni:
                    jennySet.transform.Find("TextZeni/Num").GetComponent<SyncText>().text = rewardCount.ToString();
                    frontSpine.Play(jennyAnimation.front);
                    backSpine.Play(jennyAnimation.backStart, CompleteAnimation);
                    break;
            }
        }

        private void CompleteAnimation()
        {
            isComplete = true;
        }
    }
}
