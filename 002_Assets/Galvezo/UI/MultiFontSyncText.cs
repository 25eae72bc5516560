/*
 * Lets a SyncText switch between preset pairs of font material and color, chosen by index, and
 * records the index last applied.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Galvezo.UI
{
    [System.Serializable]
    class ColorAndMaterial
    {
        public Material fontMaterial;
        public Color fontColor = Color.black;
    }
    
    public class MultiFontSyncText : SyncText
    {
        public int Index { get; private set; }

        [SerializeField]
        private List<ColorAndMaterial> fontSettings;

        protected override void Awake()
        {
            base.Awake();
            // Ensures ChangeFontSetting can read Count even when nothing was serialized.
            if (fontSettings == null)
            {
                fontSettings = new List<ColorAndMaterial>();
            }
        }

        /// <summary>
        /// fontMaterialとTextColorを切り替える
        /// </summary>
        /// <param name="index">Index.</param>
        public void ChangeFontSetting(int index)
        {
            // An index beyond the list, or an entry with no material, is ignored and leaves Index
            // and the current look unchanged.
            if (fontSettings.Count < index + 1)
            {
                return;
            }
            var fontSetting = fontSettings[index];
            if (fontSetting.fontMaterial == null)
            {
                return;
            }
            Index = index;
            fontMaterial = fontSetting.fontMaterial;
            color = fontSetting.fontColor;
        }
    }
}
