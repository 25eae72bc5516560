/*
 * Caps the application frame rate from a serialized value and measures real updates per second,
 * giving the resulting "FPS: measured/target" line to OnScreenTextRenderer through its
 * GenerateOnScreenText event, which is subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;

namespace Galvezo.Utility.Develop
{
    public sealed class FramerateLimitter : MonoBehaviour
    {
        [SerializeField]
        private int targetFrameRate;

        // 測定用
        private int updateCount;
        private float lastTime;

        private string framerateText = string.Empty;

        public int FrameRate
        {
            get
            {
                return this.targetFrameRate;
            }
            set
            {
                this.targetFrameRate = value;
                // Zero or negative values become -1, Unity's platform-default rate, while the
                // field keeps the raw value.
                Application.targetFrameRate = value <= 0 ? -1 : value;
            }
        }

        private void Awake()
        {
            // Pushes the inspector value to Application.targetFrameRate through the setter.
            this.FrameRate = this.targetFrameRate;
        }

        private void Start()
        {
            if (OnScreenTextRenderer.Instance != null)
            {
                OnScreenTextRenderer.Instance.GenerateOnScreenText += GetFramerateText;
            }
        }

        private void OnDestroy()
        {
            if (OnScreenTextRenderer.Instance != null)
            {
                OnScreenTextRenderer.Instance.GenerateOnScreenText -= GetFramerateText;
            }
        }

        private string GetFramerateText()
        {
            return this.framerateText;
        }

        private void Update()
        {
            var realtimeSinceStartup = Time.realtimeSinceStartup;
            this.updateCount++;

            // realtimeSinceStartupの更新が完了された場合
            if (realtimeSinceStartup - this.lastTime >= 1f)
            {
                this.framerateText = string.Format("FPS: {0}/{1}\n", this.updateCount, this.FrameRate);
                // Advancing by one second rather than to the current time keeps windows back to
                // back; 59 updates with target 60 gives "FPS: 59/60".
                this.lastTime += 1f;
                this.updateCount = 0;
            }
        }
    }
}
