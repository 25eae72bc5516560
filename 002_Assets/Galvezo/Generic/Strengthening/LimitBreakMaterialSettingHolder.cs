/*
 * Holds limit break material settings. GetMaterials returns the materials of one nen attribute
 * plus every special material, whatever its attribute, and its Where filter runs lazily, so it
 * reflects the cache at enumeration time.
 */
using System.Collections.Generic;
using System.Linq;
using SolteRex;

namespace Galvezo.Generic.Strengthening
{
    // 限界突破素材
    public class LimitBreakMaterialSettingHolder : AbstractListSettingHolder<LimitBreakMaterialSetting>
    {
        public IEnumerable<LimitBreakMaterialSetting> Settings => Cache;

        public LimitBreakMaterialSettingHolder(string key) : base(key, new LimitBreakMaterialDeserialiser()) {}

        // 強化素材取得
        public IEnumerable<LimitBreakMaterialSetting> GetMaterials(NenAttribute nen)
            => Cache.Where(x => x.nenAttribute == nen || x.special);
    }
}
