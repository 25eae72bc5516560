/*
 * A date or system notice row with text only. It has no button, so RemarkInformation binds no
 * click, and its height is the background's size.
 */
using Galvezo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Chat.Remark
{
    internal class SystemRemarkContent : MonoBehaviour, IRemarkContent
    {        
        [SerializeField]
        private Image backgroundImage = null;
        [SerializeField]
        private SyncText body = null;

        public float Height {
            get { return backgroundImage.rectTransform.sizeDelta.y; }
        }

        public Galvezo.UI.Button Button
        {
            get { return null; }
        }

        public void Setup(string message)
        {
            body.text = message;
        }

        public void Destroy()
        {
            GameObject.Destroy(gameObject);
        }
    }
}
