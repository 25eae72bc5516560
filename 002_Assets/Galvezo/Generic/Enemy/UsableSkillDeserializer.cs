/*
 * Reads an AI group's skill rows and yields the group id with its distinct non-empty skill ids.
 */
using SolteRex;
using SolteRex.Action;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvezo.Generic.Enemy
{
    internal class UsableSkillDeserializer : IDeserializer<KeyValuePair<AiGroupId, SkillID[]>>
    {
        [Serializable]
        private struct EnemyAi
        {
            public string aiGroupId;
            public string skillId;
        }

        public UsableSkillDeserializer() { }

        public KeyValuePair<AiGroupId, SkillID[]> Deserialize(string text)
        {
            // The group id is taken from the first row only. Rows (g,"a"), (g,""), (g,"a"),
            // (g,"b") give group g with skills a and b.
            var settings = JsonHelper.FromJson<EnemyAi>(text);
            return new KeyValuePair<AiGroupId, SkillID[]>(
                new AiGroupId(settings[0].aiGroupId),
                settings.Select(x => x.skillId).Where(x => !string.IsNullOrEmpty(x)).Distinct().Select(x => new SkillID(x)).ToArray());
        }
    }
}
