/*
 * Builds a horizontally paged strip of GashaHeaderBanner instances from a list of Gasha records
 * and keeps a time-left label in step with the page shown. SetUp destroys earlier banners, creates
 * one banner per record under the scroll view's content, then resets the page count and position.
 * Each page update from the scroll view runs OnChangedSelectedIndex, which passes the selected
 * record to onChanged, formats its remaining time, animates the label in or out, and hides the
 * arrow at either end.
 */
using Galvezo.Icon;
using SolteRex;
using Galvezo.Network.Rpc;
using System;
using System.Collections.Generic;
using Galvezo.Utility;
using UnityEngine;
using UnityEngine.Events;

namespace Galvezo.UI.Gasha
{
    public class GashaHeaderBannerView : MonoBehaviour
    {
        [SerializeField]
        private GashaHeaderBanner headerBannerPrefab;

        [SerializeField]
        private Button leftButton;

        [SerializeField]
        private Button rightButton;

        [SerializeField]
        private RectTransform leftTimeParent;

        [SerializeField]
        private SyncText leftTimeText;

        /// <summary>
        /// Durations, in seconds, of the scale tween that grows the label to full size and of the
        /// one that shrinks it to zero.
        /// </summary>
        [SerializeField]
        private float leftTimeAnimationTimeIn = 1f;

        [SerializeField]
        private float leftTimeAnimationTimeOut = 0.5f;

        [SerializeField]
        private LeanTweenType leftTimePopAnimationType = LeanTweenType.easeOutElastic;

        [SerializeField]
        private LeanTweenType leftTimeOutAnimationType = LeanTweenType.easeInElastic;

        public bool displayPopup = false;

        [SerializeField]
        private SingleLineScrollSnap scrollView;

        /// <summary>
        /// Banners from the latest SetUp, in record order, so page index N maps to element N.
        /// </summary>
        private List<GashaHeaderBanner> generatedObjectList = new List<GashaHeaderBanner>();

        
        private static readonly MessageId leftTimeFormatDay = new MessageId("Msg_Gasha_0280");
        private static readonly MessageId leftTimeFormatHour = new MessageId("Msg_Gasha_0290");
        private static readonly MessageId leftTimeFormatMinute = new MessageId("Msg_Gasha_0300");
        private static readonly MessageId leftTimeTimeOutText = new MessageId("Msg_Gasha_0310");

        /// <summary>
        /// Last scale tween started on leftTimeParent, kept so that the next page change can cancel
        /// it.
        /// </summary>
        private LTDescr popupTween;

        private Action<Galvezo.Network.Rpc.Gasha> onChanged;


        void Awake()
        {
            leftButton.onClick.AddListener(() => { scrollView.ForceFeedPage(scrollView.HorizontalIndex - 1, 0, false); });
            rightButton.onClick.AddListener(() => { scrollView.ForceFeedPage(scrollView.HorizontalIndex + 1, 0, false); });
            scrollView.onUpdatePage += OnChangedSelectedIndex;
        }

        void OnDestroy()
        {
            // Unsubscribes so the scroll view stops calling into this destroyed component.
            scrollView.onUpdatePage -= OnChangedSelectedIndex;
        }

        public void SetUp(List<Galvezo.Network.Rpc.Gasha> gashaDataList, Action<Galvezo.Network.Rpc.Gasha> onChanged, Action<Galvezo.Network.Rpc.Gasha> onPressed)
        {
            this.onChanged = onChanged;

            // Earlier banners are removed first so that repeated SetUp calls don't stack pages.
            foreach (var item in generatedObjectList)
            {
                Destroy(item.gameObject);
            }
            generatedObjectList.Clear();

            foreach (var gasha in gashaDataList)
            {
                var inst = Instantiate(headerBannerPrefab);
                // worldPositionStays is false, so the banner keeps its prefab's local layout under
                // the content.
                inst.transform.SetParent(scrollView.content, false);
                inst.SetUp(gasha, (data) => onPressed(data));
                generatedObjectList.Add(inst);
            }
            // Page count matches the banner count, then the view jumps to the first page.
            scrollView.SetPages(gashaDataList.Count, 0);
            scrollView.ForceFeedPage(0, 0, true);
        }

        void OnChangedSelectedIndex()
        {
            var selectedGashaData = GetSelectedGashaData();

            if (onChanged != null)
            {
                onChanged(selectedGashaData);
            }

            if (selectedGashaData != null)
            {
                // Remaining time is the converted server end time minus the synchronized current
                // time, or null when EndAt is missing.
                var leftTime = (selectedGashaData.EndAt != null) ? TimeCalculator.ConvertApiServerTime(selectedGashaData.EndAt.Value) - TimeSynchronizer.Now : default(TimeSpan?);
                if (leftTime != null)
                {
                    // Only the largest unit is shown: 2 days 5 hours shows 2 with the day format,
                    // 3 hours 20 minutes shows 3 with the hour format, 45 minutes shows 45, and
                    // zero or negative time shows the time-out text.
                    if (leftTime.Value.Days >= 1)
                    {
                        leftTimeText.SyncFormat(leftTimeFormatDay, leftTime.Value.Days);
                    }
                    else if (leftTime.Value.Hours >= 1)
                    {
                        leftTimeText.SyncFormat(leftTimeFormatHour, leftTime.Value.Hours);
                    }
                    else if (leftTime.Value.TotalMilliseconds > 0)
                    {
                        leftTimeText.SyncFormat(leftTimeFormatMinute, leftTime.Value.Minutes);
                    }
                    else
                    {
                        leftTimeText.Sync(leftTimeTimeOutText);
                    }
                }


                if (popupTween != null)
                {
                    // Stops the running tween so that two scale tweens don't act on the label at
                    // once.
                    LeanTween.cancel(popupTween.id);
                }


                if (leftTime != null)
                {
                    // Caps the start scale at 0.5, so a label at 1 restarts from 0.5 while one at
                    // 0 stays at 0, and both then tween to 1.
                    leftTimeParent.localScale = Vector3.one * Mathf.Min(leftTimeParent.localScale.x, 0.5f);
                    popupTween = LeanTween.scale(leftTimeParent, Vector3.one, leftTimeAnimationTimeIn).setEase(leftTimePopAnimationType);
                }
                else
                {
                    popupTween = LeanTween.scale(leftTimeParent, Vector3.zero, leftTimeAnimationTimeOut).setEase(leftTimeOutAnimationType);
                }
            }


            // The left arrow hides on the first page and the right arrow on the last.
            leftButton.gameObject.SetActive(scrollView.HorizontalIndex != 0);
            rightButton.gameObject.SetActive(scrollView.HorizontalIndex != scrollView.HorizontalPages - 1);
        }

        Galvezo.Network.Rpc.Gasha GetSelectedGashaData()
        {
            var index = scrollView.HorizontalIndex;
            // Returns null for an index past the created banners, as after SetUp with an empty
            // list.
            if (generatedObjectList.Count <= index)
            {
                return null;
            }
            return generatedObjectList[scrollView.HorizontalIndex].RelationData;
        }


    }
}
