/*
 * Shared base for the quest and team scroll views, joining a ScrollPositionController to a
 * FancyScrollView that uses a ScrollViewContext. Awake routes controller position updates into
 * UpdatePosition and controller item selection into HandleItemSelected. UpdateData then installs
 * the context with the press and double-click handlers and gives the controller the item count.
 * Selection requests from outside or from a pressed cell scroll the controller and write the
 * context's SelectedIndex, which raises its OnChangedIndex. UpdateData must be called before
 * UpdateSelection or ForceUpdateSelection, because both use the context.
 */
using FancyScrollView;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect.Scroll {
    /// <summary>
    /// ScrollViewの抽象クラス
    /// 外部には 型Item IScrollViewContext を無視して見せたい
    /// </summary>
    /// <typeparam name="Item">セルデータのクラスを指定</typeparam>
    abstract class AbstractScrollView<Item> : FancyScrollView<Item, ScrollViewContext>{
        [SerializeField]
        private ScrollPositionController scrollPositionController;
        [SerializeField]
        private float scrollToDuration = 0.4f;
        /// <summary>
        /// UpdateData copies this delegate into the context, so cells only see handlers that were
        /// attached before that call.
        /// </summary>
        public event Action<IScrollViewCell> OnDoubleClick;
        private void Awake() {
            // 初期化
            scrollPositionController.OnUpdatePosition(UpdatePosition);
            scrollPositionController.OnItemSelected(HandleItemSelected);
        }
        /// <summary>
        /// ScrollViewの外から値を注入するときこの関数を呼ぶ
        /// </summary>
        /// <param name="data">.</param>
        /// <param name="context">Context.</param>
        public void UpdateData(List<Item> data, ScrollViewContext context) {
            // Cells call back through the context instead of holding a reference to this view.
            context.OnPressedCell = OnPressedCell;
            context.OnDoubleClickCell = OnDoubleClick;
            SetContext(context);

            cellData = data;
            // The controller gets the count along with the data, so its range matches the list.
            scrollPositionController.SetDataCount(cellData.Count);

            UpdateContents();
        }
        /// <summary>
        /// ScrollView内の位置更新
        /// </summary>
        /// <param name="selectedCellIndex">Selected cell index.</param>
        /// <param name="duration">Duration.</param>
        private void UpdateSelectionInternal(int selectedCellIndex, float duration) {
            scrollPositionController.ScrollTo(selectedCellIndex, duration);
            // The index is written before UpdateContents so that cells redraw with the new
            // selection. Writing a different value also raises OnChangedIndex.
            context.SelectedIndex = selectedCellIndex;
            UpdateContents();
        }
        /// <summary>
        /// 指定したIndex位置までスクロールさせる
        /// </summary>
        /// <param name="selectedCellIndex">Selected cell index.</param>
        public void UpdateSelection(int selectedCellIndex){
            UpdateSelectionInternal(selectedCellIndex, scrollToDuration);
        }
        /// <summary>
        /// 指定したIndex位置までスクロールさせる Durationは0で瞬時に設定する
        /// </summary>
        /// <param name="selectedCellIndex">Selected cell index.</param>
        public void ForceUpdateSelection(int selectedCellIndex){
            // A duration of 0 jumps to the cell without animation.
            UpdateSelectionInternal(selectedCellIndex, 0);
        }
        private void HandleItemSelected(int selectedItemIndex) {
            // The controller can report a selection before UpdateData has set a context; such
            // reports are ignored.
            if(context == null) return;
            context.SelectedIndex = selectedItemIndex;
            UpdateContents();
        }
        /// <summary>
        /// ScrollView内のセルを押した時
        /// セルがContextのOnPressedCellを呼び出す これは親がセルならそのセルが、親にセルがなければ自分自身なら自分自身の
        /// Actionを呼び出す
        /// この時自分自信のActionからこの関数が呼び出される
        /// </summary>
        /// <param name="cell">Cell.</param>
        private void OnPressedCell(IScrollViewCell cell) {
            // Scrolls to the pressed cell's DataIndex using the normal duration.
            UpdateSelection(cell.DataIndex);
        }

    }
}
