/*
 * The default value is Partrait at 0; Unknown is last at 3.
 */
namespace Galvezo.Movie
{
    public enum ScreenRotateState
    {
        Partrait,
        Left,
        Right,
        Unknown
    }
}
