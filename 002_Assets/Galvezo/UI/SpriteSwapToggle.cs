using UnityEngine;

namespace Galvezo.UI
{
    /// <summary>
    /// ON/OFF に合わせて対象イメージ (targetGraphic) のスプライトを差し替えるトグル.
    /// </summary>
    [AddComponentMenu("UI/Galvezo/SpriteSwapToggle")]
    public class SpriteSwapToggle : Toggle
    {
        /// <summary> ON のときのスプライト </summary>
        [SerializeField]
        private Sprite onSprite;
        /// <summary> OFF のときのスプライト </summary>
        [SerializeField]
        private Sprite offSprite;

        /// <summary> 最後にスプライトへ反映した isOn </summary>
        private bool? appliedIsOn;

        protected override void OnEnable()
        {
            base.OnEnable();
            // LateUpdate doesn't run while disabled, so the sprite is reapplied on enable.
            ApplySprite();
        }

        /// <summary>
        /// onValueChanged はチュートリアルなどで RemoveAllListeners されることがあるので,
        /// リスナーには頼らず isOn の変化を毎フレーム見てスプライトを差し替える.
        /// </summary>
        private void LateUpdate()
        {
            // appliedIsOn starts null, which never equals a bool, so the first LateUpdate always
            // applies.
            if (appliedIsOn != isOn)
            {
                ApplySprite();
            }
        }

        private void ApplySprite()
        {
            // The state is recorded before the null checks, so a missing sprite isn't retried
            // every frame.
            appliedIsOn = isOn;

            var sprite = isOn ? onSprite : offSprite;
            // A missing image or sprite leaves the current sprite in place.
            if (image != null && sprite != null)
            {
                image.sprite = sprite;
            }
        }
    }
}
