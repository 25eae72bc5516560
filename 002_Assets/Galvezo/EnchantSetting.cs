/*
 * Holds one enchant definition as built from master data: its id, classification, effect
 * resources, overwrite and resistance grouping, and an EffectiveValues list that is read by index.
 */
using SolteRex;

namespace Galvezo
{
    public class EnchantSetting
    {
        public EnchantID Id;
        public EnchantCategory Category;
        public EnchantType EnchantType;
        public EnchantEffectType EffectType;
        public bool Duplicatable;
        public string IconId;
        public string EffectId;
        public string DisappearEffectId;
        public float DisappearEffectPlayTime;
        public EffectiveValues Values;
        public bool LazyAttaching;
        public bool ignoringResistance;
        public string OverwriteGroup;
        public int OverwriteLv;
        public string ResistanceGroup;
    }
}
