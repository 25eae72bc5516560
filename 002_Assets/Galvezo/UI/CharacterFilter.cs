/*
 * Filters any ICharacterHolder sequence by character rarity and by the gokui a character can
 * learn, keeping the chosen condition lists in two properties that SetCondition replaces with the
 * references it is given.
 */
using System.Collections.Generic;
using System.Linq;
using SolteRex;

namespace Galvezo.UI
{
    /// <summary>
    /// キャラクターのリストをレアリティと習得できる極意で絞り込む
    /// </summary>
    internal class CharacterFilter
    {
        public List<CharacterRarity> Rarities { get; private set; }
        public List<GokuiId> GokuiIds { get; private set; }

        public CharacterFilter(List<CharacterRarity> rarities, List<GokuiId> gokuiIds)
        {
            SetCondition(rarities, gokuiIds);
        }

        public void SetCondition(List<CharacterRarity> rarities, List<GokuiId> gokuiIds)
        {
            Rarities = rarities;
            GokuiIds = gokuiIds;
        }

        /// <summary>
        /// リストをフィルター処理した結果を返す
        /// なお、対象となる値が除外リストに含まれている場合は無条件に通す
        /// </summary>
        public IEnumerable<T> Execution<T>(IEnumerable<T> list, params T[] exclusion) where T : ICharacterHolder
        {
            // An item passes when it matches an exclusion entry by character Id, or when it
            // matches at least one listed rarity and at least one listed gokui in any of its three
            // slots; an empty Rarities or GokuiIds list lets only excluded items through.
            return list.Where(
                x =>
                {
                    if (exclusion.Any(item => x.Character.Id == item.Character.Id))
                    {
                        return true;
                    }

                    // Rarity values are offset by one, so an enum value of 0 matches
                    // Character.Rarity 1.
                    bool isRarityCond = Rarities.Any(rarity => x.Character.Rarity == (int)rarity + 1);
                    bool isGokuiCond = GokuiIds.Any(gokui =>
                        x.Character.Gokui1Id == gokui.Value
                        || x.Character.Gokui2Id == gokui.Value
                        || x.Character.Gokui3Id == gokui.Value);

                    return isRarityCond && isGokuiCond;
                }
            );
        }
    }
}
