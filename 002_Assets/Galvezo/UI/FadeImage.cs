/*
 * A UI Graphic that drives a fade shader through its material and the required CanvasGroup.
 * Setting Range writes the inverted value to the shader's _Range, uses the value as the group's
 * alpha, and deactivates the object at 0. UpdateMaskTexture picks a mask texture by the FadeMask
 * value and sets _Invert and _Color. While playing, it may also start a random looping Spine
 * animation when no mask is chosen and Range is 0. In play mode, Start swaps in a per-instance
 * copy of the material and OnDestroy puts the original reference back.
 */
namespace Galvezo.UI
{
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using Spine.Unity;

    [RequireComponent(typeof(CanvasGroup))]
    public class FadeImage : Graphic
    {
        [SerializeField]
        private SkeletonGraphic spineAnimation = null;

        [SerializeField]
        private Texture[] maskTextures = null;

        [SerializeField]
        [Range(0f, 1f)]
        private float cutoutRange = 0;

        /// <summary>
        /// Nothing clamps this value; [Range] on cutoutRange only limits the inspector slider.
        /// </summary>
        public float Range
        {
            get
            {
                return cutoutRange;
            }

            set
            {
                cutoutRange = value;
                UpdateMaskCutout(cutoutRange);
            }
        }

        private CanvasGroup group;

        private Material originMaterial;

        private FadeMask selectedMask = FadeMask.None;

        protected override void Start()
        {
            base.Start();

            if (Application.isPlaying)
            {
                originMaterial = material;
                // Working on a copy means the SetFloat, SetTexture and SetColor calls below change
                // only this image, not the shared material asset.
                material = Instantiate(material);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (Application.isPlaying)
            {
                material = originMaterial;
            }
        }

        private void UpdateMaskCutout(float range)
        {
            // The shader gets the complement of the range; for example, Range 0.25 gives _Range
            // 0.75, and a fully covered 1 gives 0.
            material.SetFloat("_Range", 1 - range);

            if (group == null)
            {
                group = GetComponent<CanvasGroup>();
            }
            group.alpha = range;
            // At 0 the whole object, including its children, is deactivated; any positive value
            // turns it back on.
            gameObject.SetActive(range > 0);
        }

        public void UpdateMaskTexture(FadeMask mask, bool invert = false)
        {
            selectedMask = mask;
            material.SetFloat("_Invert", invert ? 1 : 0);
            // maskTextures is indexed by the enum's integer value, so the array order has to match
            // FadeMask. None clears the texture instead of indexing.
            material.SetTexture("_MaskTex", selectedMask == FadeMask.None ? null : maskTextures[(int)selectedMask]);
            material.SetColor("_Color", color);

            if (Application.isPlaying)
            {
                PlayAnimation();
            }
        }

        public void UpdateMaskTexture(string maskName, bool invert = false)
        {
            UpdateMaskTexture(ToFadeMask(maskName), invert);
        }

        private void PlayAnimation()
        {
            // The animation is only considered while the image is fully clear and a valid
            // SkeletonGraphic is assigned.
            if (Range != 0 || spineAnimation == null || !spineAnimation.IsValid)
            {
                return;
            }

            // The integer overload of Random.Range excludes the upper bound, so animNum is in 0 to
            // Count-1.
            var animNum = Random.Range(0, spineAnimation.SkeletonData.animations.Count);
            if (selectedMask == FadeMask.None)
            {
                spineAnimation.gameObject.SetActive(true);
                spineAnimation.AnimationState.SetAnimation(0, spineAnimation.SkeletonData.Animations.ElementAt(animNum), true);
            }
            else
            {
                spineAnimation.gameObject.SetActive(false);
            }
        }

        private FadeMask ToFadeMask(string maskName)
        {
            // Names are matched case-sensitively; any other string, including null, maps to None.
            switch (maskName)
            {
                case "Horizontal":
                    return FadeMask.Horizontal;
                case "Spherical":
                    return FadeMask.Spherical;
                default:
                    return FadeMask.None;
            }
        }
    }
}
