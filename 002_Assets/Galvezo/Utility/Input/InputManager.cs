/*
 * Bridges touch gestures to game code. Awake finds an InputHandler child and a GestureInput object
 * and subscribes private relay methods to the gesture's seven events, and OnDestroy removes the
 * same subscriptions. Each relay forwards its event to the public Tapped, Pressed, Released,
 * Transform* or Flicked member, but only when the handler allows it. Taps pass only if
 * Handler.ButtonEnable(InputType.Attack) is true, flicks only if ButtonEnable(InputType.Flick) is
 * true, and the three transform events only if AxisEnable() is true; press and release always
 * pass. Subclasses that override Awake must call base.Awake so the lookups and subscriptions
 * happen.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;

namespace Galvezo.Utility.Input
{
    /// <summary>
    /// InputManagerクラス.
    /// 各ハンドラで取得したイベントを制御し、オブジェクトに対して通知を行う.
    /// </summary>
    public abstract class InputManager : MonoBehaviour
    {

        public InputHandler Handler { get; private set; }
        public GestureInput Gesture { get; private set; }

        protected virtual void Awake()
        {
            // Handlerインスタンスなど、各種ハンドラを保持しているオブジェクトを取得
            Handler = transform.Find("Handler").GetComponent<InputHandler>();
            // Both paths are relative to this object. If either child is missing, transform.Find
            // returns null and the GetComponent call throws, so SetGestureDelegate below never
            // runs.
            Gesture = transform.Find("TouchManager/GestureInput").GetComponent<GestureInput>();

            // Gestureオブジェクトにデリゲートを登録する
            SetGestureDelegate();
        }

        private void OnDestroy()
        {
            // Gestureオブジェクトに登録されたデリゲートを解除する
            ReleaseGestureDelegate();
        }

        private void SetGestureDelegate()
        {
            // Gestureオブジェクトに対して対象のGestureを検知した際のデリゲートを登録する
            Gesture.Tapped += TappedDelegate;
            Gesture.Pressed += PressedDelegate;
            Gesture.Released += ReleasedDelegate;
            Gesture.TransformStarted += TransformStartedDelegate;
            Gesture.Transformed += TransformedDelegate;
            Gesture.TransformCompleted += TransformCompletedDelegate;
            Gesture.Flicked += FlickDelegate;
        }

        /// <summary>
        /// This must remove exactly the delegates added in SetGestureDelegate, so a new gesture
        /// event needs a line in both methods.
        /// </summary>
        private void ReleaseGestureDelegate()
        {
            // Gestureオブジェクトに対して対象のGestureを検知した際のデリゲートを解除する
            Gesture.Tapped -= TappedDelegate;
            Gesture.Pressed -= PressedDelegate;
            Gesture.Released -= ReleasedDelegate;
            Gesture.TransformStarted -= TransformStartedDelegate;
            Gesture.Transformed -= TransformedDelegate;
            Gesture.TransformCompleted -= TransformCompletedDelegate;
            Gesture.Flicked -= FlickDelegate;
        }

        // 入力イベントがスタックした際にGestureの内部状態が異常となる。
        // この異常を解消するために用いる
        public void ResetGestureState()
        {
            // Looks for the TransformGesture on the GestureInput's own GameObject; the other
            // gestures are left as they are.
            var transformGesture = Gesture.GetComponent<TransformGesture>();
            if (transformGesture == null)
            {
                Debug.LogWarning("TransformGesture not found");
                return;
            }
            transformGesture.INTERNAL_SetState(TouchScript.Gestures.Gesture.GestureState.Possible);
        }

        /// <summary>
        /// Tapped, Pressed and Released are plain fields that start as empty actions, so the null
        /// checks below only matter if someone assigns null. Assigning one with = replaces every
        /// earlier handler. The event members below start null and accept only += and -= from
        /// outside.
        /// </summary>
        public Action Tapped = () => { };
        public Action Pressed = () => { };
        public Action Released = () => { };
        public event Action<float, float> TransformStarted;
        public event Action<float, float> Transformed;
        public event Action<float, float> TransformCompleted;
        public event Action<Vector2> Flicked;

        private void TappedDelegate()
        {
            if (Tapped != null && Handler.ButtonEnable(InputType.Attack))
            {
                Tapped();
            }
        }

        private void PressedDelegate()
        {
            if (Pressed != null)
            {
                Pressed();
            }
        }

        private void ReleasedDelegate()
        {
            if (Released != null)
            {
                Released();
            }
        }

        private void TransformStartedDelegate(float x, float y)
        {
            if (TransformStarted != null && Handler.AxisEnable())
            {
                TransformStarted(x, y);
            }
        }

        private void TransformedDelegate(float x, float y)
        {
            if (Transformed != null && Handler.AxisEnable())
            {
                Transformed(x, y);
            }
        }

        private void TransformCompletedDelegate(float x, float y)
        {
            if (TransformCompleted != null && Handler.AxisEnable())
            {
                TransformCompleted(x, y);
            }
        }

        private void FlickDelegate(Vector2 vector)
        {
            if (Flicked != null && Handler.ButtonEnable(InputType.Flick))
            {
                Flicked(vector);
            }
        }
    }
}
