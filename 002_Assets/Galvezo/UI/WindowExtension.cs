/*
 * Tween helpers for window open and close effects, built on LeanTween and a CanvasGroup that is
 * added on demand. Every helper turns interaction off while tweening. The open helpers turn it
 * back on and call back when done, while the close helpers leave it off.
 */
using System;
using UnityEngine;
using Galvezo.Utility;

namespace Galvezo.UI
{
    public static class WindowExtension
    {
        static CanvasGroup GetCanvasGroup(GameObject win)
        {
            CanvasGroup group = win.GetComponent<CanvasGroup>();
            if (group == null)
            {
                // Added once and reused on later calls.
                group = win.AddComponent<CanvasGroup>();
            }
            return group;
        }

        public static void PopupOpen(GameObject obj, Action onComplete)
        {
            CanvasGroup group = GetCanvasGroup(obj);

            group.interactable = false;
			group.alpha = 0f;
			// Starts at 80 percent scale and fully transparent. Scale and alpha tween separately
			// over 0.2 seconds, and the callback waits on the alpha tween.
			obj.transform.localScale = Vector3.one * 0.8f;
			LeanTween.scale(obj,Vector3.one,0.2f).setEaseOutBack();
			LeanTween.value(obj, (float val) => {
				group.alpha = val;
			}, 0f, 1f, 0.2f).setEaseOutCubic().setOnComplete(()=>{
                group.interactable = true;
                onComplete();
            });
        }

        public static void PopupClose(GameObject obj, Action onComplete)
        {
            CanvasGroup group = GetCanvasGroup(obj);

            group.interactable = false;
			LeanTween.value(obj, (float val) => {
				// One value running from 0 to 1 drives both: at 0.5, alpha is 0.5 and scale is
				// 0.8.
				group.alpha = 1f - val;
				obj.transform.localScale = Vector3.Lerp(Vector3.one,Vector3.one * 0.6f,val);
			}, 0f, 1f, 0.1f).setOnComplete(onComplete);
        }

        public static void PopupOpen(this Window win, Action onComplete)
        {
            PopupOpen(win.gameObject, onComplete);
        }

        public static void PopupClose(this Window win, Action onComplete)
        {
            PopupClose(win.gameObject, onComplete);
        }

        public static void VerticalOpen(this Window win, Action onComplete)
        {
            CanvasGroup group = GetCanvasGroup(win.gameObject);

            group.interactable = false;
            group.alpha = 1f;
            // Vector3.right is (1, 0, 0), so the window starts flat at full width and grows to
            // full height.
            win.transform.localScale = Vector3.right;
            LeanTween.scale(win.gameObject, Vector3.one, 0.2f).setOnComplete(()=>{
                group.interactable = true;
                onComplete();
            });
        }

        public static void VerticalClose(this Window win, Action onComplete)
        {
            CanvasGroup group = GetCanvasGroup(win.gameObject);

            group.interactable = false;
            group.alpha = 1f;
            // Collapses back to zero height and depth.
            LeanTween.scale(win.gameObject, Vector3.right, 0.2f).setOnComplete(onComplete);
        }
    }
}
