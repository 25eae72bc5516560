/*
 * Manages one canvas layer and a stack of its windows, with index 0 as the top. Push puts a window
 * on top, opens it, then inactivates the previous top. Pop removes a window and closes it; if it
 * was the top, the next window is activated. Every pop is gated by CreateType: a window whose
 * CurrentCreateType is greater than the given value stays in place. AdjustCanvas and ApplySafeArea
 * set up the canvas and decide what Content points to.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI
{
    public class LayerCanvas : MonoBehaviour
    {
        [SerializeField]
        private Layer currentLayer;

        private List<Window> windowStack = new List<Window>();

        public Layer Layer => currentLayer;

        public List<Window> WindowList => windowStack;

        public RectTransform Content { get; private set; }

        private void Awake()
        {
            
        }

        public void AdjustCanvas(Vector2 size)
        {
            var canvas = this.gameObject.GetComponent<Canvas>();
            if( canvas == null )
            {
                canvas = this.gameObject.AddComponent<Canvas>();
            }
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.pixelPerfect = false;
            // The sort order is the layer's enum value, so layers with larger values draw above
            // smaller ones.
            canvas.sortingOrder = (int)currentLayer;
            canvas.additionalShaderChannels = AdditionalCanvasShaderChannels.None;

            var scaler = gameObject.GetComponent<CanvasScaler>();
            if( scaler == null )
            {
                scaler = this.gameObject.AddComponent<CanvasScaler>();
            }
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2( 750, 1334 );
            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        
            // レイキャストターゲット
            var raycast = this.gameObject.GetComponent<GraphicRaycaster>();
            if( raycast == null )
            {
                this.gameObject.AddComponent<GraphicRaycaster>();
            }

            // ApplySafeArea reassigns Content to the child named "Content", so whichever of the
            // two methods runs last decides Content.
            Content = gameObject.GetComponent<RectTransform>();
        }

        public void ApplySafeArea()
        {
            Content = transform.Find("Content").GetComponent<RectTransform>();
            var safeArea = Screen.safeArea;
            var uiMin = safeArea.position;
            var uiMax = safeArea.position + safeArea.size;
            // Example: a screen height of 2436 and a safe area at y 102 with height 2202 give
            // anchorMin.y ≈ 0.042 and anchorMax.y ≈ 0.946.
            uiMin.x /= Screen.width;
            uiMin.y /= Screen.height;
            uiMax.x /= Screen.width;
            uiMax.y /= Screen.height;

            Content.anchorMin = uiMin;
            Content.anchorMax = uiMax;
        }

        public void Push(Window win)
        {
            var topObj = this.windowStack.FirstOrDefault();
            this.windowStack.Insert(0, win);
            win.OnOpen();
            // The new window gets OnOpen before the old top gets OnInactivate.
            if( topObj != null) { topObj.OnInactivate(); }
        }

        //内部的に使われているから引数がない時を作っておいた
        public Window Pop(CreateType createType)
        {
            // On an empty stack FirstOrDefault yields null, and Pop then returns null without
            // doing anything.
            return Pop(windowStack.FirstOrDefault(), createType);
        }

        public Window Pop(Window win, CreateType createType)
        {
            if (win == null) { return null; }
            if (!this.windowStack.Any(x => x == win)) { return null; }
            // Compares the enum values; an equal or smaller CurrentCreateType may be popped.
            if( win.CurrentCreateType > createType) { return null; }
            var index = this.windowStack.IndexOf(win);
            this.windowStack.RemoveAt(index);
            win.OnClose();
            // Only removing the top window reactivates the one beneath; removing a lower window
            // leaves the top as it is.
            if( index == 0 && this.windowStack.Any() )
            {
                this.windowStack.First().OnActivate();
            }
            return win;
        }

        public Window Peek()
        {
            return this.windowStack.FirstOrDefault();
        }

        //どの層の生成機なのか」というCreateTypeで画面をCloseさせてもらう。
        public IEnumerable<Window> Clear(CreateType createType)
        {
            // ToArray takes a snapshot before Pop changes the list. The filter matches Pop's own
            // check, so every target gets popped, and the snapshot of all targets is returned.
            var targetWindows = this.windowStack.Where(x => x.CurrentCreateType <= createType).ToArray();
            for (int i = 0; i < targetWindows.Length; i++)
            {
                Pop(targetWindows[i], createType);
            }
            return targetWindows;
        }
    }
}
