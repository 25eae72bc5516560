/*
 * Immutable description of a skill request: how it was triggered, its player skill type, and
 * whether it came from directional input.
 */
using SolteRex;

namespace Galvezo.Battle.Skill
{
    public class SkillInformation
    {
        public SkillInformation(SkillTrigger trigger, PlayerSkillType type, bool isDirectionalInput)
        {
            Trigger = trigger;
            Type = type;
            IsDirectionalInput = isDirectionalInput;
        }

        public SkillTrigger Trigger
        {
            get;
            private set;
        }

        public PlayerSkillType Type
        {
            get;
            private set;
        }

        public bool IsNormalAttack
        {
            // Derived from Type, so it is true only for NormalAttack; Timeline uses it to choose
            // the invoker's normal attack speed as the play speed.
            get { return Type == PlayerSkillType.NormalAttack; }
        }

        public bool IsDirectionalInput
        {
            get;
            private set;
        }
    }
}
