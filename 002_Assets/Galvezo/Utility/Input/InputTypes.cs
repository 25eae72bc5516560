/*
 * WazaInvoke and SetButtonEnable each act on one InputType. InputType runs from None 0 to
 * AllButton 12, with Card1 to Card3 at 7 to 9.
 */
namespace Galvezo.Utility.Input
{
    public interface IButtonHandler
    {
        void WazaInvoke(InputType type);
        void SetButtonEnable(InputType type, bool enable);
    }

    public enum InputType
    {
        None,
        Move,
        Attack,
        Flick,
        Waza,
        Change1,
        Change2,
        Card1,
        Card2,
        Card3,
        AutoButton,
        Option,
        AllButton
    }
}
