/*
 * Connects the sort, filter and ascending/descending buttons of a character list to a
 * CharacterSorter and CharacterFilter owned by the list. Listeners are attached in Awake, yet they
 * read sorter, filter and updateList, which are only assigned in Setup, so Setup has to run before
 * the first click. Every handler updates the shared sorter or filter and then invokes updateList,
 * which rebuilds the list with the new conditions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Utility;
using SolteRex;

namespace Galvezo.UI
{
    internal class CharacterListDecoration : MonoBehaviour
    {
        [SerializeField] private Button sortButton;
        [SerializeField] private Button filterButton;
        [SerializeField] private Button ascendingButton;
        [SerializeField] private Button descendingButton;

        private CharacterSorter sorter;
        private CharacterFilter filter;
        private Action updateList;

        private void Awake()
        {
            sortButton.onClick.AddListener(OpenSortWindow);
            filterButton.onClick.AddListener(OpenFilterWindow);
            ascendingButton.onClick.AddListener(ReverseOrder);
            descendingButton.onClick.AddListener(ReverseOrder);
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        /// <param name="sorter"></param>
        /// <param name="filter"></param>
        /// <param name="updateList">アイテムリストの再生成メソッド</param>
        public void Setup(CharacterSorter sorter, CharacterFilter filter, Action updateList)
        {
            this.sorter = sorter;
            this.filter = filter;
            this.updateList = updateList;

            UpdateSortButtonText();

            ascendingButton.gameObject.SetActive(sorter.Ascend);
            descendingButton.gameObject.SetActive(!sorter.Ascend);
        }

        private void ReverseOrder()
        {
            // Flips the direction and rebuilds the list before swapping the visible order button,
            // so the button that is shown matches sorter.Ascend.
            sorter.SetAscend(!sorter.Ascend);
            updateList();

            ascendingButton.gameObject.SetActive(sorter.Ascend);
            descendingButton.gameObject.SetActive(!sorter.Ascend);
        }

        private void OpenSortWindow()
        {
            SortWindow window = SingletonMonoBehaviour<Controller>.Instance.AddWindow<SortWindow>(WindowType.SortWindow, Layer.FrontBack, true);
            window.Initialize(sorter.SortedType, sorter.Ascend, sorter.Messages);
            window.onChangedSort += (type, ascending) =>
            {
                sorter.SetCondition(type, ascending);

                UpdateSortButtonText();

                updateList();
            };
        }

        private void UpdateSortButtonText()
        {
            // Expects a child named label that holds a SyncText; the text comes from the sorter's
            // current SortedType.
            sortButton.transform.Find("label").GetComponent<SyncText>().text = sorter.ToName();
        }

        private void OpenFilterWindow()
        {
            FilterDialog window = SingletonMonoBehaviour<Controller>.Instance.AddWindow<FilterDialog>(WindowType.FilterDialog, Layer.FrontBack, true);
            // The dialog receives the current rarity and gokui lists; its callback passes the new
            // lists to CharacterFilter.SetCondition and then rebuilds the list.
            window.Setup(filter.Rarities, filter.GokuiIds, (rarityFilter, gokuiFilter) =>
            {
                filter.SetCondition(rarityFilter, gokuiFilter);

                updateList();
            });
        }
    }
}
