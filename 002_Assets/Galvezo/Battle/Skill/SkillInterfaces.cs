/*
 * Cancel takes a SkillCancelReason; Pause takes a TimeSpan duration while Resume takes nothing.
 */
namespace Galvezo.Battle.Skill
{
    public interface ICancelable
    {
        void Cancel(SolteRex.SkillCancelReason reason);
    }

    internal interface IResumable
    {
        void Resume();
        void Pause(System.TimeSpan duration);
    }
}
