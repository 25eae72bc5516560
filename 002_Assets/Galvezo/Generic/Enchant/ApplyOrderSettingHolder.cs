/*
 * Holds the enchant apply-order map. A category missing from the map sorts after every listed one,
 * because GetSortOrder returns int.MaxValue for it.
 */
namespace Galvezo.Generic.Enchant
{
    public class ApplyOrderSettingHolder : AbstractKeyValueSettingHolder<SolteRex.EnchantCategory, int>
    {
        public ApplyOrderSettingHolder(string key) : base(key, new ApplyOrderDeserializer()) { }

        public int GetSortOrder(SolteRex.EnchantCategory category)
        {
            if (!Cache.ContainsKey(category))
            {
                return int.MaxValue;
            }
            return Cache[category];
        }
    }
}
