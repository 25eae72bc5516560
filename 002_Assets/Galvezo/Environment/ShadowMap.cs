/*
 * Holds the shadow blur spread and a shadow darkness that is clamped to 0..1 and published as the
 * global shader float g_ShadowTransparency each time it is set.
 */
using UnityEngine;

namespace Galvezo.Environment
{
    /// <summary>
    /// 影生成クラス
    /// 影用カメラ(ShadowCamera)に付き、シャドウマップのぼかしの大きさと影の濃さを持つ
    /// 影の濃さはシェーダーのグローバル値 g_ShadowTransparency に渡す
    /// </summary>
    public class ShadowMap : MonoBehaviour
    {
        /// <summary>
        /// The property ID is looked up once and reused by every setter call.
        /// </summary>
        private static readonly int shadowTransparencyID = Shader.PropertyToID("g_ShadowTransparency");

        /// <summary>
        /// ぼかしの大きさ
        /// </summary>
        public float blurSpread = 1.0f;

        /// <summary>
        /// 影の濃さ(0.0~1.0)
        /// </summary>
        public float shadowTransparency
        {
            get
            {
                return transparency;
            }
            set
            {
                // For example, 1.4 becomes 1.0 and -0.2 becomes 0.0 before reaching shaders; the
                // initial 0.5 is only published once the setter runs.
                transparency = Mathf.Clamp01(value);
                Shader.SetGlobalFloat(shadowTransparencyID, transparency);
            }
        }

        private float transparency = 0.5f;
    }
}
