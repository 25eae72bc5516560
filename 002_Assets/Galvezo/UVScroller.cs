/*
 * Scrolls a texture's UV offset on the renderer's shared material, also in edit mode because of
 * ExecuteInEditMode. Start picks the renderer and an optional random starting offset per axis.
 * Each Update advances the offset along the normalized scrollDirection by speed, times speedCurve
 * at the elapsed time, times the frame delta. It then wraps both components into [0, 1) and
 * applies the offset when the material has texturePropertyName.
 */
using System;
using UnityEngine;

namespace Galvezo
{
    [ExecuteInEditMode]
    public class UVScroller : MonoBehaviour
    {
        [Serializable]
        public struct BoolPair
        {
            public bool x;
            public bool y;
        }

        [SerializeField]
        private AnimationCurve speedCurve;

        [SerializeField]
        private float speed = 1.0f;
        [SerializeField]
        private Vector2 scrollDirection;
        [SerializeField]
        private BoolPair randomizeStart;
        private Vector2 currentUVOffset;

        private float timeCounter = 0.0f;

        public Renderer renderer;
        public string texturePropertyName = "_MainTex";


        // ------------------------------
        public Material TargetMaterial => renderer.sharedMaterial;


        // ------------------------------
        void Start()
        {
            if (renderer == null)
                renderer = GetComponent<Renderer>();

            // Random.Range with int arguments excludes 20, so the start is one of 0, 0.05, … 0.95.
            currentUVOffset.x = randomizeStart.x ? UnityEngine.Random.Range(0, 20) / 20f : 0f;
            currentUVOffset.y = randomizeStart.y ? UnityEngine.Random.Range(0, 20) / 20f : 0f;
        }

        void Update()
        {
            if (renderer == null)
                return;

            if (speedCurve == null || speedCurve.keys.Length <= 0)
                return;

            float delta = Time.deltaTime;
            timeCounter += delta;

            float normalizedSpeed = speed * speedCurve.Evaluate(timeCounter);
            // A zero scrollDirection normalizes to zero and stops scrolling. With direction (1,
            // 0), speed 1, curve value 1 and delta 0.02, an offset x of 0.99 becomes 1.01 and
            // wraps to 0.01.
            currentUVOffset = Wrap(currentUVOffset + (scrollDirection.normalized * normalizedSpeed * delta));
            if (TargetMaterial.HasProperty(texturePropertyName))
            {
                TargetMaterial.SetTextureOffset(texturePropertyName, currentUVOffset);
            }
        }
        
        private Vector2 Wrap(Vector2 v, float min = 0f, float max = 1f)
        {
            return new Vector2(Wrap(v.x, min, max), Wrap(v.y, min, max));
        }

        private float Wrap(float x, float min = 0f, float max = 1f)
        {
            if ((max - min) > 0)
            {
                return ((x - min) % (max - min) + (max - min)) % (max - min) + min;
            }
            return min;
        }
    }
}
