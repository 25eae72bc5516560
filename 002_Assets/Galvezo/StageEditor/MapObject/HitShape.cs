/*
 * Numbered box 0, capsule 1, none 2; the default is box, not none.
 */
namespace Galvezo.StageEditor.MapObject
{
    public enum HitShape
    {
        box,
        capsule,
        none
    }
}
