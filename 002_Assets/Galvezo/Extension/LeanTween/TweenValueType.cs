/*
 * Lists single-axis move, rotate and scale targets and single color channels, from MoveX 0 to
 * ColorA 12, with Nothing last at 13.
 */
namespace Galvezo.Extension.LeanTween
{
    public enum TweenValueType
    {
        MoveX,
        MoveY,
        MoveZ,
        RotateX,
        RotateY,
        RotateZ,
        ScaleX,
        ScaleY,
        ScaleZ,
        ColorR,
        ColorG,
        ColorB,
        ColorA,
        Nothing
    }
}
