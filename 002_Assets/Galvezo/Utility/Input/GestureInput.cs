/*
 * Adapts TouchScript gestures on the same GameObject into plain Action callbacks. Start subscribes
 * to whichever tap, transform, flick, press and release gestures are present; each is optional.
 * Transform updates are split by scale: frames without a scale change report screen position,
 * while pinch frames report scale and mark the movement as interrupted. TransformResumed and
 * TransformInterrupted fire at most once per switch between the two, and completing the transform
 * clears the interrupted state.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;

namespace Galvezo.Utility.Input
{
    public class GestureInput : MonoBehaviour
    {
        /// <summary>
        /// Public fields that callers assign; a null field is simply skipped when its gesture
        /// fires.
        /// </summary>
        public Action Tapped;
        public Action Pressed;
        public Action Released;
        
        public Action<float, float> TransformStarted;
        public Action<float, float> Transformed;
        public Action<float, float> TransformCompleted;

        /// <summary>
        /// True from the first scaling frame until movement resumes or the transform completes.
        /// </summary>
        private bool transformInterrupted;
        public Action TransformResumed;
        public Action TransformInterrupted;
        
        public Action<Vector2> Flicked;
        
        public Action<float> ScaleTransformStarted;
        public Action<float> ScaleTransformed;
        public Action<float> ScaleTransformCompleted;
        
        /// <summary>
        /// Only components already on this GameObject at Start are wired; a gesture added later is
        /// not picked up.
        /// </summary>
        private void Start()
        {
            var tapGesture = this.GetComponent<TapGesture>();
            if (tapGesture != null)
            {
                tapGesture.Tapped += this.TappedDelegate;
            }
         
            var transformGesture = this.GetComponent<TransformGesture>();
            if (transformGesture != null)
            {
                transformGesture.TransformStarted += this.TransformStartedDelegate;
                transformGesture.Transformed += this.TransformedDelegate;
                transformGesture.TransformCompleted += this.TransformCompletedDelegate;
            }
        
            var flickGesture = this.GetComponent<FlickGesture>();
            if (flickGesture != null)
            {
                flickGesture.Flicked += this.FlickDelegate;
            }
         
            var pressedGesture = this.GetComponent<PressGesture>();
            if (pressedGesture != null)
            {
                pressedGesture.Pressed += this.PressedDelegate;
            }
            
            var releseGesture = this.GetComponent<ReleaseGesture>();
            if (releseGesture != null)
            {
                releseGesture.Released += this.ReleasedDelegate;
            }
        } 
            
        private void TappedDelegate(object o, EventArgs args)
        {
            if (this.Tapped != null)
            {
                this.Tapped();
            }
        }
        
        /// <summary>
        /// The sender must be a PressGesture, so a press event raised by any other type is ignored.
        /// </summary>
        private void PressedDelegate(object o, EventArgs args)
        {
            if (this.Pressed != null && o is PressGesture)
            {
                this.Pressed();
            }
        }

        private void ReleasedDelegate(object o, EventArgs args)
        {
            if (this.Released != null && o is ReleaseGesture)
            {
                this.Released();
            }
        }

        private void TransformStartedDelegate(object o, EventArgs args)
        {
            // The cast assumes the sender is the TransformGesture wired in Start; any other sender
            // throws InvalidCastException.
            TransformGesture transform = (TransformGesture) o;
            
            if (this.TransformStarted != null)
            {
                // The same frame can report both position and starting scale.
                this.TransformStarted(transform.ScreenPosition.x, transform.ScreenPosition.y);
            }

            if (this.ScaleTransformStarted != null)
            {
                this.ScaleTransformStarted(transform.DeltaScale);
            }
        }

        private void TransformedDelegate(object o, EventArgs args)
        {
            TransformGesture transform = (TransformGesture) o;

            // A DeltaScale of about 1 means no scale change this frame, so it counts as movement.
            if (Mathf.Approximately(transform.DeltaScale, 1f))
            {
                if (this.Transformed != null)
                {
                    // The resume check sits inside the Transformed check, so with no Transformed
                    // callback the interrupted flag stays set.
                    if (this.transformInterrupted == true)
                    {
                        if (this.TransformResumed != null)
                        {
                            this.TransformResumed();
                        }
                        this.transformInterrupted = false;
                    }

                    this.Transformed(transform.ScreenPosition.x, transform.ScreenPosition.y);
                }
            }
            else
            {
                // Only the first scaling frame after movement raises TransformInterrupted; later
                // pinch frames just report scale.
                if (this.transformInterrupted == false)
                {
                    if (this.TransformInterrupted != null)
                    {
                        this.TransformInterrupted();
                    }
                    this.transformInterrupted = true;
                }
                
                if (this.ScaleTransformed != null)
                {
                    this.ScaleTransformed(transform.DeltaScale);
                }
            }
        }

        private void TransformCompletedDelegate(object o, EventArgs args)
        {
            TransformGesture transform = (TransformGesture) o;

            if (this.TransformCompleted != null)
            {
                this.TransformCompleted(transform.ScreenPosition.x, transform.ScreenPosition.y);
            }

            if (this.ScaleTransformCompleted != null)
            {
                this.ScaleTransformCompleted(transform.DeltaScale);
            }

            // Cleared here so the next transform starts as plain movement.
            this.transformInterrupted = false;
        }
        
        private void FlickDelegate(object o, EventArgs args)
        {
            if (this.Flicked != null)
            {
                // The vector is in screen space, as its property name says.
                FlickGesture flick = (FlickGesture)o;
                this.Flicked(flick.ScreenFlickVector);
            }
        }
    }
}
