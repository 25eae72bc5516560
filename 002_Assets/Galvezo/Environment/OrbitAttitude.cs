using UnityEngine;

namespace Galvezo.Environment
{
    /// <summary>
    /// 注視点(target)の周りを回る姿勢
    /// 影を作るカメラ(ライト)をtargetからdistance離れた位置に置き、angle(+angleBias)の向きでtargetを向かせる
    /// </summary>
    public class OrbitAttitude : MonoBehaviour
    {
        /// <summary>
        /// 注視点
        /// </summary>
        public Transform target;

        /// <summary>
        /// 回転角度 (x: 仰角(負で見下ろす), y: 方位角)
        /// </summary>
        public Vector2 angle = new Vector2(-50.0f, 30.0f);

        /// <summary>
        /// 回転角度のずらし
        /// </summary>
        public Vector2 angleBias = Vector2.zero;

        /// <summary>
        /// 注視点までの距離
        /// </summary>
        public float distance = 8.0f;

        void LateUpdate()
        {
            if (target == null)
            {
                return;
            }

            // Elevation is negated, so angle.x = -50 becomes a 50 degree downward pitch. The
            // object then sits distance units behind the target along its view direction, so
            // forward points at the target.
            var rotation = Quaternion.Euler(-(angle.x + angleBias.x), angle.y + angleBias.y, 0.0f);
            transform.rotation = rotation;
            transform.position = target.position - rotation * Vector3.forward * distance;
        }
    }
}
