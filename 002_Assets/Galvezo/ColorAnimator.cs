/*
 * Animates a colour property on a renderer's shared material, blending each channel from a start
 * colour to an end colour by an animation curve read at the elapsed time. It also runs in edit
 * mode. Reset sets the elapsed time to zero and writes the start colour, and it runs on Start and
 * on OnEnable, so the animation begins again each time the component is enabled.
 */
using UnityEngine;

namespace Galvezo
{
    [ExecuteInEditMode]
    public class ColorAnimator : MonoBehaviour
    {
        [SerializeField]
        AnimationCurve colorCurve;
        float timeCounter = 0;
        public Renderer renderer;
        public string colorPropertyName = "_Color";
        [SerializeField]
        Color startColor = Color.white;
        [SerializeField]
        Color endColor = Color.white;

        /// <summary>
        /// This is the shared material, so each colour written here also shows on every other
        /// renderer that uses the same material.
        /// </summary>
        public Material TargetMaterial => renderer.sharedMaterial;

        void Awake()
        {
            if (renderer == null) renderer = GetComponent<Renderer>();
        }

        void Start()
        {
            Reset();
        }

        void OnEnable()
        {
            Reset();
        }

        void Update()
        {
            if (renderer == null) return;
            if (!TargetMaterial.HasProperty(colorPropertyName)) return;
            // With no curve or no keys there is nothing to sample, so the material is left
            // unchanged.
            if (colorCurve == null || colorCurve.keys.Length <= 0) return;
            float deltaTime = Time.deltaTime;
            timeCounter += deltaTime;
            Color nextColor;
            // The curve value is the blend factor, and Mathf.Lerp clamps it to 0–1. For example, a
            // curve value of 0.25 with start r 1 and end r 0 gives r 0.75.
            nextColor.r = Mathf.Lerp(startColor.r, endColor.r, colorCurve.Evaluate(timeCounter));
            nextColor.g = Mathf.Lerp(startColor.g, endColor.g, colorCurve.Evaluate(timeCounter));
            nextColor.b = Mathf.Lerp(startColor.b, endColor.b, colorCurve.Evaluate(timeCounter));
            nextColor.a = Mathf.Lerp(startColor.a, endColor.a, colorCurve.Evaluate(timeCounter));
            TargetMaterial.SetColor(colorPropertyName, nextColor);
        }

        public void Reset()
        {
            timeCounter = 0f;
            if (renderer != null && TargetMaterial.HasProperty(colorPropertyName))
            {
                TargetMaterial.SetColor(colorPropertyName, startColor);
            }
        }
    }
}
