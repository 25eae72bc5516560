/*
 * Keeps the skill cards equipped on each character, keyed by character index, plus the index
 * currently being edited. EquippedCheck reports why a card can or cannot go on the current
 * character, and EquipCard applies the change: it unequips a card the current character already
 * has, moves a card from another character, or adds a free card, setting Dirty whenever a list
 * changes. CharacterIndexOf and SlotIndexOf locate a card by its id.
 */
namespace Galvezo.UI.Deck
{
    using System.Collections.Generic;
    using System.Linq;

    using SolteRex;

    using Galvezo.Network.Rpc;
    using Galvezo.Utility;

    /// <summary>
    /// デッキを装備状態から表現するクラス.
    /// </summary>
    internal struct SkillCardEquipmentInformation
    {
        /// <summary>
        /// Allows at most three cards per character; both EquippedCheck and EquipCard stop at this
        /// count.
        /// </summary>
        private const int EquipmentLimit = 3;

        /// <summary>
        /// 編集中のキャラクターキー.
        /// </summary>
        public int currentIndex;

        /// <summary>
        /// キャラクターキーから編成されたカードのマップ
        /// </summary>
        public Dictionary<int, List<SkillCard>> equipments;

        public List<SkillCard> CurrentEquipment => this.equipments[this.currentIndex];

        public bool Dirty { get; private set; }

        /// <summary>
        /// カードを装備できるかチェックする.
        /// </summary>
        /// <param name="card"></param>
        /// <returns></returns>
        public EquippedError EquippedCheck(SkillCard card)
        {
            // This is checked before the limit, so a full character can still take off one of its
            // own cards.
            var equippedCharacterId = this.CharacterIndexOf(card.Id);
            if (equippedCharacterId == this.currentIndex)
            {
                // 現在のキャラクターが装備したカードを装備しようとした場合. = はずす
                return EquippedError.EquippedMyself;
            }

            if (this.equipments[this.currentIndex].Count >= EquipmentLimit)
            {
                // 上限値まで装備していた場合.
                return EquippedError.EquippedLimit;
            }

            // A card held by another character is reported here, before the category check,
            // whereas EquipCard moves such a card only after its own category check.
            if (0 <= equippedCharacterId)
            {
                // 他のキャラクターが装備していた場合.
                return EquippedError.EquippedOther;
            }
            
            // カテゴリを比較
            var setting = Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(card.MasterSkillCardId));
            var hasDuplicate = this.equipments[this.currentIndex].Any(x =>
            {
                var equipped = Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(x.MasterSkillCardId));
                // A card with an empty category never counts as a duplicate. For example, with
                // equipped categories A and empty, a new card of category A gives Duplicate, while
                // a new card with an empty category passes.
                if (string.IsNullOrEmpty(equipped.categoryId.Value) || string.IsNullOrEmpty(setting.categoryId.Value))
                {
                    return false;
                }

                return equipped.categoryId == setting.categoryId;
            });
            if (hasDuplicate)
            {
                return EquippedError.Duplicate;
            }

            // 自由に装備できる
            return EquippedError.None;
        }

        /// <summary>
        /// カードを装備する.
        /// </summary>
        /// <param name="card"></param>
        public void EquipCard(SkillCard card)
        {
            var equippedCharacterId = this.CharacterIndexOf(card.Id);
            var equippedSlotId = this.SlotIndexOf(card.Id);
            if (equippedCharacterId == this.currentIndex)
            {
                // equippedSlotId is the position in the current list because the card belongs to
                // it; removing it toggles the card off.
                this.equipments[this.currentIndex].RemoveAt(equippedSlotId);
                this.Dirty = true;
                // 現在のキャラクターが装備したカードを装備しようとした場合. = はずす
                return;
            }

            // The limit is checked before the card is taken from another character, so a move to a
            // full character changes neither list.
            if (this.equipments[this.currentIndex].Count >= EquipmentLimit)
            {
                return;
            }
            
            // カテゴリを比較
            var setting = Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(card.MasterSkillCardId));
            var hasDuplicate = this.equipments[this.currentIndex].Any(x =>
            {
                var equipped = Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(x.MasterSkillCardId));
                if (string.IsNullOrEmpty(equipped.categoryId.Value) || string.IsNullOrEmpty(setting.categoryId.Value))
                {
                    return false;
                }

                return equipped.categoryId == setting.categoryId;
            });
            if (hasDuplicate)
            {
                return;
            }

            if (0 <= equippedCharacterId)
            {
                // The slot index was found in the other character's list, so the card is removed
                // from there before being added here.
                this.equipments[equippedCharacterId].RemoveAt(equippedSlotId);
            }

            this.equipments[this.currentIndex].Add(card);
            this.Dirty = true;
        }

        /// <summary>
        /// カードを所持しているキャラクターのキーを取得する.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int CharacterIndexOf(string id)
        {
            // 0-2
            for (int i = 0; i < 3; i++)
            {
                // Scans indexes 0, 1 and 2 in order, skipping missing keys; the first list holding
                // the id wins, and -1 means no character has it.
                if (this.equipments.ContainsKey(i) && this.equipments[i].Any(x => x.Id == id))
                {
                    return i;
                }
            }

            // 見つからなかった場合
            return -1;
        }

        /// <summary>
        /// カードのスロット番号を取得する.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int SlotIndexOf(string id)
        {
            var charId = this.CharacterIndexOf(id);
            if (charId == -1)
            {
                return -1;
            }

            for (int i = 0; i < this.equipments[charId].Count; i++)
            {
                if (this.equipments[charId][i].Id == id)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
