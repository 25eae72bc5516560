/*
 * Camera contracts: one reports enable changes both as an event and as a reactive property, and
 * the other shakes with a duration, vector and count and can cancel.
 */
namespace Galvezo.Camera
{
    public interface IEnableEventComponent
    {
        event System.Action<bool> onEnable;
        ComponentEnableReactiveProperty EnableReactiveProperty { get; }
    }

    public interface IShakableCamera
    {
        void Shake(float duration, UnityEngine.Vector2 vector, UnityEngine.Vector2 count);
        void CancelShake();
        UnityEngine.GameObject GetShakeContext();
    }
}
