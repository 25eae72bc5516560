/*
 * Converts a JSON array of character status rows into a dictionary of CharacterStatusSetting keyed
 * by row id. The rows are read into a private serializable struct of plain ints and floats. Each
 * row is then copied onto a new CharacterStatusSetting. The base and max HP, aura point, attack
 * and defense values are wrapped in the HitPoint, Ap, Atk and Def types along the way.
 * StatusSettingHolder passes this deserializer to its base holder.
 */
using System.Collections.Generic;

namespace Galvezo.Generic.Character
{
    public class StatusSettingDeserializer : IDeserializer<Dictionary<string, CharacterStatusSetting>>
    {
        /// <summary>
        /// Raw row shape for JsonHelper.FromJson: public fields only, with the stats as bare ints
        /// and the rates and speeds as floats.
        /// </summary>
        [System.Serializable]
        private struct StatusSetting
        {
            public string id;
            public int initialLevel;
            public int baseHp;
            public int baseAuraPoint;
            public int baseAttack;
            public int baseDefense;
            public int maxHp;
            public int maxAuraPoint;
            public int maxAttack;
            public int maxDefense;
            public int hpRecoveryAmountByWaiting;
            public int auraRecoveryAmountByAttack;
            public float criticalRate;
            public float changingCooldownTime;
            public float movingSpeed;
        }

        /// <summary>
        /// Same pattern as the master deserializer: the dictionary is presized to the row count, a
        /// repeated id overwrites the earlier row, and an empty array gives an empty dictionary.
        /// </summary>
        public Dictionary<string, CharacterStatusSetting> Deserialize(string text)
        {
            var data = JsonHelper.FromJson<StatusSetting>(text);
            var dictionary = new Dictionary<string, CharacterStatusSetting>(data.Length);
            for (var i = 0; i < data.Length; i++)
            {
                var info = new CharacterStatusSetting();
                // A null id becomes the empty string so the dictionary key is never null.
                var key = Deserializer.ToString(data[i].id);
                info.id = key;
                info.initialLevel = data[i].initialLevel;
                // Base and max stats are each wrapped in their typed value, eight values in all;
                // recovery amounts, initial level and the float values below are copied unwrapped.
                info.baseHp = new SolteRex.HitPoint(data[i].baseHp);
                info.baseAuraPoint = new SolteRex.Ap(data[i].baseAuraPoint);
                info.baseAttack = new SolteRex.Atk(data[i].baseAttack);
                info.baseDefense = new SolteRex.Def(data[i].baseDefense);
                info.maxHp = new SolteRex.HitPoint(data[i].maxHp);
                info.maxAuraPoint = new SolteRex.Ap(data[i].maxAuraPoint);
                info.maxAttack = new SolteRex.Atk(data[i].maxAttack);
                info.maxDefense = new SolteRex.Def(data[i].maxDefense);
                info.hpRecoveryAmountByWaiting = data[i].hpRecoveryAmountByWaiting;
                info.auraRecoveryAmountByAttack = data[i].auraRecoveryAmountByAttack;
                info.criticalRate = data[i].criticalRate;
                info.changingCooldownTime = data[i].changingCooldownTime;
                info.movingSpeed = data[i].movingSpeed;
                // Indexer assignment, so the last row with a given id is kept.
                dictionary[key] = info;
            }
            return dictionary;
        }
    }
}
