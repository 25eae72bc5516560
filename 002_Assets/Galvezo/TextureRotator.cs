/*
 * Rotates a shader value each frame. The angle grows by rotationSpeed times speedCurve evaluated
 * at elapsed time and wraps into [0, 360). It is written in radians to the property named
 * propertyName followed by Radian on the renderer's shared material, which every user of that
 * material sees.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Galvezo
{
    public class TextureRotator : MonoBehaviour
    {
        const string Radian = "Radian";

        [SerializeField]
        private AnimationCurve speedCurve;

        [SerializeField]
        private float rotationSpeed = 0.0f;
        private float currentDegree;

        private float timeCounter = 0.0f;

        public Renderer renderer;
        public string propertyName = null;


        // ------------------------------
        public Material TargetMaterial => renderer.sharedMaterial;


        // ------------------------------
        void Start()
        {
            if (renderer == null)
                renderer = GetComponent<Renderer>();
        }

        void Update()
        {
            if (renderer == null)
                return;

            if (speedCurve == null || speedCurve.keys.Length <= 0)
                return;

            timeCounter += Time.deltaTime;
            if (TargetMaterial.HasProperty(propertyName))
            {
                currentDegree += rotationSpeed * speedCurve.Evaluate(timeCounter);
                currentDegree = Wrap(currentDegree, 0f, 360f);

                // 0.017453292 is π/180, converting degrees to radians.
                TargetMaterial.SetFloat(propertyName + Radian, currentDegree * 0.017453292f);
            }
        }

        private float Wrap(float x, float min = 0f, float max = 360f)
        {
            if ((max - min) > 0)
            {
                // The double modulo keeps the result in range for negative input: 370 gives 10 and
                // -30 gives 330.
                return ((x - min) % (max - min) + (max - min)) % (max - min) + min;
            }
            return min;
        }
    }
}
