using UnityEngine;

namespace Galvezo.Environment
{
    /// <summary>
    /// キャラクターの影の大きさ
    /// キャラクターのルートオブジェクトに付け、足元に落とす丸影の中心と広がりを決める
    /// </summary>
    public class ShadowBounds : MonoBehaviour
    {
        /// <summary>
        /// 丸影の種類
        /// </summary>
        public BlobShadowType type = BlobShadowType.Simple;

        /// <summary>
        /// ルートからの影の中心
        /// </summary>
        public Vector3 center = Vector3.zero;

        /// <summary>
        /// 影の広がり (x: 幅, z: 奥行き)
        /// </summary>
        public Vector3 size = new Vector3(1.0f, 0.0f, 1.0f);
    }
}
