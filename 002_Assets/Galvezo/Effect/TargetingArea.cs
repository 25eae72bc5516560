/*
 * Base class for ground markers drawn by a Projector on the same GameObject. SetColorType gives
 * each instance its own material copy, which subclasses size and StartAnimation animates, so it
 * must be called first. LateUpdate then advances the animation, pushes Alpha, and scales the
 * projector size captured in Start by Scale. OnDestroy frees the copied material.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Effect
{
    public abstract class TargetingArea : MonoBehaviour
    {
        public enum ColorType
        {
            None = -1,

            Self = 0,
            Danger = 1,
            Friendly = 2,
        }

        [SerializeField]
        protected Material allyMaterial;
        [SerializeField]
        protected Material enemyMaterial;
        [SerializeField]
        protected Material targetingAreaMaterial;

        protected Material material;

        Projector projector;
        protected Projector selfProjector
        {
            get
            {
                if (this.projector == null)
                {
                    this.projector = GetComponent<Projector>();
                }
                return this.projector;
            }
        }
        /// <summary>
        /// Both fields are read each LateUpdate, and a Scale of 0 shrinks the projector to nothing.
        /// TargetingAreaParamUpdater is one writer of both.
        /// </summary>
        public float Alpha;
        public float Scale;
        /// <summary>
        /// The id cache is shared by every subclass, since the dictionary is static in this base
        /// class.
        /// </summary>
        static Dictionary<string, int> propertyToID = new Dictionary<string, int>();
        protected static int PropertyToID(string property)
        {
            if (!propertyToID.ContainsKey(property))
            {
                propertyToID.Add(property, Shader.PropertyToID(property));
            }
            return propertyToID[property];
        }
        TargetingAreaShaderAnimationProcess shaderAnimeProc;
        float maxProjectorSize;
        private void OnDestroy()
        {
            if (material != null)
            {
                Destroy(material);
            }
        }
        private void Start()
        {
            // Start runs after the factory's SetSize, so the size set there becomes the full size
            // that Scale multiplies. E.g. radius 3 with Scale 0.5 projects at 1.5.
            this.maxProjectorSize = this.selfProjector.orthographicSize;
        }
        private void LateUpdate()
        {
            if (shaderAnimeProc != null)
            {
                shaderAnimeProc.Update();
                shaderAnimeProc.UpdateAlpha(Alpha);
            }
            this.selfProjector.orthographicSize = this.maxProjectorSize * this.Scale;
        }
        public void SetColorType(ColorType colorType)
        {
            // None matches no case, so the material stays as it was, which is null on a first
            // call.
            switch (colorType)
            {
                case ColorType.Danger:
                    material = Instantiate(enemyMaterial);
                    break;
                case ColorType.Self:
                case ColorType.Friendly:
                    material = Instantiate(allyMaterial);
                    break;
            }
            selfProjector.material = material;
        }
        public void StartAnimation(float length, float time, float progressWidth, float speed, bool isRect, bool useFlash)
        {
            shaderAnimeProc = new TargetingAreaShaderAnimationProcess(material, length, time, progressWidth, speed, isRect, useFlash);
        }
        public void Finish()
        {
            shaderAnimeProc.Finish();
        }
    }
}
