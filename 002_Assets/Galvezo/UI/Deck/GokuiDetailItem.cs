/*
 * Builds one gokui entry in the detail window: its name, description and current points, then one
 * MasteryDetailItem row per point requirement, appended under this object. When enable is true,
 * each row is highlighted only if its mastery is the one the points activate; when false, every
 * row takes the inactive font color. SetColor then applies the matching active or inactive color
 * set to the background, labels, band and all texts.
 */
namespace Galvezo.UI.Deck
{
    using UnityEngine;
    using UnityEngine.UI;

    using Galvezo.Status;
    using Galvezo.Utility;
    using SolteRex;

    /// <summary>極意情報1つ分</summary>
    public class GokuiDetailItem : MonoBehaviour
    {
        /// <summary>カラーセット</summary>
        [System.Serializable]
        private struct GokuiDetailItemColorSet
        {
            public Color backColor;
            public Color labelColor;
            public Color bandColor;
            public Color fontColor;
        }

        [SerializeField] private GokuiDetailItemColorSet activeColor;
        [SerializeField] private GokuiDetailItemColorSet inactiveColor;

        [SerializeField] private Image backimage;

        [SerializeField] private Image[] labelImage;

        [SerializeField] private Image bandImage;

        [SerializeField] private SyncText[] fixingText;

        [SerializeField] private SyncText gokuiNameText = null;

        [SerializeField] private SyncText gokuiDescriptionText = null;

        [SerializeField] private SyncText gokuiPointText;

        [SerializeField] private MasteryDetailItem masteryDetailPrefab = null;

        /// <summary>
        /// 極意情報をセットアップする
        /// </summary>
        /// <param name="gokuiSetting">極意設定</param>
        /// <param name="gokuiPoint">極意に使用する得点</param>
        public void SetUp(GokuiSetting gokuiSetting, GokuiPoint gokuiPoint, bool enable)
        {
            // 表示に使用する情報を事前に整理
            MasteryId activeMastery = GokuiCalculator.GetActivatedMastery(gokuiSetting, gokuiPoint);

            // 極意の名前
           this.gokuiNameText.SyncName(gokuiSetting.Id.Value);

            // 極義の説明
            this.gokuiDescriptionText.SyncDesc(gokuiSetting.Id.Value);

            // 現在の得点
            this.gokuiPointText.text = gokuiPoint.Value.ToString();

            // The activated mastery is computed once before this loop, so each requirement row is
            // compared against the same result.
            foreach (var requirement in gokuiSetting.PointRequirements)
            {
                // The requirement key is the point threshold, shown through MasteryDetailItem's pt
                // format; the value is the mastery id whose description is looked up.
                string point = requirement.Key.ToString();
                string desc = Singleton<Locator>.Instance.Message.GetDescOrDefault(requirement.Value.Value);

                MasteryDetailItem item = Instantiate(masteryDetailPrefab);
                // Passing false for worldPositionStays keeps the prefab's local layout values
                // relative to the new parent instead of preserving its world position.
                item.transform.SetParent(transform, false);

                if (enable)
                {
                    // For example, if the points activate the second requirement's mastery, only
                    // that row uses the active colors.
                    item.Setup(point, desc, activeMastery == requirement.Value);
                }
                else
                {
                    item.Setup(point, desc, inactiveColor.fontColor);
                }
            }

            SetColor(enable);
        }

        /// <summary>アクティブ状態を見て色を変更する</summary>
        /// <param name="isActiveGokui">アクティブ状態であるか</param>
        private void SetColor(bool isActiveGokui)
        {
            // Each element reads from activeColor or inactiveColor as a whole set, never mixing
            // the two.
            this.backimage.color = isActiveGokui ? activeColor.backColor : inactiveColor.backColor;

            foreach (var item in labelImage)
            {
                item.color = isActiveGokui ? activeColor.labelColor : inactiveColor.labelColor;
            }

            this.bandImage.color = isActiveGokui ? activeColor.bandColor : inactiveColor.bandColor;

            var fontColor = isActiveGokui ? activeColor.fontColor : inactiveColor.fontColor;
            foreach (var text in fixingText)
            {
                text.color = fontColor;
            }

            this.gokuiNameText.color = fontColor;

            this.gokuiDescriptionText.color = fontColor;

            this.gokuiPointText.color = fontColor;
        }
    }
}
