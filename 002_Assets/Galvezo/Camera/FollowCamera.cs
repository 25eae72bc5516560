/*
 * Computes, without applying, a camera position and look-at point from a CameraParameter. The
 * callers write them to a transform. Each method builds a matrix that moves to the target and
 * turns by YAxisAngle about the world Y axis; RelativePosition and ViewPoint are mapped through
 * it. Example: yaw 0, RelativePosition (0, 8, -9) and a target at (1, 0, 1) give (1, 8, -8), while
 * yaw 180 gives (1, 8, 10). Update blends toward these points by Smoothing × deltaTime,
 * ForceUpdate snaps to them, and the static editor variant returns both points without an
 * instance.
 */
using System;
using UnityEngine;
using UniRx;
using Galvezo.StageEditor;

namespace Galvezo.Camera
{
  public class FollowCamera
  {
    public UnityEngine.Vector3 CameraPosition { get; private set; }
    public UnityEngine.Vector3 LookAtPoint { get; private set; }

    private UnityEngine.Camera camera;
    private CameraParameter parameter;

    public FollowCamera(UnityEngine.Camera camera, CameraParameter parameter)
    {
      this.parameter = parameter;
      this.camera = camera;
      // Seeded from the camera so the first read is valid; LookAtPoint stays at zero until
      // SetTarget or an update sets it.
      this.CameraPosition = camera.transform.position;
    }

    public void SetTarget(Transform target)
    {
      this.parameter.Target = target;
      this.LookAtPoint = target.position;
    }

    public void ResetLookAt()
    {
      // Uses the raw target position, not the ViewPoint mapped through the yaw matrix.
      this.LookAtPoint = this.parameter.Target.position;
    }

    public void Update(bool enableRotation)
    {
      if (this.parameter.Target == null)
      {
        return;
      }
      
      var matrix = UnityEngine.Matrix4x4.identity;
      var rotation = UnityEngine.Quaternion.identity;
      rotation.eulerAngles = new Vector3(0.0f, this.parameter.YAxisAngle, 0.0f);
      matrix.SetTRS(this.parameter.Target.position, rotation, UnityEngine.Vector3.one);

      var myTransform = this.camera.transform;
      // Blends from the camera's actual transform position, so CameraPosition only keeps advancing
      // if the caller writes it back to the transform.
      this.CameraPosition = UnityEngine.Vector3.Lerp(myTransform.position, matrix.MultiplyPoint3x4(this.parameter.RelativePosition), this.parameter.Smoothing * Time.deltaTime);

      // When false, LookAtPoint keeps its previous value while the position still moves.
      if (enableRotation)
      {
        this.LookAtPoint = Vector3.Lerp(this.LookAtPoint, matrix.MultiplyPoint3x4(this.parameter.ViewPoint), this.parameter.Smoothing * Time.deltaTime);
      }
    }

    public void ForceUpdate(bool enableRotation)
    {
      if (this.parameter.Target == null)
      {
        return;
      }
      
      var matrix = UnityEngine.Matrix4x4.identity;
      var rotation = UnityEngine.Quaternion.identity;
      rotation.eulerAngles = new Vector3(0.0f, this.parameter.YAxisAngle, 0.0f);
      matrix.SetTRS(this.parameter.Target.position, rotation, UnityEngine.Vector3.one);

      this.CameraPosition = matrix.MultiplyPoint3x4(this.parameter.RelativePosition);

      if (enableRotation)
      {
        this.LookAtPoint = matrix.MultiplyPoint3x4(this.parameter.ViewPoint);
      }
    }

    /// <summary>
    /// Returns null without a target; otherwise Item1 is the camera position and Item2 the look-at
    /// point.
    /// </summary>
    public static System.ValueTuple<UnityEngine.Vector3, UnityEngine.Vector3>? ForceUpdateInEditor(CameraParameter parameter)
    {
      if (parameter.Target == null)
      {
        return null;
      }

      var matrix = UnityEngine.Matrix4x4.identity;
      var rotation = UnityEngine.Quaternion.identity;
      rotation.eulerAngles = new Vector3(0.0f, parameter.YAxisAngle, 0.0f);
      matrix.SetTRS(parameter.Target.position, rotation, UnityEngine.Vector3.one);


      return new System.ValueTuple<UnityEngine.Vector3, UnityEngine.Vector3>(
        matrix.MultiplyPoint3x4(parameter.RelativePosition),
        matrix.MultiplyPoint3x4(parameter.ViewPoint)
      );
    }
  }
}
