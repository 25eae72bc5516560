/*
 * Animates a full-screen filter overlay through the states Idle, In, Filtering and Out, kept in
 * one ReactiveProperty. FilterIn builds a sequence that places a copy of filterPrefab under the
 * main camera and tweens its FilterAnimation Fade up to 1 with LeanTween. The sequence then waits
 * for the state to become Out, tweens Fade back to 0, destroys the overlay camera and completes.
 * It is published and connected at once, so the animation runs even with no subscriber, and
 * FilterIn calls made while it runs share that one run. FilterOut only sets the state to Out and
 * lets the running sequence do the fade-out, while Cancel tears everything down directly.
 */
using System;
using UniRx;
using UnityEngine;

using Galvezo.Effect;

namespace Galvezo
{
    namespace Camera
    {
        public class ScreenFilterAnimation : MonoBehaviour
        {
            /// <summary>
            /// One full run emits In, Filtering, Out and then Idle, in that order.
            /// </summary>
            public enum FilterState
            {
                Idle,
                In,
                Filtering,
                Out,
            }

            public GameObject filterPrefab;

            /// <summary>
            /// Fade length in frames that FilterInByFrameRate() uses when no value is passed.
            /// </summary>
            [SerializeField]
            float fadeFrame = 8;

            /// <summary>
            /// Delay in frames that FilterOutByFrameRate() waits before the fade-out starts.
            /// </summary>
            [SerializeField]
            float filteringFrame = 86;

            /// <summary>
            /// Shared by the sequence built in CreateFilterObservable, FilterOut, Cancel and
            /// IsActive. Setting it to Out is what triggers the fade-out.
            /// </summary>
            ReactiveProperty<FilterState> state = new ReactiveProperty<FilterState>(FilterState.Idle);

            SingleAssignmentDisposable stateDisposable = new SingleAssignmentDisposable();

            /// <summary>
            /// Published sequence of the current run. It is set back to null when the fade-out ends
            /// or on Cancel, so the next FilterIn builds a new one.
            /// </summary>
            IConnectableObservable<FilterState> filterObservable;

            /// <summary>
            /// uniqueId of the tween this class started, or null when there is none. CancelTween
            /// stops only that tween.
            /// </summary>
            int? leanId;

            /// <summary>
            /// Overlay instance created from filterPrefab as a child of the main camera. A new run
            /// reuses it until DestroyFilterCamera clears it.
            /// </summary>
            GameObject filterCamera;

            /// <summary>
            /// フェードが何フレームで行われるか
            /// </summary>
            public float FadeFrame
            {
                get
                {
                    return fadeFrame;
                }
            }


            /// <summary>
            /// フィルター効果が何フレームで表示されるか
            /// </summary>
            public float FilteringFrame
            {
                get
                {
                    return filteringFrame;
                }
            }

            public static ScreenFilterAnimation Instance { get; private set; }

            /// <summary>
            /// Returns null when no run has been started, or after a run has ended or been
            /// cancelled.
            /// </summary>
            public IObservable<FilterState> FilterObservable
            {
                get
                {
                    return filterObservable;
                }
            }

            void Awake()
            {
                // A later instance's Awake replaces the earlier reference.
                Instance = this;
            }

            /// <summary>
            /// フレームレートでフィルター効果を表示する
            /// </summary>
            public IObservable<FilterState> FilterInByFrameRate()
            {
                return FilterInByFrameRate(fadeFrame, LeanTweenType.easeOutQuart);
            }

            /// <summary>
            /// フレームレートでフィルター効果を表示する
            /// </summary>
            public IObservable<FilterState> FilterInByFrameRate(float fadeFrame, LeanTweenType easeType = LeanTweenType.easeOutQuart)
            {
                // For example, 8 frames become 8 × 0.016666668 ≈ 0.133 seconds of fade.
                return this.FilterIn(frameRateToSec(fadeFrame), easeType);
            }

            /// <summary>
            /// フレームレートでフィルター効果を終了する
            /// </summary>
            public void FilterOutByFrameRate()
            {
                // With the default of 86 frames, the fade-out starts after about 1.43 seconds.
                FilterOutByFrameRate(filteringFrame);
            }

            /// <summary>
            /// フレームレートでフィルター効果を終了する
            /// </summary>
            public void FilterOutByFrameRate(float delayFrame)
            {
                this.FilterOut(frameRateToSec(delayFrame));
            }

            /// <summary>
            /// Converts a frame count to seconds at 60 frames per second.
            /// </summary>
            float frameRateToSec(float frame)
            {
                return frame * 0.016666668f;
            }

            /// <summary>
            /// フィルター効果をフェードインする
            /// </summary>
            public IObservable<FilterState> FilterIn(float fadeTime = 1f, LeanTweenType easeType = LeanTweenType.easeOutQuart)
            {
                // While the filter is In or Filtering, the existing run is returned, so a second
                // call does not restart the fade. During Out the filter counts as inactive, so a
                // new run is built.
                if (IsActive() && filterObservable != null)
                {
                    return filterObservable;
                }

                // Publish makes the sequence shared, and Connect runs the Create body right away.
                // The state becomes In and the tween starts before anyone subscribes, so a later
                // subscriber misses the values already emitted.
                filterObservable = CreateFilterObservable(fadeTime, easeType).Publish();
                filterObservable.Connect();
                return filterObservable;
            }

            /// <summary>
            /// フィルター効果をフェードアウトする
            /// </summary>
            public void FilterOut(float delay = 0f)
            {
                // Does nothing when the state is Idle or already Out.
                if (IsActive())
                {
                    if (delay > 0f)
                    {
                        // After delay seconds the state changes to Out. The check above is not
                        // repeated when the timer fires.
                        Observable.Timer(TimeSpan.FromSeconds(delay)).Subscribe(
                            _ =>
                            {
                                state.Value = FilterState.Out;
                            }
                        );
                    }
                    else
                    {
                        state.Value = FilterState.Out;
                    }
                }
            }

            /// <summary>
            /// フィルター効果をキャンセルする
            /// </summary>
            public void Cancel()
            {
                // The tween is cancelled without its OnComplete, so it cannot set Idle or complete
                // the observer later. The observer gets no OnCompleted from this path.
                CancelTween();
                DestroyFilterCamera();
                state.Value = FilterState.Idle;
                stateDisposable.Dispose();
                filterObservable = null;
            }

            /// <summary>
            /// フィルター効果は表示中か
            /// </summary>
            public bool IsActive()
            {
                return state.Value == FilterState.In || state.Value == FilterState.Filtering;
            }

            IObservable<FilterState> CreateFilterObservable(float fadeTime = 1f, LeanTweenType easeType = LeanTweenType.easeOutQuart)
            {
                // The body runs once per Connect, that is, once for each new run built by
                // FilterIn.
                return Observable.Create<FilterState>(
                    observer =>
                    {
                        state.Value = FilterState.In;
                        // State In is emitted synchronously while Connect is still running.
                        observer.OnNext(state.Value);

                        var camera = UnityEngine.Camera.main;

                        // Without a main camera, no overlay or tween is created and the state
                        // stays In. IsActive stays true until Cancel is called.
                        if (camera == null)
                        {
                            return Disposable.Empty;
                        }

                        if (filterCamera == null)
                        {
                            filterCamera = Instantiate(filterPrefab, camera.transform) as GameObject;
                        }

                        var filterCameraComponent = filterCamera.GetComponent<UnityEngine.Camera>();

                        // Copies the main camera's field of view so the overlay camera frames the
                        // same view.
                        filterCameraComponent.fieldOfView = camera.fieldOfView;

                        var filter = filterCamera.GetComponent<FilterAnimation>();

                        CancelTween();

                        // Tweens from the current Fade value to 1 over fadeTime seconds. An
                        // overlay reused partway through a fade continues from where it stopped.
                        leanId = LeanTween.value(gameObject, (float val) =>
                        {
                            filter.Fade = val;
                        }, filter.Fade, 1f, fadeTime)
                        .setEase(easeType)
                        .setOnComplete(() =>
                        {
                            // Fade-in has finished, so the state becomes Filtering and that state
                            // is emitted.
                            state.Value = FilterState.Filtering;
                            observer.OnNext(state.Value);
                        }).uniqueId;

                        // First reacts only to the first Out value and then ends. AddTo drops the
                        // subscription when this GameObject is destroyed.
                        state.First(x => x == FilterState.Out).Subscribe(
                            _ =>
                            {
                                observer.OnNext(state.Value);

                                CancelTween();

                                // The fade-out reuses the fadeTime and easeType of the fade-in and
                                // runs from the current Fade value down to 0.
                                leanId = LeanTween.value(gameObject, (float val) =>
                                {
                                    filter.Fade = val;
                                }, filter.Fade, 0f, fadeTime)
                                .setEase(easeType)
                                .setOnComplete(() =>
                                {
                                    // When the fade-out ends, the overlay is destroyed, Idle is
                                    // emitted and the sequence completes. Clearing
                                    // filterObservable lets the next FilterIn start a new run.
                                    DestroyFilterCamera();

                                    state.Value = FilterState.Idle;
                                    stateDisposable.Dispose();

                                    observer.OnNext(state.Value);
                                    observer.OnCompleted();

                                    filterObservable = null;
                                }).uniqueId;
                            }
                        ).AddTo(gameObject);


                        // Disposing a subscription does not stop the tweens or the state changes;
                        // only Cancel does that.
                        return Disposable.Empty;
                    }
                );
            }

            void DestroyFilterCamera()
            {
                // Destroyed immediately rather than at the end of the frame. The reference is
                // cleared so the next run instantiates a fresh overlay.
                DestroyImmediate(filterCamera);
                filterCamera = null;
            }

            void CancelTween()
            {
                if (leanId != null)
                {
                    LeanTween.cancel(gameObject, leanId.Value, false);
                    leanId = null;
                }
            }
        }
    }
}
