/*
 * Overhead gauge panel for an enemy, with HP, barrier and enhance displays. The panel becomes
 * visible whenever a current HP or barrier value changes and fades out after one quiet second.
 * Each current-value update restarts a one-second timer on the gauge holder. When the timer ends,
 * the canvas alpha fades to zero over 0.2 seconds and the holder is hidden, with alpha reset to 1
 * for the next showing.
 */
using Galvezo.Camera;
using Galvezo.Character;
using Galvezo.Scene.Action.Input;
using Galvezo.UI;
using System;
using UnityEngine;

namespace Galvezo.Scene.Action.BattleUI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class OverheadInformation : MonoBehaviour, IOverheadComponent
    {
        private const float tweenAlphaTime = 0.2f;

        private CanvasGroup group;

        [SerializeField]
        private Gauge hpGauge;
        [SerializeField]
        private Gauge barrierGauge;
        [SerializeField]
        private MultiSpriteImage gaugeImage;

        [SerializeField]
        private GameObject GaugeHolder;

        [SerializeField]
        private EnhanceGauge enhanceGauge;

        private void Awake()
        {
            group = GetComponent<CanvasGroup>();

            SetEnabled(false);
            InitializedDebugText();
        }

        public void SetGaugeColor(bool isAlly)
        {
            // Ally gauges use sprite 1; all others use sprite 0.
            gaugeImage.ChangeSprite(isAlly ? 1 : 0);
        }

        public void UpdateMaxHp(int max)
        {
            UpdateMaxValue(hpGauge, max);
        }

        public void UpdateCurrentHp(int current)
        {
            UpdateCurrentValue(hpGauge, current);
        }

        public void UpdateBarrierMaxHp(int max)
        {
            UpdateMaxValue(barrierGauge, max);
        }

        public void UpdateBarrierCurrentHp(int current)
        {
            UpdateCurrentValue(barrierGauge, current);
        }

        public void SetBarrierGaugeEnabled(bool enabled)
        {
            barrierGauge.gameObject.SetActive(enabled);
        }

        public void SetEnhanceEnabled(bool enabled)
        {
            enhanceGauge.gameObject.SetActive(enabled);
        }

        public void UpdateEnhanceCurrentCount(int current, int max)
        {
            enhanceGauge.UpdateCurrentCount(current, max);
        }

        public void UpdateEnhanceElapsedTimeValue(long elapsedTime, long finishTime)
        {
            enhanceGauge.UpdateElapsedTimeValue(elapsedTime, finishTime);
        }

        public void SetEnhanceSetFinishTimeValue(long finishTime)
        {
            enhanceGauge.SetFinishTime(finishTime);
        }

        private void UpdateMaxValue(Gauge gauge, int max)
        {
            // Changing a maximum updates the gauge but does not show the panel; only current-value
            // updates do.
            gauge.SetFixedProperty(max);
            UpdateDebugText();
        }

        private void UpdateCurrentValue(Gauge gauge, int current)
        {
            SetEnabled(true);

            gauge.SetCurrentValue(current);

            // Both the pending timer and any running fade are cancelled, so an earlier timer
            // cannot hide the panel during a new display.
            LeanTween.cancel(GaugeHolder);
            LeanTween.cancel(group.gameObject);
            // The tweened value is never read. This tween only serves as a one-second delay before
            // the fade starts.
            LeanTween.value(GaugeHolder, 1.0f, 0.0f, 1.0f).setOnComplete(() =>
            {
                LeanTween.alphaCanvas(group, 0.0f, tweenAlphaTime).setOnComplete(() =>
                {
                    SetEnabled(false);
                });
            });
        }

        private void SetEnabled(bool enabled)
        {
            GaugeHolder.SetActive(enabled);
            // Alpha is set back to 1 so a panel caught mid-fade shows fully opaque again.
            group.alpha = 1.0f;
        }

        public void SetEnabledForRendering(bool enabled)
        {
        }

        #region debug

        private void InitializedDebugText()
        {
        }

        private void UpdateDebugText()
        {
        }

        #endregion debug
    }
}
