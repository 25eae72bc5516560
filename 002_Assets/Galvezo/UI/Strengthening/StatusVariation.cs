/*
 * Shows one status value, and optionally its new value with an arrow, using the child objects
 * named before, after and common_arrow. The new value is colored by comparison: equal shows
 * defaultColor, higher shows risingColor and lower shows decreaseColor. The arrow gets the same
 * color only when triangleColorChange is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Strengthening
{
    /// <summary>
    /// ステータス表示
    /// </summary>
    public class StatusVariation : MonoBehaviour
    {
        /// <summary>
        /// ステータスが変化しないとき
        /// </summary>
        public static readonly Color defaultColor = Color.white;

        /// <summary>
        /// ステータスが上昇するとき
        /// </summary>
        public static readonly Color risingColor = new Color(0f, 1f, 72 / 255f);

        /// <summary>
        /// ステータスが下降するとき
        /// </summary>
        public static readonly Color decreaseColor = new Color(231 / 255f, 19 / 255f, 19 / 255f);

        /// <summary>
        /// 三角アイコンの色を変化させるかどうか
        /// </summary>
        [SerializeField]
        bool triangleColorChange = false;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup(int beforeValue, int? afterValue)
        {
            // Widens both values to long so int and long stats share one display path; a null
            // after value stays null.
            Setup((long)beforeValue, (long?)afterValue);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup(long beforeValue, long? afterValue)
        {
            // Before
            var before = transform.Find("before").GetComponent<SyncText>();
            before.text = beforeValue.ToString();

            // After
            var after = transform.Find("after").GetComponent<SyncText>();
            // A null afterValue hides both the new value and the arrow. Example: 100 to 120 shows
            // 120 in risingColor, 100 to 90 shows 90 in decreaseColor, and 100 to 100 shows it in
            // defaultColor.
            after.enabled = afterValue.HasValue;
            if (afterValue.HasValue)
            {
                after.text = afterValue.Value.ToString();
                after.color = beforeValue == afterValue.Value ? defaultColor : ((afterValue ?? 0) > beforeValue ? risingColor : decreaseColor);
            }

            // Arrow
            var arrowRoot = transform.Find("common_arrow");
            arrowRoot.gameObject.SetActive(afterValue.HasValue);
            if (afterValue.HasValue && triangleColorChange)
            {
                var arrowImage = arrowRoot.GetComponent<Image>();
                arrowImage.color = beforeValue == afterValue.Value ? defaultColor : ((afterValue ?? 0) > beforeValue ? risingColor : decreaseColor);
            }
        }
    }
}
