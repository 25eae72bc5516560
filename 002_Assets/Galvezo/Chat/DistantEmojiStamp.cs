/*
 * Shows an emoji stamp and player name at the screen edge, pointing toward a world target while
 * that target is off screen. SetTarget starts two subscriptions, one on the target's position and
 * one on the main camera's position. Either change re-runs ChangeTargetPosition, which projects
 * the target and pins the rect to the border. DisplayEmojiStamp shows a sprite and starts the
 * inherited timed fade. OnUpdateFadeOut fades the image and the name together and hides both at
 * zero alpha.
 */
using TMPro;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Galvezo.UI;
using Galvezo.MapEditor;

namespace Galvezo.Chat
{
    using Camera = UnityEngine.Camera;
    public class DistantEmojiStamp : EmojiStamp
    {
        [SerializeField]
        private Text playerName = null;
        /// <summary>
        /// Holds the running fade from CreateFadeOutObservable, so a new stamp can cancel the one
        /// still fading.
        /// </summary>
        private IDisposable updateDispsable = null;
        private IDisposable targetPositionDisposable = null;
        private IDisposable cameraPositionDisposable = null;

        // Object was destoryed.
        private void OnDestroy()
        {
            if(targetPositionDisposable != null)
            {
                targetPositionDisposable.Dispose();
            }
            
            if(cameraPositionDisposable != null)
            {
                cameraPositionDisposable.Dispose();
            }
        }

        /// <summary>
        /// Resets the name to opaque white, because OnUpdateFadeOut writes the fading alpha into
        /// playerName.color as well.
        /// </summary>
        public void DisplayPlayerName(string name)
        {
            playerName.enabled = true;
            playerName.color = Color.white;
            playerName.text = name;

            playerName.transform.localScale = Vector3.one;
            playerName.SetNativeSize();
        }

        public override void DisplayEmojiStamp(Sprite sprite)
        {
            // Stops any earlier fade so its countdown cannot keep lowering alpha on the new
            // sprite.
            if(updateDispsable != null)
            {
                updateDispsable.Dispose();
                updateDispsable = null;
            }

            image.enabled = true;
            // SetSprite resets the image color to opaque white, which restarts the fade from full
            // alpha.
            SetSprite(sprite);
            updateDispsable = CreateFadeOutObservable();
        }

        protected override void OnUpdateFadeOut(float remainTime)
        {
            var color = image.color;
            // fadeOutRemainTime starts at 0.5, so the first fade frame sets alpha to about 0.25
            // and it reaches 0 after about half a second.
            color.a = remainTime / 2f;           // FadeOutHalfRemainTime.
            playerName.color = image.color = color;
            
            if(image.color.a <= 0)
            {
                image.enabled = playerName.enabled = false;
            }
        }
        
        /// <summary>
        /// Both subscriptions are tied to this object with AddTo, so they end when it is destroyed.
        /// The camera subscription also stops once the target has been destroyed, because Unity's
        /// null check then returns true.
        /// </summary>
        public void SetTarget(Transform targetTransform)
        {
            // Track target.
            targetPositionDisposable = targetTransform.ObserveEveryValueChanged(x => x.position)
                .Subscribe(x => { ChangeTargetPosition(x); })
                .AddTo(this);

            // Track camera.
            cameraPositionDisposable = Camera.main.transform.ObserveEveryValueChanged(x => x.position)
                .TakeWhile(x => targetTransform != null)
                .Subscribe(x => { ChangeTargetPosition(targetTransform.position); })
                .AddTo(this);
        }

        // Point to target IN SCREEN.
		public void ChangeTargetPosition(Vector3 position)
		{
            var camera = Camera.main;
            // Camera space looks down negative z, so z >= 0 means the point is at or behind the
            // camera. Negating z keeps the perspective divide positive, so a point behind the
            // camera still yields a usable direction instead of a mirrored one.
            Vector3 position2 = camera.worldToCameraMatrix.MultiplyPoint(position);
            if (position2.z >= 0f)
            {
                position2.z *= -1f;
            }
            position2 = camera.projectionMatrix.MultiplyPoint(position2);

            // Integer division, so the half sizes are whole pixels.
            var screenHalfSize = new Vector2(Screen.width / 2, Screen.height / 2);

            // Converts normalized device coordinates to a pixel offset from the screen centre.
            Vector3 position3 = new Vector3(position2.x * screenHalfSize.x, position2.y * screenHalfSize.y);
            // The indicator is shown only while the target lies outside the screen rectangle; on
            // screen it is hidden and nothing moves.
            bool flag = Mathf.Abs(position3.x) > screenHalfSize.x || Mathf.Abs(position3.y) > screenHalfSize.y;
            image.enabled = playerName.enabled = flag;

            if (!flag)
            {
                return;
            }

            // num is the slope of the ray from the screen centre to the target. num2 is the x
            // where that ray meets the top or bottom edge. num3 is the y where it meets the left
            // or right edge. Clamping picks whichever edge the ray reaches first. Example with
            // half size (400,300) and offset (800,200): slope 0.25, num2 = 1200 clamped to 400,
            // num3 = 100, giving (400,100). A zero x gives an infinite slope, and the clamps then
            // land at the top or bottom centre.
            var num = position3.y / position3.x;
            var num2 = screenHalfSize.y / num;

            num2 = ((position3.y >= 0f) ? num2 : (-num2));

            var num3 = screenHalfSize.x * num;
            num3 = ((position3.x >= 0f) ? num3 : (-num3));

            var targetPosition = new Vector3(Mathf.Clamp(num2, -screenHalfSize.x, screenHalfSize.x), Mathf.Clamp(num3, -screenHalfSize.y, screenHalfSize.y));
            // Shifts from centre-relative coordinates to screen coordinates with the origin at the
            // bottom left.
            targetPosition.x += screenHalfSize.x;
            targetPosition.y += screenHalfSize.y;

            var viewportPos = camera.ScreenToViewportPoint(targetPosition);
            var rectTransform = GetComponent<RectTransform>();
            rectTransform.anchorMin = viewportPos;
            rectTransform.anchorMax = viewportPos;
            // Setting the pivot equal to the anchor keeps the whole rect inside the screen; at the
            // right edge the pivot is 1, so the rect extends leftward.
            rectTransform.pivot = viewportPos;

            image.SetNativeSize();
        }
    }
}
