/*
 * Pairs a skill type and id with an int Weight and an IsHealSkill flag.
 */
namespace Galvezo.Scene.Action.AutoBattle
{
    public struct SkillWeight
    {
        public SolteRex.PlayerSkillType Type;
        public SolteRex.SkillID SkillId;
        public int Weight;
        public bool IsHealSkill;
    }
}
