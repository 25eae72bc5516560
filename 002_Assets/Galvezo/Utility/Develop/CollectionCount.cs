/*
 * Development overlay component that shows how many generation 0 garbage collections have run
 * since the class was first used. It adds its text generator to OnScreenTextRenderer at Start and
 * removes it on destroy.
 */
using UnityEngine;

namespace Galvezo.Utility.Develop
{
    public sealed class CollectionCount : MonoBehaviour
    {
        private static int startCount;

        static CollectionCount()
        {
            // The static constructor records a baseline once per class, so every instance counts
            // from the first use of CollectionCount.
            startCount = System.GC.CollectionCount(0);
        }

        private void Start()
        {
            // Start expects OnScreenTextRenderer.Instance to exist already; with no instance this
            // line throws.
            OnScreenTextRenderer.Instance.GenerateOnScreenText += GetCollectionText;
        }

        private void OnDestroy()
        {
            if (OnScreenTextRenderer.Instance != null)
            {
                OnScreenTextRenderer.Instance.GenerateOnScreenText -= GetCollectionText;
            }
        }

        private string GetCollectionText()
        {
            return string.Format("GC Count: {0}\n", (System.GC.CollectionCount(0) - startCount).ToString());
        }
    }
}
