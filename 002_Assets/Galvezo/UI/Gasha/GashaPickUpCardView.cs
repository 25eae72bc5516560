/*
 * Fills a horizontal snap-scroll with one card per id, in random order, and plays an entry slide
 * before the user can scroll. SetUp destroys the previous cards and builds new ones. It then sets
 * the page count and jumps to page 0, which raises onUpdatePage and so refreshes the arrow buttons
 * through UpdateButtonDisplay. The slide starts one frame later as a LeanTween value tween, and
 * the scroll component stays disabled until the tween finishes. Every frame, Update reads the
 * fractional page position from the scroll view and gives each card a focus weight from 0 to 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using SolteRex;
using Galvezo.Network.Rpc;
using Galvezo.Utility;

namespace Galvezo.UI.Gasha
{
    public class GashaPickUpCardView : MonoBehaviour
    {
        [SerializeField]
        private GashaPickUpCard pickUpCardPrefab;

        [SerializeField]
        private Button leftButton;
        [SerializeField]
        private Button rightButton;
        [SerializeField]
        private SingleLineScrollSnap scrollView;


        /// <summary> スクロールの移動のアニメーションタイプ </summary>
        [SerializeField]
        private LeanTweenType focusTweenType;

        /// <summary> 表示開始時のスクロールのアニメーションタイプ </summary>
        [SerializeField]
        private LeanTweenType scrollTweenType;

        /// <summary> 表示開始時のスクロールのトゥイーン </summary>
        private LTDescr scrollTween;

        /// <summary> 表示開始時のスクロール時間 </summary>
        [SerializeField]
        private float scrollTweenTime = 0.8f;

        /// <summary> 表示開始時のスクロール量 </summary>
        [SerializeField]
        private float startScrollWidth = 1000f;

        /// <summary>
        /// 生成したオブジェクトのリスト
        /// </summary>
        private List<GashaPickUpCard> generatedObjectList = new List<GashaPickUpCard>();

        void Awake()
        {
            // The arrows request the neighbouring page with immediately set to false, so
            // SingleLineScrollSnap.Update eases there instead of jumping.
            leftButton.onClick.AddListener(() =>
            {
                scrollView.ForceFeedPage(scrollView.HorizontalIndex - 1, 0, false);
            });
            rightButton.onClick.AddListener(() =>
            {
                scrollView.ForceFeedPage(scrollView.HorizontalIndex + 1, 0, false);
            });
            scrollView.onUpdatePage += UpdateButtonDisplay;
        }
        void OnDestroy()
        {
            // Removes the handler added in Awake, so the scroll view stops calling
            // UpdateButtonDisplay on this destroyed view.
            scrollView.onUpdatePage -= UpdateButtonDisplay;
        }



        public void SetUp(List<string> pickUpCardIds, Action<string> onPressed)
        {
            foreach (var cell in generatedObjectList)
            {
                Destroy(cell.gameObject);
            }
            generatedObjectList.Clear();

            // Ordering by a fresh Guid per element shuffles the ids, so the card order can differ
            // on each call.
            pickUpCardIds = pickUpCardIds.OrderBy( x => Guid.NewGuid()).ToList();

            foreach (var pickUpCardId in pickUpCardIds)
            {
                var view = Instantiate(pickUpCardPrefab);
                view.transform.SetParent(scrollView.content, false);
                view.SetUp(pickUpCardId, (data) =>
                {
                    onPressed(data);
                });
                generatedObjectList.Add(view);
            }

            // SetPages does not reset the index or the target, so the ForceFeedPage(0) that
            // follows puts both back on the first card.
            scrollView.SetPages(pickUpCardIds.Count, 0);
            scrollView.ForceFeedPage(0, 0, false);

            if (scrollTween != null)
            {
                // Cancels a slide still running from an earlier SetUp, so two tweens never both
                // write the content position.
                LeanTween.cancel(scrollTween.id);
            }

            //どのくらいカードを表示できるのかが決まらないとスクロールが動かない親オブジェクトのreact sizeの変更ができない
            //なので1フレーム待ってから表示する
            Observable.TimerFrame(1).Subscribe(_ =>
            {
                // Example: content 3000 wide and viewport 750 give contentLeft 1125; with the
                // default startScrollWidth of 1000 the slide starts at 125 and eases to 1125.
                var contentLeft = (scrollView.content.rect.width - scrollView.viewport.rect.width) * 0.5f;
                var startX = contentLeft - startScrollWidth;
                scrollView.content.transform.localPosition = new Vector3(startX, 0f);
                scrollTween = LeanTween.value(scrollView.gameObject, (float time) =>
                {
                    var position = Vector3.zero;
                    position.x = Mathf.Lerp(startX, contentLeft, time);
                    scrollView.content.transform.localPosition = position;
                }, 0f, 1f, scrollTweenTime).setEase(scrollTweenType).setOnComplete(() =>
                {
                    // Scrolling comes back only when the slide completes. While the component is
                    // disabled, neither ScrollRect nor SingleLineScrollSnap.Update runs, so
                    // snapping cannot override the tweened position.
                    scrollView.enabled = true;
                });
            }).AddTo(gameObject);

            // This position holds only until the one-frame-delayed callback above overwrites it
            // with startX.
            scrollView.content.transform.localPosition = Vector3.one * 99999f;
            scrollView.enabled = false;
        }


        /// <summary>
        /// カードのフォーカス状態の表示の更新
        /// </summary>
        public void Update ()
        {
            var ratio = scrollView.GetHorizontalIndexRatio();

            for (int i =0; i < generatedObjectList.Count; i++)
            {
                // Example: ratio 1.25 puts card 1 at distance 0.25 and weight 0.75, card 2 at 0.75
                // and weight 0.25, and card 0 at 1.25, clamped to weight 0; the weight is then
                // eased by focusTweenType.
                var position = Mathf.Abs(ratio - i);
                position = Mathf.Clamp(position, 0f, 1f);
                position = 1f - position;
                position = TweenCalculator.CalculateTweenValue(focusTweenType, 0f, 1f, position);
                generatedObjectList[i].UpdateFocusRatio(position);
            }
        }

        /// <summary>
        /// ボタンの表示の切り替え
        /// </summary>
        private void UpdateButtonDisplay()
        {
            // With a single page, both arrows are hidden, because index 0 is both the first and
            // the last page.
            leftButton.gameObject.SetActive(scrollView.HorizontalIndex != 0);
            rightButton.gameObject.SetActive(scrollView.HorizontalIndex != scrollView.HorizontalPages - 1);
        }
    }
}
