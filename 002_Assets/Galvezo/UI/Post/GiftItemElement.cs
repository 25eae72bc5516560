/*
 * Fills one gift row with the reward's name and a count label, putting a rarity text before the
 * name for characters, character pieces and skill cards. The string overload converts the raw type
 * and id and forwards them to the typed overload.
 */
using System.Collections.Generic;
using Galvezo.Generic;
using SolteRex;
using UnityEngine;

namespace Galvezo.UI.Post
{
    public class GiftItemElement : MonoBehaviour
    {
        [SerializeField] SyncText itemName;
        [SerializeField] SyncText itemQuantity;

        static readonly MessageId quantityPrefix = new MessageId("Msg_Common_7060");
        static readonly MessageId rarityFormat = new MessageId("Msg_Common_7070");

        /// <summary>
        /// Rarity labels for skill cards, with entries only for C, B and A; the lookup below
        /// indexes this table directly.
        /// </summary>
        static Dictionary<SkillCardRarity, MessageId> skillcardRairtyMessage = new Dictionary<SkillCardRarity, MessageId>
        {
            { SkillCardRarity.C, new MessageId("Msg_Common_7080") },
            { SkillCardRarity.B, new MessageId("Msg_Common_7090") },
            { SkillCardRarity.A, new MessageId("Msg_Common_7100") }
        };

        public void Set(string type, string id, int count)
        {
            Set(Deserializer.ToRewardType(type), new RewardID(id), count);
        }

        public void Set(RewardType type, RewardID id, int count)
        {
            itemName.SyncItemName(type, id.Value);
            switch (type)
            {
                case RewardType.Character:
                case RewardType.CharacterPiece:
                    var character = Galvezo.Utility.Singleton<Locator>.Instance.Character.GetOrDefaultMaster(id.Value);
                    // The enum value is shifted by one for display, so an enum value of 2 is shown
                    // as 3; a missing master gives 0, and then no prefix is added.
                    var rarity = (character == null) ? 0 : (int)character.rarity + 1;
                    if (rarity > 0)
                    {
                        itemName.text = string.Format(Galvezo.Utility.Singleton<Locator>.Instance.Message.GetOrDefault(rarityFormat), rarity) + itemName.text;
                    }
                    break;
                case RewardType.SkillCard:
                    var skillcard = Galvezo.Utility.Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(id.Value));
                    // A missing card falls back to the enum's zero value before the table lookup.
                    SkillCardRarity raritySkillcard = (skillcard == null) ? 0 : skillcard.rarity;
                    itemName.text = $"{Galvezo.Utility.Singleton<Locator>.Instance.Message.GetOrDefault(skillcardRairtyMessage[raritySkillcard])}{itemName.text}";
                    break;
            }
            itemQuantity.SyncFormat(quantityPrefix, count.ToString());
        }
    }
}
