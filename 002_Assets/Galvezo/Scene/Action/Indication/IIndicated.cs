/*
 * As events, onUpdatePosition and onRemove can only be subscribed to or unsubscribed from outside
 * the implementing type.
 */
namespace Galvezo.Scene.Action.Indication
{
    public interface IIndicated
    {
        event System.Action<UnityEngine.Vector3> onUpdatePosition;
        event System.Action onRemove;
    }
}
