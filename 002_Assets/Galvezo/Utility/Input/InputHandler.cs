/*
 * Tracks which movement axes and buttons are currently disabled and switches the related
 * TouchScript gestures on the gesture GameObject. State is kept as sets of disabled names and
 * types, so everything counts as enabled until switched off. Button changes are recorded locally
 * and also forwarded to an IButtonHandler when one has been set; WazaInvoke forwards button
 * presses to that handler.
 */
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

namespace Galvezo.Utility.Input
{
    public class InputHandler : MonoBehaviour
    {
        private const string Horizontal = "Horizontal";
        private const string Vertical = "Vertical";
        
        /// <summary>
        /// Must carry TransformGesture, FlickGesture, PressGesture and ReleaseGesture, since the
        /// enable methods fetch them without null checks.
        /// </summary>
        [SerializeField] private GameObject gestureHandler;

        private IButtonHandler buttonHandler;
        
        /// <summary>
        /// Holds disabled entries only; an absent name or type means enabled.
        /// </summary>
        private HashSet<string> inactiveAxes = new HashSet<string>();
        private HashSet<InputType> inactiveButtons = new HashSet<InputType>();
        
        public void SetButtonHander(IButtonHandler buttonHandler)
        {
            this.buttonHandler = buttonHandler;
        }
        
        /// <summary>
        /// ボタン入力を発火する
        /// </summary>
        public void WazaInvoke(InputType type)
        {
            if (this.buttonHandler == null)
            {
                return;
            }
            
            // Without a handler set, invocations are silently dropped.
            this.buttonHandler.WazaInvoke(type);
        }
        
        public bool AxisEnable()
        {
            // True only when both Horizontal and Vertical are enabled.
            return this.AxisEnable(Horizontal) && this.AxisEnable(Vertical);
        }
        
        public bool AxisEnable(string name)
        {
            return !this.inactiveAxes.Contains(name);
        }
        
        /// <summary>
        /// 移動入力を受け入れるか指定する
        /// </summary>
        public void SetMovingEnable(bool e)
        {
            SetAxisEnable(Horizontal, e);
            SetAxisEnable(Vertical, e);
            
            GestureEnable(gestureHandler.GetComponent<TransformGesture>(), e);
        }

        /// <summary>
        /// 前転入力を受け入れるか指定する
        /// </summary>
        public void SetForwardRollingEnable(bool e)
        {
            SetButtonEnable(InputType.Flick, e);

            GestureEnable(gestureHandler.GetComponent<FlickGesture>(), e);
        }

        /// <summary>
        /// 攻撃入力を受け入れるか指定する
        /// </summary>
        public void SetAttackEnable(bool e)
        {
            SetButtonEnable(InputType.Attack, e);
            // Attack toggles press and release directly without the state reset GestureEnable
            // applies.
            gestureHandler.GetComponent<ReleaseGesture>().enabled = e;
            gestureHandler.GetComponent<PressGesture>().enabled = e;
        }
        
        private void GestureEnable(Gesture g, bool enabled)
        {
            if (enabled)
            {
                g.enabled = true;
            }
            else
            {
                // Before disabling, the gesture is moved to Possible and then Ended.
                g.INTERNAL_SetState(Gesture.GestureState.Possible);
                g.INTERNAL_SetState(Gesture.GestureState.Ended);
                g.enabled = false;
            }
        }

        public bool ButtonEnable(InputType type)
        {
            // AllButton in the set disables every type, e.g. with AllButton disabled
            // ButtonEnable(Attack) is false even if Attack itself was never disabled.
            return !this.inactiveButtons.Contains(InputType.AllButton) && !this.inactiveButtons.Contains(type);
        }
        
        private void SetAxisEnable(string name, bool enable)
        {
            if (enable)
            {
                // HashSet ignores duplicate adds and removes of missing entries, so repeated calls
                // with the same flag have no extra effect.
                this.inactiveAxes.Remove(name);
            }
            else
            {
                this.inactiveAxes.Add(name);
            }
        }

        /// <summary>
        /// ボタン入力を受け付けるか指定する
        /// </summary>
        public void SetButtonEnable(InputType type, bool enable)
        {
            if (enable)
            {
                this.inactiveButtons.Remove(type);
            }
            else
            {
                this.inactiveButtons.Add(type);
            }

            if (this.buttonHandler == null)
            {
                return;
            }
            
            // The local set changes first, so ButtonEnable already reflects the change even when
            // no handler is attached.
            this.buttonHandler.SetButtonEnable(type, enable);
        }
    }
}
