/*
 * Shows the player's skill cards as a filtered, sorted, recycled list. Sort and filter settings
 * are loaded from client save data on Awake and handed to the sibling CardListDecoration together
 * with UpdateList, so changing them redraws the list; they are written back to save data on
 * destroy. Initilized must be called with the cards before anything is shown: it wraps each card,
 * wires every layout item's tap and long-tap to the caller's callbacks, and draws the first pass.
 */
namespace Galvezo.UI.Deck
{
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    using SolteRex;

    using Galvezo.Network.Rpc;
    using Galvezo.Utility;

    [RequireComponent(typeof(CardListDecoration))]
    internal class EquipmentCardList : MonoBehaviour
    {
        public List<CardListParameter> ParamList => this.paramList;

        [SerializeField]
        private EquipmentCardListLayout layout = null;

        private List<CardListParameter> paramList = new List<CardListParameter>();

        private SkillCardSorter sorter;

        private SkillCardFilter filter;

        private System.Action<string> onSelect = _ => { };

        private System.Action<string> onLongTap = _ => { };

        private void Awake()
        {
            // With no saved settings the defaults are used, so the sorter and filter always exist
            // before CardListDecoration and OnDestroy read them.
            if (!ClientSaveData.GetData(ClientSaveDataKey.EquipCardListSortParam, out SortParameter tmp))
            {
                tmp = SortParameter.GenerateDefaultCardParam();
            }

            this.sorter = new SkillCardSorter((SortType)tmp.sortType, tmp.ascend);
            this.filter = new SkillCardFilter(
                tmp.rarities.Select(x => (SkillCardRarity)x).ToList(),
                tmp.gokuiIds.Select(x => new GokuiId(x)).ToList()
            );

            this.GetComponent<CardListDecoration>().Setup(this.sorter, this.filter, this.UpdateList);
        }

        private void OnDestroy()
        {
            var sort = new SortParameter(this.sorter.SortedType, this.sorter.Ascend, this.filter.Rarities, this.filter.GokuiIds);
            ClientSaveData.SetData(ClientSaveDataKey.EquipCardListSortParam, sort);
        }

        /// <summary>
        /// Setup from sorted card list.
        /// </summary>
        /// <param name="cards"></param>
        public void Initilized(List<SkillCard> cards, System.Action<string> onSelect, System.Action<string> onLongTap)
        {
            this.onSelect = onSelect;
            this.onLongTap = onLongTap;
            // Every card starts unselected, with equipNumbser -1; a list obtained earlier through
            // ParamList is replaced here, not refilled.
            this.paramList = new List<CardListParameter>(cards.Select(x => new CardListParameter { card = x, equipNumbser = -1 }));
            this.layout.Setup();
            foreach (var item in this.layout.ItemList)
            {
                // Regist item event.
                item.RegisterEvent(this.OnSelect, this.OnLongTap);
            }

            this.UpdateList();
        }

        public void UpdateList()
        {
            // Filtering runs before sorting, so only the entries that survive are sorted; the
            // layout receives a fresh array on each call.
            var result = this.filter.Execution(this.paramList);
            result = this.sorter.Execution(result);
            this.layout.UpdateList(result.ToArray());
        }

        private void OnSelect(string id)
        {
            this.onSelect(id);
        }

        private void OnLongTap(string id)
        {
            this.onLongTap(id);
        }
    }
}
