/*
 * Name and HP panel shown around a player. SetHp shows the gauge and restarts a one-second timer.
 * When the timer ends, the gauge's CanvasGroup fades out over 0.2 seconds and the gauge is then
 * hidden.
 */
using Galvezo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Scene.Action.BattleUI
{
    public class PlayerAroundInformation : MonoBehaviour, IOverheadComponent
    {
        [SerializeField]
        private Text playerNameText;
        [SerializeField]
        private Image shiledImage;
        [SerializeField]
        private MultiSpriteImage hpBar;

        [SerializeField]
        private Gauge gauge;

        CanvasGroup gaugeGroup;
        int? gaugeFadeId;

        private void Awake()
        {
            // The gauge object needs its own CanvasGroup, because fading acts on it rather than on
            // the whole panel.
            gaugeGroup = gauge.GetComponent<CanvasGroup>();
        }

        public void SetPlayerName(string name)
        {
            playerNameText.text = name;
        }

        public void SetTeamColor(bool pvpOpponent)
        {
            playerNameText.color = pvpOpponent ? Color.red : Color.white;
            hpBar.ChangeSprite(pvpOpponent ? 1 : 0);
        }

        public void SetGaugeColor(bool own)
        {
            // The own player gets sprite 0; others get sprite 1.
            hpBar.ChangeSprite(own ? 0 : 1);
        }

        public void SetHp(int max, int now)
        {
            SetGaugeEnabled(true);

            gauge.SetFixedProperty(max);
            gauge.SetCurrentValue(now);
            
            // The timer tween runs on this GameObject, while the fade runs on the gauge's
            // GameObject. The fade is therefore cancelled separately, by its stored id.
            LeanTween.cancel(gameObject);
            if (gaugeFadeId.HasValue)
            {
                LeanTween.cancel(gaugeGroup.gameObject, gaugeFadeId.Value);
                gaugeFadeId = null;
            }
            LeanTween.value(gameObject, 1.0f, 0.0f, 1.0f).setOnComplete(() =>
            {
                // The fade's id is kept so the next SetHp can stop it before it hides the gauge.
                gaugeFadeId = LeanTween.alphaCanvas(gaugeGroup, 0.0f, 0.2f).setOnComplete(() =>
                {
                    SetGaugeEnabled(false);
                }).id;
            });
        }

        public void SetGaugeEnabled(bool enabled)
        {
            gauge.gameObject.SetActive(enabled);
            gaugeGroup.alpha = 1.0f;
        }

        public void EnableShield(bool flag)
        {
            shiledImage.enabled = flag;
        }
        public void SetEnabledForRendering(bool enabled)
        {
        }
        public void SetEnabledPlayerName(bool enable)
        {
            playerNameText.gameObject.SetActive(enable);
        }

    }
}
