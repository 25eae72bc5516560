/*
 * Shows a title that fills its parent. The name is split into three parts on ASCII or full-width
 * spaces and drawn as black text joined by red × marks in an auto-sized, centered SyncText child,
 * whose color follows the sprite's color every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

namespace Galvezo.UI.Skit
{
    /// <summary>
    /// タイトル画像　今のところ「生まれた日 × 出身地 × 身長」固定
    /// </summary>
    public class TitleImage : AbstractSprite
    {
        static string Format = "<color=black>{0}<color=red>×<color=black>{1}<color=red>×<color=black>{2}";

        public void Set(string name, int layer, float fadeTime, bool stretch)
        {
            Layer = layer;
            // The parent's children are re-sorted right away, so the new layer takes effect as
            // soon as the title appears.
            AbstractSprite.SortingSpritesByLayerParameter(transform.parent);

            color = Color.white;

            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.anchoredPosition = Vector2.zero;
            rectTransform.sizeDelta = Vector2.zero;

            SyncText text = new GameObject("title", typeof(SyncText)).GetComponent<SyncText>();
            text.transform.SetParent(transform);
            text.rectTransform.anchoredPosition = Vector2.zero;
            text.rectTransform.anchorMin = new Vector2(0, 0.5f);
            text.rectTransform.anchorMax = new Vector2(1, 0.5f);
            // A width delta of -50 insets the text 25 units from each side, with a fixed height of
            // 500.
            text.rectTransform.sizeDelta = new Vector2(-50, 500);
            text.transform.localScale = new Vector3(1, 1.2f);

            text.enableAutoSizing = true;
            text.fontSizeMax = 52;

            // The split array fills the format's three slots. Fewer than three parts makes
            // string.Format throw a FormatException, and any extra parts are ignored.
            text.text = string.Format(Format, name.Split(' ', '　'));
            text.enableWordWrapping = false;
            text.alignment = TextAlignmentOptions.Center;
            text.raycastTarget = false;
            text.richText = true;

            //バインドして最速で反映　（チカチカしてはマズいので）
            this.ObserveEveryValueChanged(_ => color).Subscribe((Color color) =>
            {
                text.color = color;
            }).AddTo(gameObject);
        }
    }
}
