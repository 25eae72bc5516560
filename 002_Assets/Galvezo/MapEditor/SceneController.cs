/*
 * Raises the shadow quality to High and initializes the Galvezo.Environment.Shadows system on
 * Awake. If the shadow camera has a Projector on itself or a child, that projector is then
 * enabled.
 */
using UnityEngine;
using Galvezo.Asset;
using Galvezo.Environment;

namespace Galvezo
{
    namespace MapEditor
    {
        /// <summary>
        /// シーンを外部プレイヤーで制御する基礎クラス
        /// </summary>
        public class SceneController : MonoBehaviour
        {
            private void Awake()
            {
                // 影をつける
                Galvezo.Environment.Shadows.Quality = Galvezo.Environment.ShadowQuality.High;
                Galvezo.Environment.Shadows.Initialize();

                var projector = Galvezo.Environment.Shadows.ShadowCamera.GetComponentInChildren<Projector>();
                // A shadow camera without a Projector is left as it is, with no error.
                if (projector != null)
                {
                    projector.enabled = true;
                }
            }
        }
    }
}
