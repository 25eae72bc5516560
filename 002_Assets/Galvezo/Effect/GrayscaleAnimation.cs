/*
 * Camera image effect that writes baseStrength to the shader's _BaseStrength property each frame
 * and blits through the material. It reads from a RenderTargetBuffer's color texture on the same
 * GameObject when one is present, and otherwise from the camera's source image.
 */
namespace Galvezo.Effect
{
    using Galvezo.Environment;
    using UnityEngine;
    using UnityStandardAssets.ImageEffects;

    [ExecuteInEditMode]
    [AddComponentMenu( "Image Effects/Color Adjustments/Grayscale Animation")]
    public class GrayscaleAnimation : ImageEffectBase
    {
        [SerializeField, Range(0.0f, 1.0f)]
        private float baseStrength;
        private int propertyID;

        public float BaseStrength
        {
            get
            {
                return this.baseStrength;
            }
            set
            {
                // Values are clamped to 0..1, e.g. 1.5 is stored as 1, which matches the inspector
                // Range.
                this.baseStrength = Mathf.Clamp01( value );
            }
        }
        private void Awake()
        {
            // The id is cached in Awake so OnRenderImage can set the property each frame without a
            // string lookup.
            this.propertyID = Shader.PropertyToID( "_BaseStrength" );
        }

        // Called by the camera to apply the image effect
        void OnRenderImage( RenderTexture source, RenderTexture destination )
        {
            this.material.SetFloat( this.propertyID, this.baseStrength );

            RenderTargetBuffer buffer = this.GetComponent<RenderTargetBuffer>();
            if ( buffer != null && buffer.colorTexture != null )
            {
                Graphics.Blit( buffer.colorTexture, destination, this.material );
            }
            else
            {
                Graphics.Blit( source, destination, this.material );
            }
        }
    }
}
