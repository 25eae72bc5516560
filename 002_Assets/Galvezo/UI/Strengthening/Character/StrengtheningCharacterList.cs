/*
 * Shows the character list of the strengthening screen with a saved sort and filter. Initilized
 * restores the sort parameters from client save data, or uses defaults, and builds the sorter and
 * filter. It hands them to CharacterListDecoration with UpdateList as its refresh callback, then
 * registers the tap handlers on every layout row; OnDestroy writes the current sort and filter
 * back. UpdateList with characters rebuilds the entries and Select marks one. Each refresh
 * filters, sorts and pushes the result to the recycling layout, whose rows draw the icon, a
 * limit-breakable badge and a selection cursor.
 */
using Galvezo.Utility;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace Galvezo.UI.Strengthening.Character
{
    [RequireComponent(typeof(CharacterListDecoration))]
    public class StrengtheningCharacterList : MonoBehaviour
    {
        [SerializeField]
        private StrengtheningCharacterListLayout layout;

        private CharacterSorter sorter;
        private CharacterFilter filter;

        private System.Action<string> onSelect = (a) => { };
        private System.Action<string> onLongTap = (a) => { };

        private List<CharacterListParameter> paramList = new List<CharacterListParameter>();

        /// <summary>
        /// Relies on Initilized having run, since sorter and filter are only created there.
        /// </summary>
        private void OnDestroy()
        {
            var param = new SortParameter(sorter.SortedType, sorter.Ascend, filter.Rarities, filter.GokuiIds);
            ClientSaveData.SetData(ClientSaveDataKey.StrengthCharacterListSortParam, param);
        }

        public void Initilized(Action<string> onSelect, Action<string> onLongTap)
        {
            this.onSelect = onSelect;
            this.onLongTap = onLongTap;

            SortParameter param;
            // Falls back to defaults when nothing has been saved yet.
            if (!ClientSaveData.GetData(ClientSaveDataKey.StrengthCharacterListSortParam, out param))
            {
                param = SortParameter.GenerateDefaultCharacterParam();
            }

            // Saved values are stored as numbers and converted back to enum and id types here.
            sorter = new CharacterSorter((SortType)param.sortType, param.ascend);

            filter = new CharacterFilter(
                param.rarities.Select(x => (SolteRex.CharacterRarity)x).ToList(),
                param.gokuiIds.Select(x => new SolteRex.GokuiId(x)).ToList()
                );

            GetComponent<CharacterListDecoration>().Setup(sorter, filter, UpdateList);
            layout.Setup();
            // Handlers go on every row the layout created in Setup, so rows keep them when reused
            // for other characters.
            foreach (StrengtheningCharacterListItem item in layout.ItemList)
            {
                item.RegisterEvent(OnSelect, OnLongTap);
            }
        }

        public void UpdateList (List<Network.Rpc.Character> characters)
        {
            // New wrappers start unselected, so a selection must be applied again with Select
            // afterwards.
            paramList = new List<CharacterListParameter>(characters.Select(x => new CharacterListParameter() { character = x }));
            UpdateList();
        }

        public void Select(string id)
        {
            foreach (var param in paramList)
            {
                // Only entries whose id matches are marked, so an id that matches none clears the
                // selection.
                param.selected = (param.Character.Id == id);
            }
            UpdateList();
        }

        void UpdateList()
        {
            // Filtering runs before sorting, so only the kept entries are sorted.
            var list = filter.Execution(paramList);
            list = sorter.Execution(list);
            layout.UpdateList(list.ToArray());
        }

        void OnSelect(string id)
        {
            onSelect(id);
        }

        void OnLongTap(string id)
        {
            onLongTap(id);
        }
    }

    /// <summary>
    /// Wraps a character together with the selected flag that makes its row show the cursor.
    /// </summary>
    class CharacterListParameter : ICharacterHolder
    {
        public Network.Rpc.Character character;
        public bool selected;
        public Network.Rpc.Character Character
        {
            get { return character; }
        }
    }

    class StrengtheningCharacterListItem : MonoBehaviour, IRecycleLayoutElement<CharacterListParameter>
    {
        [SerializeField]
        private Galvezo.Icon.CharacterIcon characterIconPrefab;
        [SerializeField]
        private GameObject limitBreakableText;
        [SerializeField]
        private GameObject cursorPrefab;

        RectTransform rect;
        Galvezo.Icon.CharacterIcon characterIcon;
        GameObject cursorObject;

        System.Action<string> onSelect = (a) => { };
        System.Action<string> onLongTap = (a) => { };

        /// <summary>
        /// Created on first use under the IconRoot child. The handlers read the onSelect and
        /// onLongTap fields at call time, so a later RegisterEvent still takes effect.
        /// </summary>
        Galvezo.Icon.CharacterIcon Icon
        {
            get
            {
                if (characterIcon == null)
                {
                    characterIcon= Instantiate(characterIconPrefab, transform.Find("IconRoot"), false);
                    characterIcon.onSelect += (id) => onSelect(id);
                    characterIcon.onLongTap += (id) => onLongTap(id);
                }
                return characterIcon;
            }
        }

        private void Awake()
        {
            rect = GetComponent<RectTransform>();
        }

        public void RegisterEvent(System.Action<string> onSelect, System.Action<string> onLongTap)
        {
            this.onSelect = onSelect;
            this.onLongTap = onLongTap;
        }

        public void UpdateParameter(CharacterListParameter param)
        {
            Icon.Set(param.character);
            // The badge shows when the character has reached its current level cap and can still
            // be limit broken.
            bool needLimitbreak = param.Character.Level >= param.Character.GetLimitLevel() && param.Character.IsLimitBreak();
            limitBreakableText.SetActive(needLimitbreak);

            if (param.selected)
            {
                CreateCursorObject();
            }
            else
            {
                DestroyCursorObject();
            }
        }

        void CreateCursorObject()
        {
            // Keeps at most one cursor per row.
            if (cursorObject != null)
            {
                return;
            }

            cursorObject = Instantiate(cursorPrefab, base.transform, false);
            cursorObject.transform.position = Icon.transform.position;
            // Placed at the icon's position and moved to first sibling so it draws behind the
            // row's other children.
            cursorObject.transform.SetAsFirstSibling();
        }

        void DestroyCursorObject()
        {
            if (cursorObject == null)
            {
                return;
            }

            Destroy(cursorObject);
            // Cleared because Destroy only takes effect at the end of the frame, and
            // CreateCursorObject checks this field.
            cursorObject = null;
        }

        public void SetAnchoredPosition(Vector2 pos)
        {
            rect.anchoredPosition = pos;
        }
    }

    /// <summary>
    /// A closed, non-generic subclass, which Unity needs in order to use the generic layout as a
    /// component.
    /// </summary>
    class StrengtheningCharacterListLayout : RecycleLayoutGroup<CharacterListParameter, StrengtheningCharacterListItem>
    {
    }
}
