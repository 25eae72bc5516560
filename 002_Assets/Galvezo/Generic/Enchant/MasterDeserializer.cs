/*
 * Parses a MiniJSON array of enchant objects into EnchantSetting entries keyed by EnchantID. Each
 * object's fields are read under the key names declared as constants and converted through
 * Generic.Deserializer. The raw values list is handed to EffectiveValues for later index-based
 * reads.
 */
using MiniJSON;
using SolteRex;
using System.Collections.Generic;

namespace Galvezo.Generic.Enchant
{
    public class MasterDeserializer : IDeserializer<Dictionary<EnchantID, EnchantSetting>>
    {
        const string id = "id";
        const string icon = "icon";
        const string enchantCategory = "enchantCategory";
        const string enchantType = "enchantType";
        const string effectType = "effectType";
        const string resourceId = "resourceId";
        const string disappearResourceId = "disappearResourceId";
        const string disappearPlayTime = "disappearPlayTime";
        const string level = "level";
        const string overwriteLevel = "overwriteLevel";
        const string overwriteGroup = "overwriteGroup";
        const string ignoringResistance = "ignoringResistance";
        const string resistanceGroup = "resistanceGroup";
        const string inBattle = "inBattle";
        const string allowedDuplication = "allowedDuplication";
        const string values = "values";

        public MasterDeserializer() { }

        public Dictionary<EnchantID, EnchantSetting> Deserialize(string text)
        {
            // The top level must be a JSON array. Each element is then cast to a string-keyed
            // dictionary.
            var jsons = (IList<object>)Json.Deserialize(text);
            var result = new Dictionary<EnchantID, EnchantSetting>();
            EnchantID key;
            var v = new Dictionary<string, object>();
            for (int i = 0; i < jsons.Count; i++)
            {
                // Every key read below must exist in the object, because a missing key makes the
                // dictionary indexer throw and stops the whole parse.
                v = (Dictionary<string, object>)(jsons[i]);
                key = Deserializer.ToEnchantId(v[id]);
                // A later object with the same id replaces the earlier one. LazyAttaching comes
                // from the inBattle key and Duplicatable from allowedDuplication. The values list
                // is passed by reference, so EffectiveValues reads the parsed list itself.
                result[key] = new EnchantSetting()
                {
                    Id = key,
                    IconId = Deserializer.ToString(v[icon]),
                    Category = Deserializer.ToEnum<EnchantCategory>(v[enchantCategory]),
                    EnchantType = Deserializer.ToEnum<EnchantType>(v[enchantType]),
                    EffectType = Deserializer.ToEnum<EnchantEffectType>(v[effectType]),
                    EffectId = Deserializer.ToString(v[resourceId]),
                    DisappearEffectId = Deserializer.ToString(v[disappearResourceId]),
                    DisappearEffectPlayTime = Deserializer.ToFloat(v[disappearPlayTime]),
                    LazyAttaching = Deserializer.ToBool(v[inBattle]),
                    OverwriteLv = Deserializer.ToInt(v[overwriteLevel]),
                    OverwriteGroup = Deserializer.ToString(v[overwriteGroup]),
                    ignoringResistance = Deserializer.ToBool(v[ignoringResistance]),
                    Duplicatable = Deserializer.ToBool(v[allowedDuplication]),
                    ResistanceGroup = Deserializer.ToString(v[resistanceGroup]),
                    Values = new EffectiveValues((IList<object>)(v[values]))
                };
            }
            return result;
        }
    }
}
