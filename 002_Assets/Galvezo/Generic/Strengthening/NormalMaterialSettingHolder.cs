/*
 * Holds normal strengthening materials keyed by ID and exposes only the values as Settings;
 * Dictionary value order is not guaranteed to match the JSON.
 */
using System.Collections.Generic;

namespace Galvezo.Generic.Strengthening
{
    public class NormalMaterialSettingHolder : AbstractKeyValueSettingHolder<string, StrengtheningMaterialSetting>
    {
        /// <summary>
        /// 全素材設定
        /// </summary>
        public IEnumerable<StrengtheningMaterialSetting> Settings => Cache.Values;

        public NormalMaterialSettingHolder(string key) : base(key, new NormalMaterialDeserializer()) {}
    }
}
