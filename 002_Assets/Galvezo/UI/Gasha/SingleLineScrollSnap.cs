/*
 * Turns a ScrollRect into a pager that settles on whole pages. Callers set the page counts with
 * SetPages, and page index i maps to normalized position i / (pages - 1) on each axis. OnEndDrag
 * turns the finished drag into a new index through UpdateIndex and stores the matching target
 * position. Update is skipped while dragging; otherwise it eases normalizedPosition toward the
 * target with SmoothDamp, or jumps there once when ForceFeedPage asked for an immediate move.
 * onUpdatePage fires on every ForceFeedPage call and whenever a drag changes the index.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Galvezo.UI.Gasha
{
    public class SingleLineScrollSnap : ScrollRect
    {
        /// <summary>
        /// The empty delegate lets onUpdatePage() be invoked without a null check, even when nobody
        /// subscribes.
        /// </summary>
        public event Action onUpdatePage = () => { };

        /// <summary> 1ページに掛かるスクロール時間 </summary>
        [SerializeField]
        private float snapElasticity = 0.175f;
        /// <summary> ドラッグして移動後の位置を調整する量 </summary>
        [SerializeField]
        private float dragThreshould = 100.0f;


        /// <summary>
        /// Page counts and current indices, shared by drag handling, Update and the public methods.
        /// </summary>
        private int hPages = 0;
        private int vPages = 0;
        private int hIndex = 0;
        private int vIndex = 0;

        private Vector2 targetNormalizedPosition = Vector2.zero;
        /// <summary>
        /// SmoothDamp updates this velocity through ref on every frame, so it must persist between
        /// Update calls.
        /// </summary>
        private Vector2 smoothingVelocity = Vector2.zero;
        private Vector2 dragStartPoint = Vector2.zero;
        private bool isDragging = false;


        /// <summary> スクロール移動後の位置を即座に変更する </summary>
        private bool immediatePositionUpdate = false;

        public int HorizontalIndex { get { return hIndex; } }
        public int VerticalIndex { get { return vIndex; } }
        public int HorizontalPages { get { return hPages; } }
        public int VerticalPages { get { return vPages; } }


        protected override void Start()
        {
            base.Start();
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);

            isDragging = true;
            // A screen position; it is converted into local space only when the drag ends.
            dragStartPoint = eventData.position;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);

            var dragAmount = CalculateDragAmountSeenFromOneself(dragStartPoint, eventData.position);
            UpdateIndex(dragAmount);

            // The target is recomputed even when the index did not change, so a short drag springs
            // back to the current page.
            targetNormalizedPosition = GetNormalizedPositionByPageIndex(hIndex, vIndex);

            isDragging = false;
        }

        private void Update()
        {
            if (isDragging)
            {
                // During a drag the ScrollRect follows the pointer; easing toward the target would
                // fight it.
                return;
            }

            if (immediatePositionUpdate)
            {
                immediatePositionUpdate = false;
                // A one-shot jump; afterwards the SmoothDamp below starts from the target itself.
                normalizedPosition = targetNormalizedPosition;
            }

            // When neither axis has more than one page, no easing runs.
            if (hPages > 1 || vPages > 1)
            {
                normalizedPosition = new Vector2(
                    Mathf.SmoothDamp(normalizedPosition.x, targetNormalizedPosition.x, ref smoothingVelocity.x, snapElasticity, float.PositiveInfinity, Time.deltaTime),
                    Mathf.SmoothDamp(normalizedPosition.y, targetNormalizedPosition.y, ref smoothingVelocity.y, snapElasticity, float.PositiveInfinity, Time.deltaTime)
                );
            }
        }

        private Vector2 CalculateDragAmountSeenFromOneself(Vector2 startPointAtScreen, Vector2 endPointAtScreen)
        {
            // Screen coordinates go through InverseTransformPoint, so dragThreshould is compared
            // in this transform's local units.
            var startPointRelative = (Vector2)transform.InverseTransformPoint(startPointAtScreen);
            var endPointRelative = (Vector2)transform.InverseTransformPoint(endPointAtScreen);

            var dragAmountInPixel = endPointRelative - startPointRelative;

            return dragAmountInPixel;
        }

        private void UpdateIndex(Vector2 dragAmount)
        {
            var hOffset = hIndex;
            var vOffset = vIndex;
            // A drag of more than dragThreshould to the left (negative x) moves to the next page,
            // and one to the right moves to the previous page; the y axis works the same way.
            if (dragAmount.x < -dragThreshould)
            {
                hOffset++;
            }
            if (dragAmount.x > dragThreshould)
            {
                hOffset--;
            }
            if (dragAmount.y < -dragThreshould)
            {
                vOffset++;
            }
            if (dragAmount.y > dragThreshould)
            {
                vOffset--;
            }

            var widthOf1Page = new Vector2(
                (hPages <= 1) ? 1 : 1f / (hPages - 1),
                (vPages <= 1) ? 1 : 1f / (vPages - 1)
            );

            // Example: with 5 pages a page is 0.25 wide, so normalizedPosition.x of 0.6 gives 2.4,
            // which rounds to page 2.
            var hIndexByPosition = Mathf.RoundToInt(normalizedPosition.x / widthOf1Page.x);
            var vIndexByPosition = Mathf.RoundToInt(normalizedPosition.y / widthOf1Page.y);

            // The page nearest the current position wins over the threshold step. From index 1, a
            // drag that ends at x 0.9 gives 3.6, which rounds to page 4, not 2.
            if (hIndexByPosition != hIndex)
            {
                hOffset = hIndexByPosition;
            }

            if (vIndexByPosition != vIndex)
            {
                vOffset = vIndexByPosition;
            }

            var prevHIndex = hIndex;
            var prevVIndex = vIndex;

            // Keeps the index within 0 to pages - 1; the Max(0, …) keeps that upper bound from
            // going negative when the page count is 0.
            hIndex = Mathf.Clamp(hOffset, 0, Mathf.Max(0, hPages - 1));
            vIndex = Mathf.Clamp(vOffset, 0, Mathf.Max(0, vPages - 1));

            // The event fires only when a drag really changed a page.
            if (prevHIndex != hIndex || prevVIndex != vIndex)
            {
                onUpdatePage();
            }
        }

        private Vector2 GetNormalizedPositionByPageIndex(int hPageIndex, int vPageIndex)
        {
            var position = Vector2.zero;

            // Example: 5 pages and index 3 give 0.25 × 3 = 0.75; with one page or none the
            // position is 0.
            position.x = (hPages <= 1) ? 0 : 1f / (hPages - 1) * hPageIndex;
            position.y = (vPages <= 1) ? 0 : 1f / (vPages - 1) * vPageIndex;

            return position;
        }

        /// <summary>
        /// 強制的に指定ページを表示するようにフィードする
        /// </summary>
        /// <param name="hIndex">表示したい横方向のページ</param>
        /// <param name="vIndex">表示したい縦方向のページ</param>
        /// <param name="immediately">即座にスクロールさせるかどうか</param>
        public void ForceFeedPage(int hIndex, int vIndex, bool immediately=false)
        {
            // Negative requests become 0, so pressing the left arrow on page 0 stays on page 0.
            this.hIndex = Mathf.Clamp(hIndex, 0, hPages);
            this.vIndex = Mathf.Clamp(vIndex, 0, vPages);

            targetNormalizedPosition = GetNormalizedPositionByPageIndex(this.hIndex, this.vIndex);
            // False leaves the move to Update's easing; true makes the next Update snap there
            // once.
            immediatePositionUpdate = immediately;

            // Raised even when the index is unchanged, so listeners such as
            // GashaPickUpCardView.UpdateButtonDisplay refresh after every call.
            onUpdatePage();
        }

        /// <summary>
        /// 現在の位置によるHorizontalIndexの割合を取得する
        /// </summary>
        /// <returns></returns>
        public float GetHorizontalIndexRatio()
        {
            if (hPages <= 1)
            {
                return 0.0f;
            }
            var divWidth = 1f / (hPages - 1);
            // Example: 5 pages and x 0.625 give 2.5, halfway between pages 2 and 3;
            // GashaPickUpCardView.Update weights its cards by this value.
            var ratio = normalizedPosition.x / divWidth;
            return ratio;
        }

        /// <summary>
        /// 現在の位置によるVerticalIndexの割合を取得する
        /// </summary>
        /// <returns></returns>
        public float GetVerticalIndexRatio()
        {
            if (vPages <= 1)
            {
                return 0.0f;
            }
            var divWidth = 1f / (vPages - 1);
            // The vertical counterpart of GetHorizontalIndexRatio, using the y position and the
            // vertical page count.
            var ratio = normalizedPosition.y / divWidth;
            return ratio;
        }

        ///<summary>ページ数を設定する</summary>
        public void SetPages(int horizontalPages, int verticalPages)
        {
            // Indices and the target position are not touched here; GashaPickUpCardView follows
            // this call with ForceFeedPage(0, 0) to reset them.
            this.hPages = horizontalPages;
            this.vPages = verticalPages;
        }
    }
}
