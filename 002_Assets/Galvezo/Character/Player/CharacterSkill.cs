/*
 * Builds per-character skill lookups from a synced usable-skill record: normal attack IDs, skill
 * IDs by type, skill cards by type and skill parameters by type. A copy of the IDs is taken before
 * Change and Flick are added and feeds a SkillSelector, so auto battle chooses only from the
 * special and the card skills. The setters later swap the normal attack or overwrite the special
 * ID without touching the other lookups.
 */
namespace Galvezo.Character.Player
{
    using SolteRex;
    using SolteRex.Action;
    using Scene.Action.AutoBattle;
    using System.Collections.Generic;
    using System.Linq;

    public class CharacterSkill
    {
        public CharacterSkill(PlayerUsableSkill usableSkill)
        {
            NormalAttackId = usableSkill.normalAttackId;
            // ToList copies the array into a new list.
            NormalAttackSkillIds = usableSkill.normalAttack.ToList();

            AllSkillIds = new Dictionary<PlayerSkillType, SkillID>();
            AllSkillIds.Add(PlayerSkillType.Special, usableSkill.special.id);
            SkillCardSkills = new Dictionary<PlayerSkillType, SyncSkillCard>();
            for (int i = 0;i < usableSkill.skillCards.Length;i++)
            {
                // Cards with a null or empty skill ID are left out of AllSkillIds and
                // SkillCardSkills.
                if (!string.IsNullOrEmpty(usableSkill.skillCards[i].skill.id.Value))
                {
                    AllSkillIds.Add(usableSkill.skillCards[i].skillType, usableSkill.skillCards[i].skill.id);
                    SkillCardSkills.Add(usableSkill.skillCards[i].skillType, usableSkill.skillCards[i]);
                }
            } 
            // The copy is taken here, before Change and Flick are added. For example, a special
            // plus two filled cards gives three entries here, while AllSkillIds ends with five.
            AutoBattleSkillIds = AllSkillIds.ToDictionary(x => x.Key, x => x.Value);
            // A card typed Special throws at the earlier Add; a card typed Change throws here, and
            // one typed Flick on the next line.
            AllSkillIds.Add(PlayerSkillType.Change, usableSkill.change.id);
            AllSkillIds.Add(PlayerSkillType.Flick, usableSkill.flick.id);
            
            SkillSelector = new SkillSelector(AutoBattleSkillIds);
            SkillParameters = new Dictionary<PlayerSkillType, PlayerSkill>();
            SkillParameters.Add(PlayerSkillType.Special, usableSkill.special);
            SkillParameters.Add(PlayerSkillType.Flick, usableSkill.flick);
            SkillParameters.Add(PlayerSkillType.Change, usableSkill.change);
            // Unlike the loop above, this one adds every card, including those with an empty ID,
            // so SkillParameters can hold types that are absent from AllSkillIds.
            for (int i = 0;i < usableSkill.skillCards.Length;i++)
            {
                SkillParameters.Add(usableSkill.skillCards[i].skillType, usableSkill.skillCards[i].skill);
            }
        }

        public NormalAttackID NormalAttackId { get; private set; }

        public List<SkillID> NormalAttackSkillIds { get; private set; }

        public SkillID SpecialSkillId
        {
            get
            {
                // Read through AllSkillIds, so SetSpecialSkill changes what this returns.
                return AllSkillIds[PlayerSkillType.Special];
            }
        }

        public Dictionary<PlayerSkillType, SkillID> AllSkillIds { get; private set; }
        public Dictionary<PlayerSkillType, SkillID> AutoBattleSkillIds { get; private set; }
        public Dictionary<PlayerSkillType, SyncSkillCard> SkillCardSkills { get; private set; }
        public SkillSelector SkillSelector { get; private set; }
        public Dictionary<PlayerSkillType, PlayerSkill> SkillParameters { get; private set; }

        //誰かのスキルを変えたとき
        public void SetNormalAttack(NormalAttackID id, List<SkillID> normalAttacks)
        {
            NormalAttackId = id;
            // Stores the caller's list itself, not a copy.
            NormalAttackSkillIds = normalAttacks;
        }

        //上書きする
        public void SetSpecialSkill(SkillID skillId)
        {
            // Only AllSkillIds is overwritten; AutoBattleSkillIds, the SkillSelector and
            // SkillParameters keep the original special.
            AllSkillIds[PlayerSkillType.Special] = skillId;
        }
    }
}
