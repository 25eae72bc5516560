/*
 * Scatters prefab copies over the ground inside a circle and removes them again. CreateScatter
 * lays a jittered grid over the circle's bounding square and keeps the candidates inside the
 * circle. For each one it raycasts straight down against layerMask and instantiates the prefab at
 * the hit point with random yaw and scale, as a static child of this object. The removal methods
 * collect children of this transform and pass them to Remove, which destroys their GameObjects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo
{
    public class MeshScatteringPlacer : MonoBehaviour
    {
        [SerializeField]
        private GameObject prefab = null;
        [SerializeField]
        private LayerMask layerMask;
        [SerializeField]
        private float radius = 5.0f;
        [SerializeField]
        private float placementHeight = 10.0f;
        [SerializeField]
        private float rotationY = 0.0f;
        [SerializeField]
        private float minDistance = 0.5f;
        [SerializeField, Range(1.0f, 10.0f)]
        private float maxScale = 1.0f;
        [SerializeField, Range(1, 100)]
        private int density = 80;

        public float Radius { get { return radius; } }
        public LayerMask LayerMask { get { return layerMask; } }

        // 指定位置から Radius 内にある生成オブジェクトを削除
        public void RemoveInRange(Vector3 position)
        {
            // Distance is measured in 3D, so height differences count toward Radius.
            var transforms = new List<Transform>(transform.childCount);
            foreach (Transform tr in transform)
            {
                var dist = Vector3.Distance(position, tr.position);
                if (dist <= Radius)
                    transforms.Add(tr);
            }
            Remove(transforms);
        }

        public void Remove(List<Transform> transforms)
        {
            foreach (Transform tr in transforms)
            {
                Destroy(tr.gameObject);
            }
        }

        public void RemoveAll()
        {
            List<Transform> transforms = new List<Transform>(transform.childCount);
            foreach (Transform tr in transform)
            {
                transforms.Add(tr);
            }
            Remove(transforms);
        }
        
        public void CreateScatter(Vector3 position)
        {
            float size = Radius * 2;
            // Grid divisions scale with diameter over minDistance, thinned by density as a
            // percentage. Radius 5, minDistance 0.5 and density 80 give 10 / 0.5 × 0.8 = 16, plus
            // 1 makes 17, so the loops test 18 × 18 = 324 candidates.
            int count = ((int)(size / minDistance * (density * 0.01f))) + 1;
            CreateScatter(position.x, position.z, size, count, count);
        }
        
        private void CreateScatter(float x, float z, float size, int rows, int cols)
        {
            float wStep = size / cols;
            float hStep = size / rows;

            for (int l = 0; l < cols + 1; ++l)
            for (int h = 0; h < rows + 1; ++h)
            {
                // Only x and z of the given position are used, and candidates start at world
                // height 0. Each is jittered by up to minDistance grid steps; with step 10/17 ≈
                // 0.59 and minDistance 0.5 that is about ±0.29.
                Vector3 position = new Vector3(
                    x - size / 2f + wStep * l + (UnityEngine.Random.Range(-minDistance, minDistance) * wStep),
                    0,
                    z - size / 2f + hStep * h + (UnityEngine.Random.Range(-minDistance, minDistance) * hStep));

                float dist = Vector3.Distance(position, new Vector3(x, 0, z));
                if (dist <= size / 2f)
                {
                    Create(position);
                }
            }
        }
        
        private void Create(Vector3 position)
        {
            // The ray starts placementHeight above the candidate and reaches placementHeight below
            // it, so only surfaces within that band around height 0 are hit.
            position.y += placementHeight;

            // 下方向に raycast して衝突を検出した場合にインスタンスを生成する
            if (Physics.Raycast(position, Vector3.down, out RaycastHit hit, placementHeight * 2, (int)LayerMask))
            {
                Quaternion rot = Quaternion.Euler(0, UnityEngine.Random.Range(-rotationY, rotationY), 0);
                var go = Instantiate(prefab, hit.point, rot);
                go.isStatic = true;
                go.transform.localScale *= UnityEngine.Random.Range(1f, maxScale);
                go.transform.SetParent(transform);
            }
        }
    }
}
