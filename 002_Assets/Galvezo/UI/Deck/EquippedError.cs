/*
 * None is 0, so a default EquippedError is None.
 */
namespace Galvezo.UI.Deck
{
    internal enum EquippedError
    {
        None,
        EquippedMyself,
        EquippedOther,
        EquippedLimit,
        Duplicate
    }
}
