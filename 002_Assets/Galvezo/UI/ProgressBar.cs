using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI
{
    /// <summary>
    /// プログレスバー
    /// </summary>
    public class ProgressBar : MonoBehaviour
    {
        /// <summary> バーの画像 </summary>
        [SerializeField]
        private Image barImage;

        /// <summary> %の表示 </summary>
        [SerializeField]
        private SyncText percentageText;

        /// <summary>
        /// %の変更
        /// </summary>
        /// <param name="value"></param>
        public void ChangePeasentage(float value)
        {
            // Values are clamped to 0..1. For example, 0.456 fills 0.456 and shows "46%", and
            // anything above 1 shows "100%".
            value = Mathf.Clamp(value, 0, 1);
            barImage.fillAmount = value;
            percentageText.text = ((int)Mathf.Round(value * 100)).ToString() + "%";
        }

        /// <summary>
        /// %のクリア
        /// </summary>
        public void ClearPeasentage()
        {
            barImage.fillAmount = 0f;
            percentageText.text = "0%";
        }
    }
}
