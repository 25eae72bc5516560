/*
 * Points the player at a UI element. An optional target button is lifted out of its parent into
 * this window's button container, and a tap, slide or skill-card effect is placed over it or at a
 * given offset. The button's original parent is remembered and restored when the window closes.
 */
using UnityEngine;

namespace Galvezo.UI.UiPointing
{
    public class UiPointingWindow : Window
    {
        [SerializeField] GameObject tapEffectPrefab;
        [SerializeField] GameObject slideEffectPrefab;
        [SerializeField] GameObject skillCardTapEffectPrefab;
        [SerializeField] Transform buttonTransform;
        [SerializeField] Transform effectTransform;
        /// <summary>
        /// Only one button is tracked; a second Setup with a button overwrites both this field and
        /// emphasisButton.
        /// </summary>
        Transform tempEmphasisButtonParentTransform;
        GameObject emphasisButton;

        public override void OnOpen()
        {
            base.OnOpen();
        }

        public override void OnClose()
        {
            // 強調対象だったボタンを元の親に戻す
            if (emphasisButton != null)
            {
                // Default SetParent keeps world position, so the button returns to its old parent
                // without moving on screen.
                emphasisButton.transform.SetParent(tempEmphasisButtonParentTransform);
            }

            base.OnClose();
        }

        public void Setup(SolteRex.Action.UiPointingIconType iconType, GameObject button, Vector3 offset, bool isSkillCard)
        {
            // A null button produces no highlight and no effect at all.
            if (button == null)
            {
                return;
            }
            SetupPickUpButton(button);
            GameObject effect = isSkillCard ? CreateSkillCardPointingEffect() : CreatePointingEffect(iconType);
            // Placed in world space at the moved button's position plus offset; this position is
            // still valid because reparenting kept it unchanged.
            effect.transform.position = emphasisButton.transform.position + offset;
        }

        public void Setup(SolteRex.Action.UiPointingIconType type, Vector3 offset)
        {
            GameObject effect = CreatePointingEffect(type);
            // Without a button, the offset is local to effectTransform.
            effect.transform.localPosition = offset;
        }

        GameObject CreatePointingEffect(SolteRex.Action.UiPointingIconType type)
        {
            // Any type other than Tap gets the slide effect.
            GameObject effect = type == SolteRex.Action.UiPointingIconType.Tap ? Instantiate(tapEffectPrefab) :
                Instantiate(slideEffectPrefab);

            effect.transform.SetParent(effectTransform, false);
            return effect;
        }

        GameObject CreateSkillCardPointingEffect()
        {
            GameObject effect = Instantiate(skillCardTapEffectPrefab);

            effect.transform.SetParent(effectTransform, false);
            return effect;
        }

        /// <summary>
        /// 指定したボタンを押しやすくする
        /// </summary>
        void SetupPickUpButton(GameObject pickButton)
        {
            emphasisButton = pickButton;
            tempEmphasisButtonParentTransform = pickButton.transform.parent;
            // worldPositionStays defaults to true here, so the button keeps its screen position
            // while being drawn under this window.
            pickButton.transform.SetParent(buttonTransform);
        }
    }
}
