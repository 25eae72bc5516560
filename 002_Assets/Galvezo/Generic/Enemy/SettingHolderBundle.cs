/*
 * Joins the enemy master, usable-skill and appearance holders so an enemy id can be resolved to
 * its appearance, its AI group's skills and the full set of motions it needs. Lookups chain
 * through the master record: appearanceId selects the appearance and aiGroupId selects the skill
 * list. An unknown enemy id yields null, an empty sequence or an empty dictionary, depending on
 * the method.
 */
using Galvezo.Utility;
using SolteRex.Action;
using System.Collections.Generic;
using System.Linq;

namespace Galvezo.Generic.Enemy
{
    public class SettingHolderBundle
    {
        MasterSettingHolder master;
        UsableSkillSettingHolder usableSkill;
        Appearance.EnemySettingHolder appearance;

        public SettingHolderBundle(MasterSettingHolder master, UsableSkillSettingHolder usableSkill, Appearance.EnemySettingHolder appearance)
        {
            this.master = master;
            this.usableSkill = usableSkill;
            this.appearance = appearance;
        }

        public void Clear()
        {
            master.Clear();
            usableSkill.Clear();
            appearance.Clear();
        }

        public IEnumerable<EnemyMasterSetting> GetAllSetting() { return master.Settings; }

        public IEnumerable<EnemyAppearanceSetting> GetAllAppearance() { return appearance.Settings; }

        public EnemyMasterSetting GetOrDefaultMaster(string enemyId)
        {
            return master.GetOrDefault(enemyId);
        }

        /// <summary>
        /// Returns null when the enemy id is unknown. Otherwise it follows the master record's
        /// appearanceId to the appearance holder.
        /// </summary>
        public EnemyAppearanceSetting GetOrDefaultAppearance(string enemyId)
        {
            var m = GetOrDefaultMaster(enemyId);
            if (m == null)
            {
                return null;
            }
            return GetOrDefaultAppearance(m.appearanceId);
        }

        public EnemyAppearanceSetting GetOrDefaultAppearance(SolteRex.AppearanceId appearanceId)
        {
            return appearance.GetOrDefault(appearanceId);
        }

        public IEnumerable<SolteRex.SkillID> GetUsableSkillIds(AiGroupId aiGroupId)
        {
            return usableSkill.GetUsableSkillIds(aiGroupId);
        }

        public IEnumerable<SolteRex.SkillID> GetUsableSkillIds(string masterId)
        {
            var m = GetOrDefaultMaster(masterId);
            return (m == null) ? Enumerable.Empty<SolteRex.SkillID>() : GetUsableSkillIds(m.aiGroupId);
        }

        /// <summary>
        /// Builds a motion map that starts from the appearance's own motions. It then adds every
        /// motion used by the enemy's usable skills, keyed by its own name, overwriting any equal
        /// key.
        /// </summary>
        public Dictionary<string, string> GetAllMotion(string enemyId)
        {
            var master = GetOrDefaultMaster(enemyId);
            if (master == null)
            {
                return new Dictionary<string, string>();
            }

            var appearance = GetOrDefaultAppearance(master.appearanceId);
            var skillMotions = GetSkillMotions(usableSkill.GetUsableSkillIds(master.aiGroupId));
            var result = appearance.GetMotion();

            foreach (var s in skillMotions)
            {
                result[s] = s;
            }
            return result;
        }

        /// <summary>
        /// Asks the Locator's Skill service for each skill's motions and removes duplicates shared
        /// between skills.
        /// </summary>
        private IEnumerable<string> GetSkillMotions(IEnumerable<SolteRex.SkillID> ids)
        {
            return ids
                .SelectMany(id => Singleton<Locator>.Instance.Skill.LookupSkillMotions(id, false))
                .Distinct();
        }
    }
}
