/*
 * Fan or circle marker. Radius sets both the projector size and the shader's _Radius, while Angle
 * lives only in the material, so both need the material from SetColorType. The factory passes 180
 * for a full circle.
 */
using UnityEngine;

namespace Galvezo.Effect
{
    public class TargetingAreaCircle : TargetingArea
    {
        const string _Radius = "_Radius";
        const string _Angle = "_Angle";

        public float Radius
        {
            get
            {
                return this.selfProjector.orthographicSize;
            }
            set
            {
                this.selfProjector.orthographicSize = value;
                this.material.SetFloat(PropertyToID(_Radius), value);
            }
        }
        public float Angle
        {
            get
            {
                return this.material.GetFloat(PropertyToID(_Angle));
            }
            set
            {
                this.material.SetFloat(PropertyToID(_Angle), value);
            }
        }
        public void SetSize(float radius, float angle)
        {
            this.Angle = angle;
            this.Radius = radius;
        }
    }



}
