/*
 * Orders any ICharacterHolder sequence by a chosen SortType, with the type and direction kept as
 * state that SetCondition or SetAscend change between calls to Execution.
 */
using System.Collections.Generic;
using System.Linq;
using SolteRex;
using Galvezo.Network.Rpc;

namespace Galvezo.UI
{
    using Character = Galvezo.Network.Rpc.Character;
    /// <summary>
    /// キャラクターを何かで並び変える
    /// </summary>
    internal class CharacterSorter
    {
        public SortType SortedType { get; private set; }
        public bool Ascend { get; private set; }
        public Dictionary<SortType, MessageId> Messages => SortTypeExtension.SortTypeMessage;

        public CharacterSorter(SortType sortType, bool ascend)
        {
            SetCondition(sortType, ascend);
        }

        public string ToName()
        {
            return SortedType.ToName();
        }

        public void SetCondition(SortType sortType, bool ascend)
        {
            SortedType = sortType;
            Ascend = ascend;
        }

        public void SetAscend(bool ascend)
        {
            Ascend = ascend;
        }

        /// <summary>
        /// リストをソートした結果を返す
        /// </summary>
        public IEnumerable<T> Execution<T>(IEnumerable<T> list) where T : ICharacterHolder
        {
            // The chosen key comes first, and rarity, level, Id and acquisition time break ties;
            // descending reverses the whole ascending chain, so the tie-breakers are reversed as
            // well.
            var sorting =
                list
                    .OrderBy(x => GetParameter(SortedType, x.Character))
                    .ThenBy(x => x.Character.Rarity)
                    .ThenBy(x => x.Character.Level)
                    .ThenBy(x => x.Character.Id)
                    .ThenBy(x => GetParameter(SortType.Obtain, x.Character));

            // Ascend is read here, but SortedType is read only when the result is enumerated,
            // because the query is deferred.
            return Ascend ? sorting : sorting.Reverse();
        }

        private static int GetParameter(SortType type, Character item)
        {
            switch (type)
            {
                case SortType.Obtain: return item.GotAt;
                case SortType.Rarity: return item.Rarity;
                case SortType.Level: return item.Level;
                case SortType.Hp: return item.Status.Hp;
                case SortType.Ap: return item.Status.MaxAuraPoint;
                case SortType.Attack: return item.Status.Attack;
                case SortType.Defense: return item.Status.Defense;
                // Any other type returns int.MaxValue for every item, so the first key ties and
                // the tie-breakers alone decide the order.
                default: return int.MaxValue;
            }
        }
    }
}
