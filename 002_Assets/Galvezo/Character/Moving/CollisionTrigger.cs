/*
 * Relays Unity trigger callbacks from a required CapsuleCollider to C# events and exposes the
 * capsule's size. Awake fetches the collider and aligns it with the Y axis. Height keeps the
 * capsule's bottom at the object's origin, and SetDefaultLayer records and applies the layer once.
 * OnDestroy clears the events so their handlers are released.
 */
using System;

using UnityEngine;

namespace Galvezo.Character.Moving {
    /// <summary>
    /// 移動に使用する当たり判定管理
    /// CapsuleCollider上にある
    /// </summary>
    [RequireComponent(typeof(UnityEngine.CapsuleCollider))]
    public class CollisionTrigger : MonoBehaviour {
        /// <summary>
        /// 衝突し始めたときに呼ばれる
        /// </summary>
        public event Action<Collider> onTriggerEnter = (Collider a) => {};

        /// <summary>
        /// 衝突中に一定毎に呼ばれる
        /// </summary>
        public event Action<Collider> onTriggerStay = (Collider a) => {};

        /// <summary>
        /// 衝突が解除されたときに呼ばれる
        /// </summary>
        public event Action<Collider> onTriggerExit = (Collider a) => {};

        /// <summary>
        /// Set in Awake; Radius, Height and SetDefaultLayer throw if used before Awake.
        /// </summary>
        private UnityEngine.CapsuleCollider triggeredCollider;

        // リセットすることでマップオブジェクトで弾かれるなどした時に、レイヤーを戻せるようにする。
        private UnityEngine.LayerMask? defaultLayer;

        /// <summary>
        /// このコライダーの半径を取得もしくは設定する
        /// </summary>
        public float Radius {
            get { return triggeredCollider.radius; }
            set { triggeredCollider.radius = value; }
        }

        /// <summary>
        /// このコライダーの高さを取得もしくは設定する
        /// </summary>
        public float Height {
            get { return triggeredCollider.height; }
            set {
                triggeredCollider.height = value;
                // The center moves to half the height so the capsule rests on the origin: a height
                // of 1.8 puts the center at 0.9, and the capsule spans 0 to 1.8 along Y.
                triggeredCollider.center = new Vector3(0f, value / 2, 0f);
            }
        }

        /// <summary>
        /// 移動によって変更したレイヤーを元に戻すときに使われる基本となるレイヤーを設定する
        /// </summary>
        /// <param name="layer">基本となるレイヤー</param>
        public void SetDefaultLayer(LayerMask layer) {
            // Only the first call takes effect; later calls keep the first layer.
            if (defaultLayer != null) {
                return;
            }

            defaultLayer = layer;
            triggeredCollider.gameObject.layer = (int)defaultLayer.Value;
        }

        void Awake() {
            triggeredCollider = gameObject.GetComponent<UnityEngine.CapsuleCollider>();
            // Direction 1 aligns the capsule with the local Y axis.
            triggeredCollider.direction = 1;
        }

        void OnTriggerEnter(Collider other) {
            onTriggerEnter(other);
        }

        void OnTriggerStay(Collider other) {
            onTriggerStay(other);
        }

        void OnTriggerExit(Collider other) {
            onTriggerExit(other);
        }

        void OnDestroy() {
            // Nulling the events drops this component's references to subscriber handlers once it
            // is destroyed.
            onTriggerEnter = null;
            onTriggerStay = null;
            onTriggerExit = null;
        }
    }
}
