/*
 * Icon for general reward items. Set fills the common background, frame and item sprite, and for
 * cards it also loads an effect prefab asynchronously and places it over the icon. The
 * background's Button forwards taps and long taps to OnSelect and OnLongTap.
 */
using Galvezo.Asset;
using Galvezo.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Icon
{
    /// <summary>
    /// 一般的なアイテム用のアイコン
    /// </summary>
    internal class ItemIcon : MonoBehaviour
    {
        [SerializeField] private IconImage iconImage;
        [SerializeField] private IconImage backgroundImage;
        [SerializeField] private IconImage frameImage;
        public event System.Action OnSelect = () => {};
        public event System.Action OnLongTap = () => {};

        private bool isGenerateEffect;
        private GameObject effectObject;

        private void Awake()
        {
            // Expects a Galvezo Button on the background; the events have empty defaults, so the
            // listeners need no null check.
            var button = backgroundImage.GetComponent<Galvezo.UI.Button>();
            button.onClick.AddListener(() => { OnSelect(); });
            button.onLongTap.AddListener(() => { OnLongTap(); });
        }
        public void Set(SolteRex.RewardID id, SolteRex.RewardType type)
        {
            switch(type)
            {
                case SolteRex.RewardType.Character:
                case SolteRex.RewardType.Piece:
                case SolteRex.RewardType.Skill:
                    // Characters, pieces and skill cards are refused here; RewardIcon builds other
                    // icon types for them.
                    throw new System.NotSupportedException();
                default:
                    backgroundImage.SetCommonItemBackground(false);
                    frameImage.SetCommonItemFrame(false);
                    iconImage.Set(SolteRex.IconType.Common_Item, type.GetIconId(id), false, false);

                    if (type == SolteRex.RewardType.Card)
                    {
                        // The flag is set before loading starts so the callback can tell whether a
                        // card is still shown when the effect arrives.
                        isGenerateEffect = true;
                        SetEffect();
                    }
                    else
                    {
                        isGenerateEffect = false;

                        if (effectObject != null)
                        {
                            Object.Destroy(effectObject);
                        }
                    }
                    break;
            }
        }

        public void SetActiveFrame(bool active)
        {
            frameImage.gameObject.SetActive(active);
        }

        private void SetEffect()
        {
            // AddTo ties the load coroutine to this object's lifetime, so destroying the icon
            // stops it.
            Observable.FromCoroutine(_ => IconLoader.CommonIcon.GetCardEffectAsync(SetEffect))
                .Subscribe()
                .AddTo(gameObject);
        }

        private void SetEffect(GameObject cardEffect)
        {
            // Skips when the icon has since been set to a non-card item or an effect already
            // exists, so repeated card Sets never stack effects.
            if(this.isGenerateEffect == false || this.effectObject != null)
            {
                return;
            }
            this.effectObject = Instantiate(cardEffect, iconImage.transform);
            // Scales against a 160-unit base width; an 80-wide icon gives a scale of 0.5.
            this.effectObject.GetComponent<RectTransform>().localScale = Vector2.one * (this.iconImage.rectTransform.rect.width / 160 );
        }
    }
}
