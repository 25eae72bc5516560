/*
 * Turns a JSON array of category/number pairs into a map from EnchantCategory to its apply-order
 * number.
 */
using SolteRex;
using System;
using System.Collections.Generic;

namespace Galvezo.Generic.Enchant
{
    internal class ApplyOrderDeserializer : IDeserializer<Dictionary<EnchantCategory, int>>
    {
        [Serializable]
        private struct Enchant
        {
            public string enchantCategory;
            public int number;
        }

        public ApplyOrderDeserializer() { }

        public Dictionary<EnchantCategory, int> Deserialize(string text)
        {
            var settings = JsonHelper.FromJson<Enchant>(text);
            var result = new Dictionary<EnchantCategory, int>(settings.Length);
            EnchantCategory category;
            for (var i = 0; i < settings.Length; i++)
            {
                // Rows whose category name does not parse as an EnchantCategory are skipped. For a
                // repeated category, the last row wins.
                if (TryParse(settings[i].enchantCategory, out category))
                {
                    result[category] = settings[i].number;
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps Enum.Parse so that any exception, such as an unknown or null name, becomes a false
        /// return with a default result.
        /// </summary>
        static bool TryParse<T>(string value, out T result)
        {
            try
            {
                result = (T)Enum.Parse(typeof(T), value);
                return true;
            }
            catch
            {
                result = default(T);
                return false;
            }
        }
    }
}
