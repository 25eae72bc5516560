/*
 * Fills a level panel's texts, experience gauges and arrow for the strengthening screens, finding
 * each widget by child name under this transform. The first Setup shows a before/after level
 * preview with one gauge. The second shows a finished result with a base gauge and an overlay
 * gauge. SetupLimitBreak only rewrites the before and after texts. Every call rewrites its widgets
 * fully, so calls can repeat, even every frame.
 */
using SolteRex;

namespace Galvezo.UI.Strengthening
{
    using UnityEngine;

    public class LevelVariation : MonoBehaviour
    {
        /// <summary>
        /// Color code passed into the level and limit break messages to highlight a raised value.
        /// </summary>
        private readonly string statusUpdateColor = "#00FF48FF";

        /// <summary>
        /// 強化前確認等に利用する
        /// </summary>
        public void Setup(int maxLevel, int currentLevel, int? afterLevel, int currentExp, int nextExp)
        {
            var beforeText = transform.Find("before").GetComponent<SyncText>();
            beforeText.SyncFormat(new MessageId("Msg_Str_0290"), currentLevel, maxLevel);

            var afterText = transform.Find("after").GetComponent<SyncText>();
            // Without an after level the text component is disabled, so a value from an earlier
            // call is hidden rather than shown stale.
            afterText.enabled = afterLevel.HasValue;
            if (afterLevel.HasValue)
            {
                afterText.SyncFormat(new MessageId("Msg_Str_0300"), afterLevel.Value);
            }

            var nextTransform = transform.Find("label_exp_next");
            // This child is optional here, and panels without it skip the remaining-experience
            // label.
            if (nextTransform)
            {
                var nextExpLabel = nextTransform.GetComponent<SyncText>();
                nextExpLabel.SyncFormat(new MessageId("Msg_Str_0110"), nextExp - currentExp);
            }

            var expGauge = transform.Find("exp_gauge_base/gauge").GetComponent<UnityEngine.UI.Image>();
            // Zero current and zero needed experience is the capped case and shows a full gauge;
            // otherwise 30 of 120, for example, gives a fill of 0.25.
            if (currentExp == 0 && nextExp == 0)
            {
                expGauge.fillAmount = 1f;
            }
            else
            {
                expGauge.fillAmount = (float)currentExp / (float)nextExp;
            }

            // 矢印は強化状態
            var arrow = transform.Find("common_arrow");
            arrow.gameObject.SetActive(afterLevel.HasValue);
        }

        /// <summary>
        /// 強化で上がった数値表示用
        /// Update関数中の利用を想定
        /// </summary>
        public void Setup(int maxLevel, int currentLevel, int afterLevel, int beforeExp, int afterExp, int nextExp)
        {
            var isLevelup = afterLevel > currentLevel;

            var level = transform.Find("lavelText").GetComponent<SyncText>();

            var expGaugeCommon = transform.Find("common_exp_gauge").GetComponent<UnityEngine.UI.Image>();
            var expGaugeExUp = transform.Find("common_exp_up_gauge").GetComponent<UnityEngine.UI.Image>();

            var nextTransform = transform.Find("label_exp_next");

            // On a level up the base gauge empties and only the overlay shows progress into the
            // new level; otherwise 20 before and 50 after of 100 gives 0.2 under 0.5.
            if (isLevelup)
            {
                level.SyncFormat(new MessageId("Msg_Str_0310"), statusUpdateColor, afterLevel, maxLevel);

                expGaugeCommon.fillAmount = 0;
                expGaugeExUp.fillAmount = (afterExp == 0 && nextExp == 0) ? 1 : (float)afterExp / (float)nextExp;
            }
            else
            {
                level.SyncFormat(new MessageId("Msg_Str_0100"), afterLevel, maxLevel);

                expGaugeCommon.fillAmount = (float)beforeExp / (float)nextExp;
                expGaugeExUp.fillAmount = (afterExp == 0 && nextExp == 0) ? 1 : (float)afterExp / (float)nextExp;
            }

            // Unlike the first Setup, this child is used without a check here, so it must exist.
            var nextExpLabel = nextTransform.GetComponent<SyncText>();
            nextExpLabel.SyncFormat(new MessageId("Msg_Str_0110"), nextExp - afterExp);
        }

        /// <summary>
        /// 限界突破用
        /// </summary>
        public void SetupLimitBreak(int beforeLevel, int limitBreakLevel)
        {
            var beforeText = transform.Find("before").GetComponent<SyncText>();
            beforeText.SyncFormat(new MessageId("Msg_Str_0230"), beforeLevel, beforeLevel);

            var afterText = transform.Find("after").GetComponent<SyncText>();
            afterText.SyncFormat(new MessageId("Msg_Str_0240"), beforeLevel, statusUpdateColor, limitBreakLevel);
        }
    }
}
