/*
 * Development component that shows managed heap size in megabytes on the overlay, refreshing the
 * cached text about once per real-time second.
 */
using System;
using UnityEngine;

namespace Galvezo.Utility.Develop
{
    public sealed class MemoryUsage : MonoBehaviour
    {
        // 測定用
        private float lastTime;

        private string _memoryUsageText = string.Empty;
        private void Start()
        {
            OnScreenTextRenderer.Instance.GenerateOnScreenText += GetMemoryUsageText;
        }

        private void OnDestroy()
        {
            if (OnScreenTextRenderer.Instance != null)
            {
                OnScreenTextRenderer.Instance.GenerateOnScreenText -= GetMemoryUsageText;
            }
        }

        private void Update()
        {

            // Real time keeps the refresh rate independent of Time.timeScale.
            float realtimeSinceStartup = Time.realtimeSinceStartup;

            // realtimeSinceStartupの更新が完了された場合
            if (realtimeSinceStartup > this.lastTime)
            {
                // lastTime starts at 0 and advances by one second per refresh, so after a long
                // stall several consecutive frames refresh.
                this.lastTime += 1f;
                // Integer division truncates, e.g. 5,500,000 bytes shows as 5MB; false means no
                // collection is forced before measuring.
                this._memoryUsageText = string.Format("Memory Usage:{0}MB\n", GC.GetTotalMemory(false) / (1024 * 1024));
            }
        }

        private string GetMemoryUsageText()
        {
            return this._memoryUsageText;
        }
    }
}
