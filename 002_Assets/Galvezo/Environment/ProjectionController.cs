/*
 * Keeps one projection setting (orthographic flag, field of view, orthographic size) and copies it
 * to the Camera on this object and to the first Projector found among its children, so the shadow
 * camera's view and the projected shadow match. Each property setter stores its value and then
 * reapplies all three values to both components. SetupComponents must run before the setters have
 * any effect, because until then both references are null and Apply does nothing.
 */
using UnityEngine;

namespace Galvezo.Environment
{
    using Camera = UnityEngine.Camera;

    /// <summary>
    /// 影用カメラの射影を操作するスクリプト
    /// 影用カメラと、その子の投影シャドウ(Projector)に同じ射影を設定する
    /// </summary>
    public class ProjectionController : MonoBehaviour
    {
        private Camera shadowCamera;

        private Projector projector;

        private bool isOrthographic = true;

        private float fov = 60.0f;

        private float size = 5.0f;

        /// <summary>
        /// 平行投影をする
        /// </summary>
        public bool orthographic
        {
            get { return isOrthographic; }
            set { isOrthographic = value; Apply(); }
        }

        /// <summary>
        /// 頂点の画角(透視投影のとき)
        /// </summary>
        public float fieldOfView
        {
            get { return fov; }
            set { fov = value; Apply(); }
        }

        /// <summary>
        /// 平行投影の視野の高さ(平行投影のとき)
        /// </summary>
        public float orthographicSize
        {
            get { return size; }
            set { size = value; Apply(); }
        }

        /// <summary>
        /// 射影を設定するカメラと投影シャドウを取得する
        /// </summary>
        public void SetupComponents()
        {
            shadowCamera = GetComponent<Camera>();
            projector = GetComponentInChildren<Projector>();
            // Pushes values that were set before the components were found; for example,
            // orthographicSize = 3 set earlier reaches both components here.
            Apply();
        }

        /// <summary>
        /// 射影をカメラと投影シャドウに反映する
        /// 平行投影では視野の高さ、透視投影では画角を使う
        /// </summary>
        private void Apply()
        {
            // Size and angle are both written whatever the mode; the orthographic flag decides
            // which one each component uses.
            if (shadowCamera != null)
            {
                shadowCamera.orthographic = isOrthographic;
                shadowCamera.orthographicSize = size;
                shadowCamera.fieldOfView = fov;
            }

            if (projector != null)
            {
                projector.orthographic = isOrthographic;
                projector.orthographicSize = size;
                projector.fieldOfView = fov;
            }
        }
    }
}
