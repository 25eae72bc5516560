/*
 * An edit-mode component that draws a wireframe gizmo of another object's mesh in a chosen color.
 * The position, rotation and lossy scale are read at every gizmo pass, so the outline follows the
 * object. SetObject must be called before IsMeshDraw is turned on, because drawing reads the
 * stored transform and mesh.
 */
using UnityEngine;

namespace Galvezo
{
    namespace StageEditor
    {
        /// <summary>
        /// 指定したメッシュをゲームビューで表示するコンポーネント
        /// </summary>
        [ExecuteInEditMode]
        public class CollisionMeshDraw : MonoBehaviour
        {
            /// <summary>
            /// 表示したいオブジェクト
            /// </summary>
            Transform collisionObj;

            /// <summary>
            /// 表示したいメッシュ
            /// </summary>
            Mesh collisionMesh;

            /// <summary>
            /// 描画色
            /// </summary>
            Color color;

            /// <summary>
            /// 描画フラグ
            /// </summary>
            public bool IsMeshDraw{ get; set; }

            /// <summary>
            /// 表示するオブジェクトのセット
            /// </summary>
            /// <param name="t">表示するオブジェクト</param>
            /// <param name="color">描画色</param>
            public void SetObject(Transform t, Color color)
            {
                collisionObj = t;
                // The sharedMesh is read, so t must have a MeshFilter, or this line throws.
                collisionMesh = t.GetComponent<MeshFilter>().sharedMesh;
                this.color = color;
            }

            private void OnDrawGizmos()
            {
                // Nothing is drawn until IsMeshDraw is set, which also keeps the unset fields from
                // being used.
                if (!IsMeshDraw) return;

                Gizmos.color = color;
                // The pose is read fresh on each draw, so a moved or rescaled target shows up at
                // once.
                Gizmos.DrawWireMesh(collisionMesh, collisionObj.position, collisionObj.rotation, collisionObj.lossyScale);
            }
        }
    }
}
