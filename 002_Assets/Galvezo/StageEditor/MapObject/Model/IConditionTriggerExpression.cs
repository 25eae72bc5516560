/*
 * Boxing returns object, so any value-type result comes back as a boxed copy.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    public interface IConditionTriggerExpression
    {
        object Boxing();
    }
}
