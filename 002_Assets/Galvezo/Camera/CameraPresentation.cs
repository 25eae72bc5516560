/*
 * Plays a scripted camera move described by a PresentationCameraActivation. Each movingList entry
 * tweens this object's position and rotation to a transform over its duration, then holds for
 * stayTime. Playback can begin partway through: elapsed skips finished legs and fast-forwards the
 * current one. Unless isFixed is set, a timer blends back to the pose and field of view from
 * CameraFollow over lastMovingDuration, and a second timer re-enables following through
 * CameraController. That in turn disables this component. Tween ids and timer subscriptions are
 * kept so that a new sequence, disabling or destruction stops leftover work.
 */
using SolteRex.Action;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Galvezo.Camera
{
    public class CameraPresentation : MonoBehaviour, IEnableEventComponent
    {
        private ComponentEnableReactiveProperty enableReactiveProperty;
        public ComponentEnableReactiveProperty EnableReactiveProperty { get { return enableReactiveProperty; } }

        public event Action<bool> onEnable;

        /// <summary>
        /// Ids of every tween started here, including the return blend, so CancelTweens can stop
        /// them individually.
        /// </summary>
        private List<int> tweenID = new List<int>();

        /// <summary>
        /// Holds the two return timers. A disposed CompositeDisposable disposes anything added
        /// later, so DisposeLastMoving replaces it after disposing.
        /// </summary>
        private CompositeDisposable lastDisposable = new CompositeDisposable();

        private void Awake()
        {
            enableReactiveProperty = new ComponentEnableReactiveProperty(this);
        }

        private void OnEnable()
        {
            if (onEnable != null)
            {
                onEnable(true);
            }
        }

        private void OnDisable()
        {
            // Only tweens are stopped here; scheduled timers are handled by DisposeLastMoving.
            CancelTweens();
            if (onEnable != null)
            {
                onEnable(false);
            }
        }

        public void SetMovingSequence(PresentationCameraActivation presentation)
        {
            // Clears the previous sequence first so its tweens and timers do not run alongside the
            // new one.
            CancelTweens();
            DisposeLastMoving();

            // Running start time of the current leg on the sequence timeline, counted from zero;
            // each leg adds its duration plus stayTime.
            float passed = 0f;
            for (int i = 0, endIndex = presentation.movingList.Length; i < endIndex; i++)
            {
                var nextMoving = presentation.movingList[i];

                float passedTime = 0f;

                // A leg whose move ended before elapsed gets no tween, but its time still advances
                // passed. Example: legs (2 s move, 1 s stay) and (3 s, 0 s) with elapsed 4 skip
                // the first leg, and passed becomes 3.
                if (presentation.elapsed > passed + nextMoving.duration)
                {
                    passed += nextMoving.duration + nextMoving.stayTime;
                }
                else
                {
                    // Elapsed falls inside this leg's move. The skipped earlier tween never placed
                    // the camera, so it is snapped to the previous leg's end pose; the first leg
                    // has no previous pose.
                    if (presentation.elapsed > passed && presentation.elapsed <= passed + nextMoving.duration)
                    {
                        passedTime = presentation.elapsed - passed;
                        if (i > 0)
                        {
                            var transform = presentation.movingList[i - 1].transform;
                            gameObject.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                            gameObject.transform.rotation = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
                        }
                    }
                    // Later legs wait until their own start time, and the current leg's negative
                    // delay is clamped to 0. In the example above the second leg gets delay 0 and
                    // passedTime 1.
                    var tmpDelay = passed - presentation.elapsed;
                    var nextTransform = nextMoving.transform;
                    var tmpPosition = new Vector3(nextTransform.position.x, nextTransform.position.y, nextTransform.position.z);
                    var tmpRotation = new Quaternion(nextTransform.rotation.x, nextTransform.rotation.y, nextTransform.rotation.z, nextTransform.rotation.w);
                    var positionTween = LeanTween.move(gameObject, tmpPosition, nextMoving.duration).setEase(ConvertTweenType(nextMoving.tweenType)).setDelay(tmpDelay > 0 ? tmpDelay : 0);
                    var rotationTween = LeanTween.rotate(gameObject, tmpRotation.eulerAngles, nextMoving.duration).setEase(ConvertTweenType(nextMoving.tweenType)).setDelay(tmpDelay > 0 ? tmpDelay : 0);
                    // Setting passed fast-forwards the tween, so the current leg resumes partway;
                    // later legs start at 0.
                    positionTween.passed = passedTime;
                    rotationTween.passed = passedTime;
                    tweenID.Add(positionTween.id);
                    tweenID.Add(rotationTween.id);

                    passed += nextMoving.duration + nextMoving.stayTime;
                }
            }

            // A fixed presentation keeps the last pose and does not hand control back to
            // following.
            if (!presentation.isFixed)
            {
                // Fires after passed seconds, the summed moves and stays of all legs.
                Observable.Timer(TimeSpan.FromSeconds((double)passed))
                        .Subscribe(_ =>
                        {
                            var follow = GetComponent<CameraFollow>();
                            var myCamera = GetComponent<UnityEngine.Camera>();

                            // The start pose is captured once, but the follow pose is recomputed
                            // every frame, so the blend tracks a moving target.
                            var startPosition = transform.position;
                            var startAngles = transform.eulerAngles;
                            var startFOV = myCamera.fieldOfView;
                            var tween = LeanTween.value(gameObject, (t) =>
                            {
                                gameObject.transform.position = Vector3.Lerp(startPosition, follow.CalcPosition(), t);
                                gameObject.transform.eulerAngles = Vector3.Lerp(startAngles, follow.CalcEulerAngles(), t);
                                myCamera.fieldOfView = Mathf.Lerp(startFOV, follow.fieldOfView, t);
                            }, 0f, 1f, presentation.lastMovingDuration).setEase(LeanTweenType.easeInOutSine);
                            tweenID.Add(tween.id);
                        })
                        .AddTo(lastDisposable);

                // Hands control back once the blend's length has also passed.
                Observable.Timer(TimeSpan.FromSeconds((double)(passed + presentation.lastMovingDuration)))
                        .Subscribe(_ =>
                        {
                            // Enabling follow makes CameraController disable this component, whose
                            // OnDisable cancels any remaining tweens.
                            CameraController.Instance.Follow.enabled = true;
                            DisposeLastMoving();
                        })
                        .AddTo(lastDisposable);
            }
        }

        private void DisposeLastMoving()
        {
            // Without this check a second call would replace an already fresh container; the check
            // keeps a single live container.
            if (!lastDisposable.IsDisposed)
            {
                lastDisposable.Dispose();
                lastDisposable = new CompositeDisposable();
            }
        }

        private void CancelTweens()
        {
            for (int i = 0; i < tweenID.Count; i++)
            {
                LeanTween.cancel(tweenID[i]);
            }
            tweenID.Clear();
        }

        /// <summary>
        /// Maps the presentation ease names to LeanTween curves, with linear as the fallback for
        /// any other value.
        /// </summary>
        private LeanTweenType ConvertTweenType(PresentationCameraTweenType type)
        {
            switch (type)
            {
                case PresentationCameraTweenType.Linear:
                    return LeanTweenType.linear;
                case PresentationCameraTweenType.strongEaseInOut:
                    return LeanTweenType.easeInSine;
                case PresentationCameraTweenType.strongEaseInOut2:
                    return LeanTweenType.easeOutSine;
                case PresentationCameraTweenType.easeOutCubic:
                    return LeanTweenType.easeInOutSine;
                default:
                    return LeanTweenType.linear;
            }
        }

        private void OnDestroy()
        {
            DisposeLastMoving();
            CancelTweens();
        }
    }
}
