/*
 * Numbered Tap 0, Move 1, None 2; the default is Tap.
 */
namespace Galvezo.Tutorial.UI.Navigation
{
    public enum NavigtionMessageType
    {
        Tap,
        Move,
        None
    }
}
