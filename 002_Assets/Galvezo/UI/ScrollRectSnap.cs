/*
 * Leaves the sibling ScrollRect free while the pointer drags. On release it picks a target page on
 * each axis, and every frame after that it eases normalizedPosition toward the target with
 * SmoothDamp. Horizontal page h maps to h/(H-1) and vertical page v maps to 1 - v/(V-1), because a
 * normalized y of 1 is the top. The horizontal page count is set from code through
 * HorizontalPages, and the vertical count comes from the serialized field. onUpdatePage fires when
 * a drag changes the page and on every ForceFeedPage.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Galvezo.UI
{
    /// <summary>
    /// 同じオブジェクトの <see cref="ScrollRect"/> をページ単位でスナップさせる.
    /// ドラッグを離すと最寄りのページ (一定以上ドラッグしていれば隣のページ) へスクロールする.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        /// <summary> これより近づいたらページの位置に合わせて止める </summary>
        private const float SnapDistance = 0.001f;

        /// <summary> ページが変わったときに呼ばれる </summary>
        public event Action onUpdatePage = () => { };

        /// <summary> 1ページのスナップに掛かる時間 </summary>
        [SerializeField]
        private float snapElasticity = 0.175f;
        /// <summary> 隣のページへ送るのに必要なドラッグ量 </summary>
        [SerializeField]
        private float dragThreshould = 100.0f;
        /// <summary> 縦方向のページ数 </summary>
        [SerializeField]
        private int verticalPages = 1;

        private ScrollRect scrollRect;
        private int horizontalPages = 1;
        private int vIndex = 0;

        /// <summary>
        /// Page 0 on both axes: the left edge and the top.
        /// </summary>
        private Vector2 targetNormalizedPosition = new Vector2(0f, 1f);
        /// <summary>
        /// Carried between frames as SmoothDamp requires, and zeroed whenever the position is
        /// snapped.
        /// </summary>
        private Vector2 smoothingVelocity = Vector2.zero;
        private Vector2 dragStartPoint = Vector2.zero;
        private bool isDragging = false;

        /// <summary> 横方向の現在のページ </summary>
        public int hIndex { get; private set; }

        /// <summary> 横方向のページ数 </summary>
        public int HorizontalPages
        {
            get { return horizontalPages; }
            set
            {
                // Clamping the current page and recomputing the target makes a smaller page count
                // move the snap target at once.
                horizontalPages = Mathf.Max(1, value);
                hIndex = Mathf.Clamp(hIndex, 0, horizontalPages - 1);
                targetNormalizedPosition = GetNormalizedPositionByPageIndex(hIndex, vIndex);
            }
        }

        /// <summary> ドラッグ中, またはページへ移動中かどうか </summary>
        public bool IsMoving
        {
            // Also true while easing, until the position is within SnapDistance of the target.
            get { return isDragging || !IsNearTarget(ScrollRect.normalizedPosition); }
        }

        private ScrollRect ScrollRect
        {
            get
            {
                if (scrollRect == null)
                {
                    scrollRect = GetComponent<ScrollRect>();
                }
                return scrollRect;
            }
        }

        private int VerticalPages
        {
            get { return Mathf.Max(1, verticalPages); }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isDragging = true;
            // Screen-space pointer position; the drag amount below is in the same pixels as
            // dragThreshould.
            dragStartPoint = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isDragging = false;

            var dragAmount = eventData.position - dragStartPoint;
            var position = ScrollRect.normalizedPosition;
            // A drag to the right is positive here and steps toward the first page.
            var nextHIndex = GetNextIndex(hIndex, HorizontalPages, position.x, dragAmount.x);
            // 縦は上が 0 ページ目, 上へのドラッグで次のページ
            var nextVIndex = GetNextIndex(vIndex, VerticalPages, 1f - position.y, -dragAmount.y);

            // Compared before the indices are overwritten.
            var changed = nextHIndex != hIndex || nextVIndex != vIndex;
            hIndex = nextHIndex;
            vIndex = nextVIndex;
            targetNormalizedPosition = GetNormalizedPositionByPageIndex(hIndex, vIndex);

            if (changed)
            {
                onUpdatePage();
            }
        }

        private void Update()
        {
            // While dragging, the ScrollRect follows the pointer by itself and the target is left
            // alone.
            if (isDragging)
            {
                return;
            }

            var position = ScrollRect.normalizedPosition;
            // SmoothDamp only approaches its target, so within SnapDistance the position is set
            // exactly and the velocity is cleared.
            if (IsNearTarget(position))
            {
                ScrollRect.normalizedPosition = targetNormalizedPosition;
                smoothingVelocity = Vector2.zero;
                return;
            }

            // No speed limit is applied; snapElasticity is the smoothing time, so larger values
            // ease more slowly.
            ScrollRect.normalizedPosition = new Vector2(
                Mathf.SmoothDamp(position.x, targetNormalizedPosition.x, ref smoothingVelocity.x, snapElasticity, float.PositiveInfinity, Time.deltaTime),
                Mathf.SmoothDamp(position.y, targetNormalizedPosition.y, ref smoothingVelocity.y, snapElasticity, float.PositiveInfinity, Time.deltaTime)
            );
        }

        /// <summary>
        /// 強制的に指定ページを表示するようにフィードする
        /// </summary>
        /// <param name="hIndex">表示したい横方向のページ</param>
        /// <param name="vIndex">表示したい縦方向のページ</param>
        /// <param name="immediately">即座にスクロールさせるかどうか</param>
        public void ForceFeedPage(int hIndex, int vIndex, bool immediately)
        {
            this.hIndex = Mathf.Clamp(hIndex, 0, HorizontalPages - 1);
            this.vIndex = Mathf.Clamp(vIndex, 0, VerticalPages - 1);
            targetNormalizedPosition = GetNormalizedPositionByPageIndex(this.hIndex, this.vIndex);

            // Without immediately, Update eases toward the new target over the following frames.
            if (immediately)
            {
                ScrollRect.normalizedPosition = targetNormalizedPosition;
                smoothingVelocity = Vector2.zero;
            }

            // Raised even when the requested page equals the current one.
            onUpdatePage();
        }

        /// <summary>
        /// 離した位置の最寄りのページ. 最寄りが今のページのままなら, ドラッグ量が閾値を超えた向きの隣のページ.
        /// </summary>
        /// <param name="position">先頭ページを 0, 最後のページを 1 とした位置</param>
        /// <param name="dragAmount">先頭ページ側へのドラッグを正とした量</param>
        private int GetNextIndex(int index, int pages, float position, float dragAmount)
        {
            // Nearest page by release position: with 5 pages, a position of 0.6 gives 0.6 * 4 =
            // 2.4, which rounds to page 2.
            var indexByPosition = (pages <= 1) ? 0 : Mathf.RoundToInt(position * (pages - 1));
            // A release nearer another page wins regardless of the drag. Only from the same page
            // does a drag past the threshold step one page: for example, page 2 with a drag of
            // -150 against a threshold of 100 goes to page 3.
            if (indexByPosition != index)
            {
                index = indexByPosition;
            }
            else if (dragAmount < -dragThreshould)
            {
                index++;
            }
            else if (dragAmount > dragThreshould)
            {
                index--;
            }

            // Keeps a step off either end within 0 to pages - 1.
            return Mathf.Clamp(index, 0, pages - 1);
        }

        private bool IsNearTarget(Vector2 position)
        {
            // Squared distances avoid a square root.
            return (position - targetNormalizedPosition).sqrMagnitude < SnapDistance * SnapDistance;
        }

        private Vector2 GetNormalizedPositionByPageIndex(int hPageIndex, int vPageIndex)
        {
            // With 3 pages, horizontal page 1 is 0.5 and vertical page 2 is 0, the bottom.
            return new Vector2(
                (HorizontalPages <= 1) ? 0f : (float)hPageIndex / (HorizontalPages - 1),
                (VerticalPages <= 1) ? 1f : 1f - (float)vPageIndex / (VerticalPages - 1)
            );
        }
    }
}
