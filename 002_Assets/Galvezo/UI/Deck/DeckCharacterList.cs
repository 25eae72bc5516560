/*
 * Window that lists the owned characters so one can be chosen for a slot. OnOpen restores the
 * saved sort and filter settings, or defaults, and hands them to CharacterListDecoration with
 * UpdateList as the refresh callback. Initilized then takes the characters and callbacks, flags
 * each entry and fills the layout, and it uses the sorter and filter from OnOpen, so it must come
 * after OnOpen. Selections and long taps go straight to the callbacks. OnClose runs onClose and
 * then saves the current settings for the next opening.
 */
using SolteRex;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

namespace Galvezo.UI.Deck
{
    using Character = Galvezo.Network.Rpc.Character;
    /// <summary>
    /// キャラクター一覧
    /// </summary>
    [RequireComponent(typeof(CharacterListDecoration))]
    public class DeckCharacterList : Window
    {
        [SerializeField] private DeckCharacterListLyout layout;

        [SerializeField] private Button returnButton;

        private CharacterSorter     sorter;
        private CharacterFilter     filter;
        private List<CharacterListParameter>    paramList;
        private System.Action onClose;
        private System.Action<string> onSelect  = (_ => { });
        private System.Action<string> onLongTap = (_ => { });

        public override void OnOpen()
        {
            base.OnOpen();
            returnButton.onClick.AddListener(() => OnBackKey());

            // 保存されたデータから設定を取得
            if (!ClientSaveData.GetData(ClientSaveDataKey.DeckCharacterListSortParam, out SortParameter param))
            {
                param = SortParameter.GenerateDefaultCharacterParam();
            }
            sorter      = new CharacterSorter((SortType)param.sortType, param.ascend);
            filter      = new CharacterFilter
                (param.rarities
                        .Select(x => (CharacterRarity)x)
                        .ToList(),
                param.gokuiIds
                        .Select(x => new GokuiId(x))
                        .ToList()
                );

            this.GetComponent<CharacterListDecoration>().Setup(sorter, filter, UpdateList);
        }

        public override bool OnBackKey()
        {
            // Returning true reports the back key as handled.
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        public override void OnClose()
        {
            onClose?.Invoke();

            // 設定の保存
            var param = new SortParameter
                (
                sorter.SortedType,
                sorter.Ascend,
                filter.Rarities,
                filter.GokuiIds
                );

            // Saving here means the next OnOpen restores whatever sort and filter the user left in
            // place.
            ClientSaveData.SetData(ClientSaveDataKey.DeckCharacterListSortParam, param);

            base.OnClose();
        }

        /// <summary>
        /// ウィンドウの初期化を行う
        /// </summary>
        /// <param name="onSelect"></param>
        /// <param name="onClose"></param>
        public void Initilized
            (
            List<Character> characters,
            System.Action<string> onSelect,
            System.Action<string> onLongTap,
            string selectId,
            List<string> updateIds,
            System.Action onClose
            )
        {
            this.onSelect = onSelect;
            this.onLongTap  = onLongTap;
            this.onClose = onClose;

            paramList = new List<CharacterListParameter>
               (
                    characters.Select(x => new CharacterListParameter() { character = x })
                );

            paramList.ForEach(x =>
            {
                // removable marks the character already in the selected slot; replaceable marks
                // those whose ids are in updateIds.
                x.removable     = selectId == x.character.Id;
                x.replaceable   = updateIds.Contains(x.character.Id);
            });

            layout.Setup();
            foreach (var item in layout.ItemList)
            {
                item.RegisterEvent(OnSelect, OnLongTap);
            }
    
            UpdateList();
        }

        void UpdateList()
        {
            // Entries flagged removable or replaceable are passed to the filter alongside the full
            // list.
            var availableList   = paramList.Where(x => x.removable || x.replaceable);
            var filteredList    = filter.Execution(paramList, availableList.ToArray());
            // Sorting is stable, so the user's chosen order survives within each group: the
            // removable entry first, then replaceable ones, then the rest.
            var sortedList      = sorter
                .Execution(filteredList)
                .OrderByDescending(x => x.removable)
                .ThenByDescending(x => x.replaceable);

            layout.UpdateList(sortedList.ToArray());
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
    /// Wraps a character for list sorting and filtering, adding the two flags that Initilized sets.
    /// </summary>
    class CharacterListParameter : ICharacterHolder
    {
        public Character character;
        public bool      removable;
        public bool      replaceable;

        public Character Character => character;
    }
}
