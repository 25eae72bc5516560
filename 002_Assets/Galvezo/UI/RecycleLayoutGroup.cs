/*
 * Builds a fixed pool of items sized to the viewport, and as the list scrolls, hands each pooled
 * item the parameter and position of the cell it now occupies. Setup must run before UpdateList
 * can show anything, because Refresh only walks items already in the pool. UpdateList sizes the
 * content to the whole list. Both it and each scroll event go through Refresh, which keeps topRow
 * so it can skip work while the top row stays the same.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI
{
    /// <summary>
    /// 要素を使い回して長いリストを表示する縦スクロールのグリッドレイアウト.
    /// 表示領域に収まる分 (+1行) だけ <typeparamref name="TItem"/> を生成し,
    /// スクロールに合わせて表示中の行のパラメータと位置を渡し直す.
    /// </summary>
    /// <typeparam name="TParam">要素に渡すパラメータ</typeparam>
    /// <typeparam name="TItem">使い回す要素</typeparam>
    public abstract class RecycleLayoutGroup<TParam, TItem> : MonoBehaviour
        where TItem : MonoBehaviour, IRecycleLayoutElement<TParam>
    {
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private TItem itemPrefab;
        /// <summary> 要素1つの大きさ </summary>
        [SerializeField]
        private Vector2 cellSize = new Vector2(100f, 100f);
        /// <summary> 要素の間隔 </summary>
        [SerializeField]
        private Vector2 spacing = Vector2.zero;
        /// <summary> 1行に並べる数 </summary>
        [SerializeField]
        private int columnCount = 1;

        private readonly List<TItem> itemList = new List<TItem>();
        private TParam[] parameters = new TParam[0];
        /// <summary> 使い回しの先頭に表示している行 (-1 は未表示) </summary>
        private int topRow = -1;

        /// <summary> 生成済みの要素 (イベント登録用) </summary>
        public List<TItem> ItemList
        {
            get { return itemList; }
        }

        private int Columns
        {
            // Clamped to 1 so row counts and index division never divide by zero.
            get { return Mathf.Max(1, columnCount); }
        }

        private float RowHeight
        {
            // At least 1 so the divisions by row height in Setup and Refresh always have a
            // positive divisor.
            get { return Mathf.Max(1f, cellSize.y + spacing.y); }
        }

        /// <summary> 表示領域の高さ </summary>
        private float ViewportHeight
        {
            get
            {
                var viewport = scrollRect.viewport != null ? scrollRect.viewport : scrollRect.transform as RectTransform;
                return viewport != null ? viewport.rect.height : 0f;
            }
        }

        /// <summary>
        /// 表示領域に収まる分の要素を生成する. 生成済みなら何もしない.
        /// </summary>
        public void Setup()
        {
            if (itemList.Count > 0)
            {
                return;
            }

            // The extra row covers a partly visible row at each edge: a 450-high viewport with
            // 100-high rows gives ceil(4.5) + 1 = 6 rows, which is 18 items at 3 columns.
            var rows = Mathf.CeilToInt(ViewportHeight / RowHeight) + 1;
            for (var i = 0; i < rows * Columns; i++)
            {
                var item = Instantiate(itemPrefab, scrollRect.content, false);
                item.gameObject.SetActive(false);
                itemList.Add(item);
            }

            // Registered once, because a repeated Setup returns early above.
            scrollRect.onValueChanged.AddListener(OnScroll);
        }

        /// <summary>
        /// 表示するパラメータを差し替え, コンテンツの高さと表示中の要素を更新する.
        /// </summary>
        public void UpdateList(TParam[] list)
        {
            parameters = list ?? new TParam[0];

            // Ceiling division: 10 parameters in 3 columns make 4 rows.
            var rows = (parameters.Length + Columns - 1) / Columns;
            // The last row has no spacing below it: 4 rows with cell height 90 and spacing 10 give
            // 400 - 10 = 390.
            scrollRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(0f, rows * RowHeight - spacing.y));

            // Forced because the parameters changed even when the top row did not.
            Refresh(true);
        }

        private void OnDestroy()
        {
            if (scrollRect != null)
            {
                scrollRect.onValueChanged.RemoveListener(OnScroll);
            }
        }

        private void OnScroll(Vector2 normalizedPosition)
        {
            Refresh(false);
        }

        /// <summary>
        /// スクロール位置から先頭の行を求め, 行が変わったとき (force なら常に) 要素へパラメータを渡し直す.
        /// </summary>
        private void Refresh(bool force)
        {
            var hidden = Mathf.Max(0f, scrollRect.content.rect.height - ViewportHeight);
            // Normalized position 1 is the top, so this is the distance scrolled down. Content
            // 1000, viewport 400 and position 0.25 give 0.75 * 600 = 450, which is row 4 at row
            // height 100.
            var scrolled = (1f - scrollRect.verticalNormalizedPosition) * hidden;
            // Clamped at 0 for overscroll above the top, where the normalized position exceeds 1.
            var row = Mathf.Max(0, Mathf.FloorToInt(scrolled / RowHeight));
            if (!force && row == topRow)
            {
                return;
            }
            topRow = row;

            for (var i = 0; i < itemList.Count; i++)
            {
                var item = itemList[i];
                // Pool slots map to consecutive indices, starting from the first cell of the top
                // row.
                var index = topRow * Columns + i;
                if (index >= parameters.Length)
                {
                    item.gameObject.SetActive(false);
                    continue;
                }

                item.gameObject.SetActive(true);
                item.UpdateParameter(parameters[index]);
                // Positions come from the parameter index, not the slot, so each item lands on the
                // cell it represents; rows go downward as negative y offsets.
                item.SetAnchoredPosition(new Vector2(
                    (index % Columns) * (cellSize.x + spacing.x),
                    -(index / Columns) * RowHeight));
            }
        }
    }
}
