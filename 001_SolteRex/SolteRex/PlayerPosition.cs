#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif

/// <summary>
/// ネットワーク上のプレイヤー位置を表現するクラス。
/// UnityEngine.Vector3は使用できない。
/// </summary>
namespace SolteRex {
    public class PlayerPosition {
        public float x;
        public float y;
        public float z;

        public PlayerPosition() {
            clear();
        }

        public void clear() {
            x = 0.0f;
            y = 0.0f;
            z = 0.0f;
        }
    }
}
