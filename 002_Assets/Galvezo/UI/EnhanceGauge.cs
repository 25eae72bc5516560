/*
 * Drives a time gauge that fills toward a finish time, plus a frame image chosen by count. Times
 * are treated as milliseconds: the tween runs for (finish − elapsed)/1000 seconds, and fillAmount
 * is the tweened value divided by finishTime. So elapsed 30000 with finish 60000 starts at half
 * fill and reaches full after 30 s.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI
{
    public class EnhanceGauge : MonoBehaviour
    {
        [SerializeField] private Image timeGaugeImage;
        [SerializeField] private MultiSpriteImage gaugeFrameImages;

        public void SetFinishTime(long finishTime)
        {
            timeGaugeImage.fillAmount = 0;
            StartTween(0, finishTime);
        }
        
        public void UpdateElapsedTimeValue(long elapsedTime, long finishTime)
        {
            StartTween(elapsedTime, finishTime);
        }

        private void StartTween(float elapsedTime, float finishTime)
        {
            if (timeGaugeImage == null)
            {
                return;
            }
            if (LeanTween.isTweening(timeGaugeImage.gameObject))
                LeanTween.cancel(timeGaugeImage.gameObject);

            LeanTween.value(timeGaugeImage.gameObject, (float val) =>
            {
                timeGaugeImage.fillAmount = val / finishTime;
            }, elapsedTime, finishTime, (finishTime - elapsedTime) / 1000.0f);
        }

        public void UpdateCurrentCount(int current, int max)
        {
            var index = CalculateSpriteImageIndex(gaugeFrameImages.SpriteImageCount, current, max);
            gaugeFrameImages.ChangeSprite(index);
        }

        private int CalculateSpriteImageIndex(int spriteImageCount, int current, int max)
        {
            var currentRate = Mathf.InverseLerp(0, max, current);
            var spriteImageInterval = (float)max / spriteImageCount;
            // currentRate divided by (interval/max) equals currentRate times the sprite count.
            // With 4 sprites and max 10, current 5 gives index 2, and current 10 gives 4, which is
            // clamped to index 3.
            return Mathf.Clamp((int)(currentRate / (spriteImageInterval / max)), 0, spriteImageCount - 1);
        }
    }
}
