/*
 * Keeps one shared overlay canvas, created lazily from a prefab, and counts requests to show it.
 * Callers pair each Show with one Hide. The canvas is deactivated only when the count reaches zero
 * or below.
 */
using UnityEngine;

namespace QuateMex.UI.Impl {
    public class LinkOverlayCanvas : MonoBehaviour {
        private static LinkOverlayCanvas instance;

        public static LinkOverlayCanvas Instance {
            get {
                if (LinkOverlayCanvas.instance == null) {
                    GameObject prefab = Resources.Load<GameObject>("QuateMex/UI/LinkOverlayCanvas");
                    var createdObject = GameObject.Instantiate(prefab);
                    LinkOverlayCanvas.instance = createdObject.GetComponent<LinkOverlayCanvas>();
                }
                return LinkOverlayCanvas.instance;
            }
        }

        /// <summary>
        /// Outstanding Show calls. With two dialogs open the count is 2, so closing one leaves the
        /// canvas visible.
        /// </summary>
        static int showCount = 0;

        public static LinkOverlayCanvas Show() {
            showCount++;
            LinkOverlayCanvas.Instance.gameObject.SetActive(true);
            return LinkOverlayCanvas.Instance;
        }

        public static void Hide() {
            showCount--;
            if (showCount <= 0) {
                LinkOverlayCanvas.Instance.gameObject.SetActive(false);
            }
        }
    }
}
