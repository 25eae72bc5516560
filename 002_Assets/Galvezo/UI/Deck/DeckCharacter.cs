/*
 * Draws one team slot: the character's icon, rarity frame, background and stars, janken attribute
 * and level, plus its equipped skill card icons and the masteries those cards activate. The owning
 * deck calls Setup with the slot index and data. Taps on the slot, its cards or the mastery button
 * are raised as events carrying the index, the card or the mastery list, so the view keeps no team
 * state of its own. A null character leaves the view unchanged, since the deck hides it.
 */
using SolteRex;
using Galvezo.Generic;
using Galvezo.Icon;
using Galvezo.Network.Rpc;
using Galvezo.Status;
using Galvezo.Utility;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Deck
{
    using Character = Galvezo.Network.Rpc.Character;
    public class DeckCharacter : MonoBehaviour
    {
        [SerializeField] private SkillCardIcon      cardIconPrefab;
        [SerializeField] private IconImage          iconImage;
        [SerializeField] private IconImage          jankenIcon;
        [SerializeField] private RarityStar         rarityStar;
        [SerializeField] private MultiSpriteImage   rarityFrame;
        [SerializeField] private MultiSpriteImage   rarityBackground;
        [SerializeField] private SyncText           level;
        [SerializeField] private Transform[]        cardIconSlots;
        [SerializeField] private DeckCharacterGokuiItem[] gokuiDisplays;
        [SerializeField] private Button             gokuiDetailButton;


        /// <summary>
        /// Each event starts with a no-op handler, so it can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event System.Action<int>             onSelect                = (_ => { });
        public event System.Action<int>             onSelectSkillCard       = (_ => { });
        public event System.Action<int>             onLongTapCharacter      = (_ => { });
        public event System.Action<SkillCard>       onLongTapSkillCard      = (_ => { });
        public event System.Action<List<MasteryId>> onTapActiveGokuiDetail  = (_ => { });

        /// <summary>
        /// TextMesh Pro rich text: the "Lv." prefix is drawn at 70% size with the L in red,
        /// followed by the level number.
        /// </summary>
        const string levelFormat        = "<size=70%><#FF0000FF>L</color>v.</size>{0}";
        const string gokuiLevelFormat   = "LV.{0}";

        public int Index
        { get; private set; }

        public void Setup(int index, Character character, List<SkillCard> cards)
        {
            Index = index;

            // ダミーキャラクター
            if(character == null)
            {
                return;
            }

            jankenIcon  .gameObject.SetActive(character != null);
            rarityStar  .gameObject.SetActive(character != null);
            
            // ダミーキャラ対策
            iconImage.color = character != null ? Color.white : Color.black;
            iconImage.Set(IconType.Character, new IconID(character.Icon), true, true);

            var spriteIndex = GetSpriteIndexForRarity(character.Rarity);
            rarityFrame         .ChangeSprite(spriteIndex);
            rarityBackground    .ChangeSprite(spriteIndex);
            rarityStar.Set(character.Rarity);

            jankenIcon.SetJankenIcon(Deserializer.ToJanken(character.JankenAttribute), false);
            level.text = string.Format(levelFormat, character.Level);

            // Old icons in each slot are destroyed first. Unity defers Destroy to the end of the
            // frame, so destroying children does not disturb this loop over them.
            for (int i = 0; i < cardIconSlots.Length; i++)
            {
                foreach (Transform t in cardIconSlots[i])
                {
                    GameObject.Destroy(t.gameObject);
                }

                // Slots past the card count stay empty. For example, two cards with three slots
                // leave the third slot blank.
                var equip = cards.Count > i ? cards[i] : null;
                if (equip == null) continue;

                var masterData = Locator.Instance.SkillCard.GetOrDefault(new SkillCardId(equip.MasterSkillCardId));
                var card = Instantiate(cardIconPrefab, cardIconSlots[i], false);
                card.Set(masterData.id.Value, masterData.icon, masterData.rarity, equip.CurrentLevel);
                // Tapping any card reports this slot's index, not the card itself. A long tap
                // passes the card, which each loop iteration captures separately.
                card.onSelect       += _ => OnSelectSkillCard();
                card.onLongTap      += _ => OnLongTapSkillCard(equip);
            }

            // 極意一覧ボタン
            {
                var masterData      = Locator.Instance.Character.GetOrDefaultMaster(character.MasterId);
                // Cards whose master entry is not found are dropped before the mastery
                // calculation.
                var skillCardSettings  
                    = cards.Select(i=> Locator.Instance.SkillCard.GetOrDefault(new SkillCardId(i.MasterSkillCardId))).Where(i => i != null).ToArray();

                var activeMasteries = GokuiCalculator.CalculateActivatedMastery(masterData, skillCardSettings);

                // The button is clickable only when at least one mastery is active. The displays
                // show the first masteries in order and disable the rest.
                gokuiDetailButton.interactable = activeMasteries.Count != 0;
                for (int i = 0; i < gokuiDisplays.Length; i++)
                {
                    if (activeMasteries.Count > i)
                    {
                        gokuiDisplays[i].Setup(activeMasteries[i]);
                    }
                    else
                    {
                        gokuiDisplays[i].SetDisable();
                    }
                }

                // Listeners are cleared first, so a repeated Setup leaves a single handler bound
                // to the latest mastery list.
                gokuiDetailButton.onClick.RemoveAllListeners();
                gokuiDetailButton.onClick.AddListener(() => onTapActiveGokuiDetail(activeMasteries));
            }
        }

        /// <summary>
        /// UnityEvent登録用の関数
        /// </summary>
        public void OnSelect()
        {
            onSelect(Index);
        }

        /// <summary>
        /// UnityEvent登録用の関数
        /// </summary>
        public void OnLongTapCharacter()
        {
            onLongTapCharacter(Index);
        }

        /// <summary>
        /// UnityEvent登録用の関数
        /// </summary>
        public void OnSelectSkillCard()
        {
            onSelectSkillCard(Index);
        }

        /// <summary>
        /// UnityEvent登録用の関数
        /// </summary>
        public void OnLongTapSkillCard(SkillCard card)
        {
            onLongTapSkillCard(card);
        }

        private int GetSpriteIndexForRarity(int rarity)
        {   
            // Rarity is 1-based and sprite indices are 0-based, so rarity 3 selects sprite 2.
            return rarity - 1;
        }
    }
}
