/*
 * Persistent singleton overlay that draws debug text on screen. Other components subscribe
 * Func<string> generators to GenerateOnScreenText; each OnGUI pass while Visible is true collects
 * every generator's output into a fixed-capacity buffer and draws it as one rich-text label.
 * Visible starts false, so nothing is drawn until it is switched on.
 */
using UnityEngine;

namespace Galvezo.Utility.Develop
{
    public sealed class OnScreenTextRenderer : MonoBehaviour
    {
        public static OnScreenTextRenderer Instance { get; private set; }

        /// <summary>
        /// 描画するテキストをセットするクラス群
        /// </summary>
        public event System.Func<string> GenerateOnScreenText;

        public bool Visible { get; set; }

        private GUIStyle style;
        /// <summary>
        /// The Galvezo StringBuilder with a 16384 character buffer; output beyond that is cut off
        /// rather than grown.
        /// </summary>
        private StringBuilder builder = new StringBuilder(1024 * 16);

        private void Awake()
        {
            if (Instance != null)
            {
                // A second renderer destroys its own GameObject so only the first instance
                // survives scene loads.
                DestroyImmediate(this.gameObject);

                return;
            }

            DontDestroyOnLoad(this.gameObject);

            style = new GUIStyle();
            style.fontStyle = FontStyle.Bold;
            style.normal.textColor = Color.white;
            style.wordWrap = true;
            style.richText = true;
            style.fontSize = 30;

            Visible = false;

            if (Instance != null)
            {
                throw new DuplicatedSingletonInstanceException();
            }

            // Set last, after the style is built, so subscribers see a fully prepared instance.
            Instance = this;
        }

        private void Start()
        {
            // Every renderer brings its own LogHandler on the same GameObject.
            this.gameObject.AddComponent<LogHandler>();
        }

        void OnGUI()
        {
            if (Visible == false)
                return;

            builder.Clear();
            if (this.GenerateOnScreenText != null)
            {
                // Invoking a Func event directly would return only the last handler's string, so
                // each handler in the list is called separately.
                foreach (System.Func<string> generateFunction in this.GenerateOnScreenText.GetInvocationList())
                {
                    builder.Append(generateFunction());
                }
            }

            GUILayout.Label(builder.ToString(), style);
        }
    }
}
