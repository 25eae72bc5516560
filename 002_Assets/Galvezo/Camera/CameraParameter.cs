/*
 * Serializable settings that FollowCamera reads: the target, smoothing, field of view and yaw
 * around the target. ViewPoint and RelativePosition are expressed in the target's yaw-rotated
 * frame, so rotating the yaw orbits the camera. XAxisAngle and Zoom only alias the y and z
 * components of RelativePosition.
 */
using System;
using UnityEngine;

namespace Galvezo.Camera
{
  [Serializable]
  public class CameraParameter
  {
    public Transform Target;
    public bool DrawGizmo;
    public float Smoothing = 5.0f;

    [Header("Camera Settings")]
    public float FieldOfView = 40.0f;
    [Range(0.0f, 359.0f)] public float YAxisAngle = 225.0f;
    public Vector3 ViewPoint = new Vector3(0.0f, 1.0f, 0.0f);
    public Vector3 RelativePosition = new Vector3(0.0f, 8.0f, -9.0f);

    /// <summary>
    /// RelativePosition is a field, not a property, so calling Set on it changes the stored vector
    /// in place.
    /// </summary>
    public float XAxisAngle
    {
      get { return this.RelativePosition.y; }
      set { this.RelativePosition.Set(this.RelativePosition.x, value, this.RelativePosition.z); }
    }

    public float Zoom
    {
      get { return this.RelativePosition.z; }
      set { this.RelativePosition.Set(this.RelativePosition.x, this.RelativePosition.y, value); }
    }
  }
}
