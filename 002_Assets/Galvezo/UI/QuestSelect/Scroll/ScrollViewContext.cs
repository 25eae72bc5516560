/*
 * Holds state shared between a scroll view, its cells and the owning screen: the selected index,
 * the item count, and the callbacks used for presses, double-clicks and index changes.
 */
using System;

namespace Galvezo.UI.QuestSelect.Scroll {
    class ScrollViewContext {
        public Action<IScrollViewCell> OnPressedCell{ get; set; }
        public Action<IScrollViewCell> OnDoubleClickCell{ get; set; }
        public Action<int> OnChangedIndex{ get; set; }
        /// <summary>
        /// Starts at -1, so the first assignment of any real index counts as a change.
        /// </summary>
        int selectedIndex = -1;
        public int SelectedIndex{
            get{
                return selectedIndex;
            }
            set{
                var old = selectedIndex;
                selectedIndex = value;
                // The callback fires only on a real change. Setting the same index twice notifies
                // once.
                if(old != selectedIndex && OnChangedIndex != null){
                    OnChangedIndex(selectedIndex);
                }
            }
        }
        public int DataCount { get; private set;}

        public ScrollViewContext(int dataListCount)
        {
            DataCount = dataListCount;
        }
    }
}
