/*
 * Movement correction and synchronization contracts. Every IMovingCorrector method takes the same
 * position, moving vector, angle and speed. Each returns a nullable value, so an implementation
 * may return null instead of a result. The First variants have signatures identical to the plain
 * ones.
 */
using UnityEngine;

namespace Galvezo.Character.Moving
{
    public interface IMovingCorrector
    {
        Vector3? CorrectMoving(Vector3 position, Vector3 moving, float angle, float speed);
        float? CorrectAngle(Vector3 position, Vector3 moving, float angle, float speed);
        float? CorrectSpeed(Vector3 position, Vector3 moving, float angle, float speed);
        Vector3? CorrectMovingFirst(Vector3 position, Vector3 moving, float angle, float speed);
        float? CorrectAngleFirst(Vector3 position, Vector3 moving, float angle, float speed);
        float? CorrectSpeedFirst(Vector3 position, Vector3 moving, float angle, float speed);
    }

    public interface IMovingSynchronizer
    {
        /// <summary>
        /// Sync takes a world position together with a MovementParameter.
        /// </summary>
        void Sync(Vector3 position, MovementParameter param);
    }
}
