/*
 * Thirteen switching reasons, numbered PresentationCamera 0 to Tutorial 12; Chat is 11.
 */
namespace Galvezo.Scene.Action.Input
{
    public enum SwitchingType
    {
        PresentationCamera,
        BattleSkit,
        QuestStart,
        QuestEnd,
        Cooldown,
        AuraShortage,
        Down,
        MoveBind,
        AttackBind,
        WazaBind,
        ExchangeBind,
        Chat,
        Tutorial
    }
}
