/*
 * Rectangular marker. Width sets the projector's orthographic size to half of it, length sets the
 * aspect ratio relative to width, and the shader receives the matching half extents.
 */
namespace Galvezo.Effect
{
    public class TargetingAreaSquare : TargetingArea
    {
        const string _Width = "_Width";
        const string _Height = "_Height";
        float width;
        float height;
        public float Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
                this.selfProjector.orthographicSize = this.width / 2;
                this.material.SetFloat(PropertyToID(_Width), this.selfProjector.orthographicSize);
            }
        }
        public float Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
                this.selfProjector.aspectRatio = this.height / this.width;
                this.material.SetFloat(PropertyToID(_Height), this.selfProjector.aspectRatio * this.selfProjector.orthographicSize);
            }
        }
        /// <summary>
        /// Width goes first because the Height setter divides by it. E.g. width 4 and length 6 give
        /// size 2, aspect 1.5, _Width 2 and _Height 3.
        /// </summary>
        public void SetSize(float length, float width)
        {
            this.Width = width;
            this.Height = length;
        }
    }
}
