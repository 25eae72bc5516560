/*
 * OnDisused is a settable property, not an event, so assigning it replaces any previous callback.
 */
namespace Galvezo.Battle
{
    public interface IBroadcaster
    {
        System.Action OnDisused { get; set; }
    }
}
