/*
 * Shows a large skill card panel with level, name, ruby, rarity and flavor text, taken from the
 * Locator's skill card settings and messages. The first SetUp overload looks up the card
 * classification, takes its limit level and passes on to the second overload. The second fills the
 * texts, hides the panel until the icon material finishes loading, and wires the optional tap and
 * long-tap callbacks. UpdateLevelDisplay and SetAlpha change the shown level and the icon
 * material's opacity afterwards.
 */
using Galvezo.Asset;
using Galvezo.UI;
using Galvezo.Utility;
using SolteRex;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Icon
{
    using Environment = System.Environment;
    public class SkillCardIconLarge : MonoBehaviour
    {
        static readonly MessageId levelTextFormat = new MessageId("Msg_Common_6040");

        [SerializeField]
        RawImage skillIconImage;
        [SerializeField]
        Galvezo.UI.Button tapFiled;
        [SerializeField]
        SyncText levelText;
        [SerializeField]
        Text cardNameRubyText;
        [SerializeField]
        Text cardNameText;
        [SerializeField]
        SyncText rarityText;
        [SerializeField]
        Text flavorText;

        public void SetUp(SkillCardId skillCardId, Action onTap, Action onLongTap)
        {
            var limitLevel = Extensions.GetLimitLevel(Singleton<Locator>.Instance.SkillCard.GetOrDefault(skillCardId).classification);
            SetUp(skillCardId, limitLevel, onTap, onLongTap);
        }

        public void SetUp(SkillCardId skillCardId, int level, Action onTap = null, Action onLongTap = null)
        {
            var setting = Singleton<Locator>.Instance.SkillCard.GetOrDefault(skillCardId);
            var cardName = Singleton<Locator>.Instance.Message.GetNameOrDefault(skillCardId.Value);
            var cardNameRuby = Singleton<Locator>.Instance.Message.GetRubyOrDefault(skillCardId.Value);
            var flavor = Singleton<Locator>.Instance.Message.GetDescOrDefault(skillCardId.Value);
            var rarity = setting.rarity;

            levelText.SyncFormat(levelTextFormat, level);
            cardNameText.text = cardName;
            cardNameRubyText.text = cardNameRuby;
            // Each <br> tag in the flavor text becomes a platform newline so the Text component
            // breaks the line there.
            flavorText.text = flavor.Replace("<br>", Environment.NewLine);
            rarityText.text = rarity.ToString();

            // The panel stays hidden until the material arrives, so the icon never shows without
            // it; the load callback makes it active again.
            gameObject.SetActive(false);
            SkillCardMaterialLoader.LoadMaterialAsync(setting.icon)
                .Subscribe(loadedMaterial =>
                {
                    skillIconImage.material = loadedMaterial;
                    gameObject.SetActive(true);
                });

            // The tap area is enabled only when at least one callback is given, so a panel with no
            // callbacks ignores taps.
            tapFiled.enabled = onTap != null || onLongTap != null;
            if (onTap != null)
            {
                tapFiled.onClick.AddListener(() => onTap());
            }
            if (onLongTap != null)
            {
                tapFiled.onLongTap.AddListener(() => onLongTap());
            }
        }

        public void UpdateLevelDisplay(int level)
        {
            levelText.SyncFormat(levelTextFormat, level);
        }

        public void SetAlpha(float alpha)
        {
            // Writes the _Main_Opacity shader property on the image's current material, which is
            // the one SetUp assigns once loading completes.
            skillIconImage.material.SetFloat("_Main_Opacity", alpha);
        }
    }
}
