/*
 * Fills one row of the gokui summary for a given gokui: the character's points go in the first
 * value text, each equipped card's points in the following ones, and their sum in the total. The
 * total decides whether a mastery is activated, which switches the mastery text and the background
 * images between their active and inactive colors. SetNone blanks the row when there is no gokui
 * to show.
 */
namespace Galvezo.UI.Deck
{
    using System.Linq;

    using UnityEngine;
    using UnityEngine.UI;

    using SolteRex;

    using Galvezo.Status;
    using Galvezo.Utility;

    internal class GokuiBreakdown : MonoBehaviour
    {
        [SerializeField]
        private SyncText nameText = null;
        
        [SerializeField]
        private SyncText[] valueTexts = null;

        [SerializeField]
        private SyncText totalValueText = null;

        [SerializeField]
        private SyncText masteryText = null;

        [SerializeField]
        private GokuiBackImage[] backImages = null;

        public void UpdateValue(GokuiSetting gokuiSetting, CharacterMasterSetting character, SkillCardSetting[] cards)
        {
            var total = new GokuiPoint(0);
            this.nameText.SyncName(gokuiSetting.Id.Value);
            // The character always occupies valueTexts[0], so card i-1 maps to text i; with three
            // value texts and one card, the row reads character, card0, dash.
            var characterSkillPoint = this.GetPoint(gokuiSetting.Id, character);
            total += characterSkillPoint;
            this.valueTexts[0].text = characterSkillPoint.ToString();
            for (int i = 1; i < this.valueTexts.Length; i++)
            {
                if (cards.Length > i - 1)
                {
                    var point = this.GetPoint(gokuiSetting.Id, cards[i - 1]);
                    total += point;
                    this.valueTexts[i].text = point.ToString();
                }
                else
                {
                    // Value texts beyond the number of cards show a dash instead of zero.
                    this.valueTexts[i].text = "-";
                }
            }

            this.totalValueText.text = total.Value.ToString();
            var activatedMastery = GokuiCalculator.GetActivatedMastery(gokuiSetting, total);
            this.masteryText.color = activatedMastery == null ? Color.gray : Color.white;
            for (int i = 0; i < this.backImages.Length; i++)
            {
                this.backImages[i].image.color = activatedMastery == null ? this.backImages[i].inactiveColor : this.backImages[i].activeColor;
            }

            // With nothing activated, the mastery of the first point requirement is named instead,
            // still drawn in gray by the color set above.
            if (activatedMastery == null)
            {
                activatedMastery = gokuiSetting.PointRequirements.First().Value;
            }

            var masterySetting = Singleton<Locator>.Instance.Mastery.GetOrDefault(activatedMastery);
            this.masteryText.Sync(new MessageId(masterySetting.nameId));
        }

        /// <summary>
        /// Sums the points from each of the character's three gokui slots whose id equals key; if
        /// two slots share the key, both count, so 3 and 2 give 5.
        /// </summary>
        private GokuiPoint GetPoint(GokuiId key, CharacterMasterSetting character)
        {
            var point = new GokuiPoint(0);
            if (character.gokui1Id == key)
            {
                point += character.gokuiPoint1;
            }

            if (character.gokui2Id == key)
            {
                point += character.gokuiPoint2;
            }

            if (character.gokui3Id == key)
            {
                point += character.gokuiPoint3;
            }

            return point;
        }

        /// <summary>
        /// Uses the same summing as the character overload, over the card's three gokui slots.
        /// </summary>
        private GokuiPoint GetPoint(GokuiId key, SkillCardSetting card)
        {
            var point = new GokuiPoint(0);
            if (card.gokui1Id == key)
            {
                point += card.gokui1Point;
            }

            if (card.gokui2Id == key)
            {
                point += card.gokui2Point;
            }

            if (card.gokui3Id == key)
            {
                point += card.gokui3Point;
            }

            return point;
        }

        /// <summary>
        /// Clears the texts and sets every back image to its inactive color; the GameObject's
        /// active state is left unchanged.
        /// </summary>
        public void SetNone()
        {
            this.nameText.text = string.Empty;
            this.masteryText.text = string.Empty;
            this.totalValueText.text = string.Empty;
            for (int i = 0; i < this.valueTexts.Length; i++)
            {
                this.valueTexts[i].text = string.Empty;
            }

            for (int i = 0; i < this.backImages.Length; i++)
            {
                this.backImages[i].image.color = backImages[i].inactiveColor;
            }
        }

        [System.Serializable]
        private struct GokuiBackImage
        {
            public Image image;
            public Color activeColor;
            public Color inactiveColor;
        }
    }
}
