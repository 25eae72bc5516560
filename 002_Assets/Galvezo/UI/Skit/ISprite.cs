using UnityEngine;

namespace Galvezo.UI.Skit
{
    /// <summary>
    /// Animation contract for a skit sprite. Leave, Move, Shake and Jump each take a duration and
    /// an onComplete callback. Move takes a displacement rather than a target. CancelLeaving and
    /// CancelMoving stop those two, and CancelMoving takes a definitivePosition.
    /// </summary>
    internal interface ISprite
    {
        Vector2 Position { get; }
        void Leave(float duration, System.Action onComplete);
        void CancelLeaving();
        void Move(Vector2 displacement, float duration, System.Action onComplete);
        void CancelMoving(Vector2 definitivePosition);
        void Shake(float amplitude, int repeat, float duration, System.Action onComplete);
        void Jump(float amplitude, int repeat, float duration, System.Action onComplete);
    }
}
