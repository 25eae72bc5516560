/*
 * ControlType defaults to NormalAttack, value 0; ISkillControl exposes Invoking, gates invocation
 * through EnableToInvoke and receives a SkillControlMediator through SetMediator.
 */
namespace Galvezo.Character.Avatar.Provisional
{
    public enum ControlType
    {
        NormalAttack,
        Waza
    }

    public interface ISkillControl
    {
        bool Invoking { get; }
        void EnableToInvoke(bool flag);
        void SetMediator(SkillControlMediator mediator);
    }
}
