/*
 * Holds one movement step: a unit direction, an angle, a speed, and a flag for hitting a wall or
 * map object, with Velocity combining the direction and speed.
 */
using UnityEngine;

namespace Galvezo.Character.Moving {
    public class MovementParameter {
        public UnityEngine.Vector3 moving;
        public float angle;
        public float speed;
        public bool hitWallOrMapObject;

        public MovementParameter() { }

        public MovementParameter(UnityEngine.Vector3 m, float a, float s, bool h) {
            Update(m, a, s, h);
        }

        /// <summary>
        /// movingとspeedを乗算した値を取得する。
        /// </summary>
        public UnityEngine.Vector3 Velocity {
            get {
                return moving * speed;
            }
        }

        public void Update(UnityEngine.Vector3 m, float a, float s, bool h) {
            // The direction is normalized, so only speed sets the magnitude: m of (3, 0, 4)
            // becomes (0.6, 0, 0.8), and a speed of 5 gives a Velocity of (3, 0, 4); a zero vector
            // stays zero.
            this.moving = m.normalized;
            this.angle = a;
            this.speed = s;
            this.hitWallOrMapObject = h;
        }
    }
}
