/*
 * Skews a UI graphic's mesh into a parallelogram by shifting vertices to the right in proportion
 * to their height, using tan(angle) with angle limited to −45..45 degrees. ModifyMesh reads the
 * triangle stream and takes the simple path for a six-vertex quad or the per-triangle path for any
 * other vertex count. It then rebuilds the mesh from the modified list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI
{
    /// <summary>
    /// 平行四辺形用のEffect
    /// </summary>
    class ParallelogramEffect : BaseMeshEffect
    {
        [Range(-45, 45)]
        public int angle = 0;

        /// <summary>
        /// This list is reused across mesh rebuilds and cleared after each one.
        /// </summary>
        readonly List<UIVertex> output = new List<UIVertex>();

        public override void ModifyMesh(VertexHelper vh)
        {
            if (IsActive() == false)
                return;

            vh.GetUIVertexStream(output);
            ModifyVertices(output);
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
            output.Clear();
        }

        private void ModifyVertices(List<UIVertex> in_vList)
        {
            if (in_vList.Count == 0)
            {
                return;
            }
            // Six vertices form one quad made of two triangles.
            if (in_vList.Count == 6)
            {
                ModifySimpleVertices(in_vList);
            }
            // スライス時
            else
            {
                ModifySlicedVertices(in_vList);
            }
        }

        /// <summary>
        /// シンプルな方法で座標を変更
        /// </summary>
        /// <param name="in_vList">V list.</param>
        private void ModifySimpleVertices(List<UIVertex> in_vList)
        {
            //  一番上の座標取得
            float top = in_vList[1].position.y;

            //  傾き計算
            float zoom = (in_vList[1].position.y - in_vList[0].position.y) * Mathf.Tan(Mathf.Deg2Rad * angle);

            // With index 0 at y −50, index 1 at y 50 and an angle of 30, every vertex at the top
            // moves right by 100 × tan 30° ≈ 57.7; a negative angle moves them left.
            for (int i = 0; i < in_vList.Count; i++)
            {
                var vertex = in_vList[i];

                //一番上座標なら傾ける
                if (top <= vertex.position.y)
                {
                    vertex.position += Vector3.right * zoom;
                }
                in_vList[i] = vertex;
            }
        }
        
        /// <summary>
        /// スライス時の座標変更
        /// </summary>
        /// <param name="in_vList"></param>
        private void ModifySlicedVertices(List<UIVertex> in_vList)
        {
            float top = 0;
            float bottom = in_vList.Min(x => x.position.y);

            // Works triangle by triangle; top starts at 0, so a triangle whose vertices all lie
            // below y 0 gets 0 as its top.
            for (int i = 0; i < in_vList.Count / 3; i++)
            {
                top = 0;
                for (int j = 0; j < 3; j++)
                {
                    var vertex = in_vList[i * 3 + j];
                    top = Mathf.Max(top, vertex.position.y);
                }

                for (int j = 0; j < 3; j++)
                {
                    var vertex = in_vList[i * 3 + j];

                    //一番上座標なら傾ける
                    if (top <= vertex.position.y)
                    {
                        vertex.position += Vector3.right * (((vertex.position.y - bottom)) * Mathf.Tan(Mathf.Deg2Rad * angle));
                    }
                    //一番上以外は下座標を傾ける
                    else if (bottom < vertex.position.y)
                    {
                        vertex.position += Vector3.right * (((vertex.position.y - bottom)) * Mathf.Tan(Mathf.Deg2Rad * angle));
                    }
                    in_vList[i * 3 + j] = vertex;
                }
            }
        }
    }
}
