/*
 * Two lowercase members, hitPoint 0 and count 1; an unset value reads hitPoint.
 */
namespace Galvezo.StageEditor.MapObject.Controller
{
    public enum HitPointType
    {
        hitPoint,
        count
    }
}
