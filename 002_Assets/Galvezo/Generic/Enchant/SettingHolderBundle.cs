/*
 * Fronts the enchant master and apply-order holders. Callers can clear both together, and look up
 * or order enchants without touching either holder.
 */
using SolteRex;
using System.Collections.Generic;
using System.Linq;

namespace Galvezo.Generic.Enchant
{
    public class SettingHolderBundle
    {
        MasterSettingHolder masterSettings;
        ApplyOrderSettingHolder applyOrderSettings;

        public SettingHolderBundle(MasterSettingHolder masterSettings, ApplyOrderSettingHolder applyOrderSettings)
        {
            this.masterSettings = masterSettings;
            this.applyOrderSettings = applyOrderSettings;
        }

        public void Clear()
        {
            masterSettings.Clear();
            applyOrderSettings.Clear();
        }

        public IEnumerable<EnchantSetting> Settings { get { return masterSettings.Settings; } }

        public EnchantSetting GetOrDefault(EnchantID id)
        {
            return masterSettings.GetOrDefault(id);
        }

        /// <summary>
        /// Unknown ids are dropped, then the rest are sorted by their category's order number.
        /// OrderBy is stable, so entries with equal orders keep their input order.
        /// </summary>
        public IEnumerable<EnchantSetting> SortApplyOrder(IEnumerable<EnchantID> src)
        {
            return src
                .Select(x => GetOrDefault(x))
                .Where(x => x != null)
                .OrderBy(x => applyOrderSettings.GetSortOrder(x.Category));
        }
    }
}
