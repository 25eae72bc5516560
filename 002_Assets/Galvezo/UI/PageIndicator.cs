/*
 * Builds a row of page indicator images under a grid layout, growing or shrinking it to match a
 * page count, and tints the selected page's image. Indicators are instantiated from a prefab and
 * removed from the front of the list. After each change the left padding is recalculated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Sound;
using System;

namespace Galvezo.UI
{
    public class PageIndicator : GridLayoutGroup
    {
        [SerializeField]
        Image indicatePrefab;
        [SerializeField]
        Color selectColor;

        private List<Image> list = new List<Image>();

        /// <summary>
        /// 総数を指定する
        /// </summary>
        /// <param name="page"></param>
        public void SetPageCount(int page)
        {
            // Zero removes every indicator.
            if(page == 0)
            {
                Remove(list.Count);
                return;
            }

            // 増減数を計算
            var diff = page - list.Count;
            if(diff == 0)
            {
                return;
            }
            if(diff > 0)
            {
                Add(diff);
            }
            else
            {
                Remove(-diff);
            }
        }

        public void SelectPage(int h, int v)
        {
            // With a horizontal start axis the vertical index picks the page; otherwise the
            // horizontal index does.
            if (startAxis == GridLayoutGroup.Axis.Horizontal)
            {
                SelectPage(v);
            }
            else
            {
                SelectPage(h);
            }
        }

        /// <summary>
        /// ページ選択
        /// </summary>
        /// <param name="page"></param>
        public void SelectPage(int page)
        {
            if (page < 0 || list.Count <= page)
            {
                return;
            }

            // Every indicator is reset to white first, so only the selected one keeps the select
            // color.
            list.ForEach(x => x.color = Color.white);
            list[page].color = selectColor;
        }

        void Add(int count)
        {
            for(var i = 0; i < count; i++)
            {
                // The copy starts unparented and is attached with worldPositionStays false, so it
                // takes layout-local coordinates.
                var obj = Instantiate(indicatePrefab);

                // 子オブジェクトに追加
                obj.transform.SetParent(transform, false);

                // スケール調整
                obj.transform.localScale = Vector3.one;

                // リストに追加
                list.Add(obj);
            }
            
            // 表示位置の調整
            AdjustPosition();
        }
        
        void Remove(int count)
        {
            for(var i = 0; i < count; i++)
            {
                // オブジェクトを消去
                var image = list[0];
                // Indicators are always taken from the front of the list.
                Destroy(image.gameObject);

                // リストから削除
                list.RemoveAt(0);
            }

            // 表示位置の調整
            AdjustPosition();
        }

        void AdjustPosition()
        {
            // 中央表示用に調整
            padding.left = -(int)spacing.x * list.Count;
        }
    }
}
