/*
 * Holds limit break cost rows and finds one by rarity and limit break level with a linear search;
 * the first matching row wins, and no match gives the type's default value.
 */
using SolteRex;
using System.Linq;

namespace Galvezo.Generic.Strengthening
{
    // 限界突破コスト
    public class LimitBreakCostSettingHolder : AbstractListSettingHolder<LevelUpCostSetting>
    {
        public LimitBreakCostSettingHolder(string key) : base(key, new LimitBreakCostDeserianlser()) {}
        public LevelUpCostSetting GetOrDefault(CharacterRarity rarity, int limitBreakLevel)
            => Cache.FirstOrDefault(x => x.rarity == rarity && x.limitBreakLevel == limitBreakLevel);
    }
}
