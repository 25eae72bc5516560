// Stand-in for UnityEngine.Camera, CameraClearFlags and DepthTextureMode: settings are kept; perspective projection math from transform, fieldOfView and screen size; Render draws nothing.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Nothing = 4,
    }

    [System.Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
    }

    public sealed class Camera : Behaviour
    {
        List<KeyValuePair<CameraEvent, CommandBuffer>> commandBuffers = new List<KeyValuePair<CameraEvent, CommandBuffer>>();
        Shader replacementShader;
        string replacementTag;

        // Unity's default clip planes; a perspective camera.
        const float nearClipPlane = 0.3f;
        const float farClipPlane = 1000f;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }

        // The camera of the active object tagged "MainCamera".
        public static Camera main
        {
            // Unlike Unity, which returns the first enabled Camera tagged "MainCamera", this takes
            // the camera of the first tagged object found and does not check that the camera is
            // enabled.
            get
            {
                var go = GameObject.FindWithTag("MainCamera");
                if (go == null) return null;
                return go.GetComponent<Camera>();
            }
        }

        // The camera rendering right now: none, since nothing is rendered.
        public static Camera current
        {
            get { return null; }
        }

        float pixelW { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float pixelH { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        float aspectRatio { get { return pixelH > 0 ? pixelW / pixelH : 1f; } }
        float tanHalfFov { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        // Camera space: x right, y up, z forward (distance in front of the camera).
        Vector3 ToCameraSpace(Vector3 world)
        {
            var t = transform;
            var d = world - t.position;
            var rot = t.rotation;
            return new Vector3(Vector3.Dot(rot * Vector3.right, d), Vector3.Dot(rot * Vector3.up, d), Vector3.Dot(rot * Vector3.forward, d));
        }

        Vector3 FromCameraSpace(Vector3 local)
        {
            var t = transform;
            var rot = t.rotation;
            return t.position + (rot * Vector3.right) * local.x + (rot * Vector3.up) * local.y + (rot * Vector3.forward) * local.z;
        }

        // Half extents of the view at distance z.
        Vector2 HalfExtents(float z)
        {
            float halfH = z * tanHalfFov;
            return new Vector2(halfH * aspectRatio, halfH);
        }

        /// <summary>
        /// orthographic and orthographicSize are ignored here and in projectionMatrix, so the stub
        /// always projects in perspective, whereas Unity uses an orthographic projection when
        /// orthographic is set.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var c = ToCameraSpace(position);
            var half = HalfExtents(c.z);
            float x = half.x != 0 ? c.x / half.x : 0f;
            float y = half.y != 0 ? c.y / half.y : 0f;
            return new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelW, v.y * pixelH, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelW, position.y / pixelH, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var v = ScreenToViewportPoint(position);
            var half = HalfExtents(v.z);
            return FromCameraSpace(new Vector3((v.x * 2f - 1f) * half.x, (v.y * 2f - 1f) * half.y, v.z));
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var near = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            var dir = (near - transform.position).normalized;
            return new Ray(near, dir);
        }

        // World to camera space in OpenGL convention (the camera looks down -z).
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var t = transform;
                var rot = t.rotation;
                var p = t.position;
                var r = rot * Vector3.right;
                var u = rot * Vector3.up;
                var f = rot * Vector3.forward;
                var m = Matrix4x4.identity;
                SetRow(ref m, 0, r.x, r.y, r.z, -Vector3.Dot(r, p));
                SetRow(ref m, 1, u.x, u.y, u.z, -Vector3.Dot(u, p));
                SetRow(ref m, 2, -f.x, -f.y, -f.z, Vector3.Dot(f, p));
                SetRow(ref m, 3, 0, 0, 0, 1);
                return m;
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                float n = nearClipPlane, fa = farClipPlane, a = aspectRatio;
                float c = 1f / tanHalfFov;
                var m = Matrix4x4.identity;
                SetRow(ref m, 0, c / a, 0, 0, 0);
                SetRow(ref m, 1, 0, c, 0, 0);
                SetRow(ref m, 2, 0, 0, -(fa + n) / (fa - n), -2f * fa * n / (fa - n));
                SetRow(ref m, 3, 0, 0, -1, 0);
                return m;
            }
        }

        // Matrix4x4's single index is column-major: [row + column * 4].
        static void SetRow(ref Matrix4x4 m, int row, float c0, float c1, float c2, float c3)
        {
            m[row] = c0;
            m[row + 4] = c1;
            m[row + 8] = c2;
            m[row + 12] = c3;
        }

        internal override Object CloneObject()
        {
            var copy = (Camera)base.CloneObject();
            copy.commandBuffers = new List<KeyValuePair<CameraEvent, CommandBuffer>>(commandBuffers);
            return copy;
        }

        public void CopyFrom(Camera other)
        {
            // This copies fewer settings than Unity's CopyFrom: orthographic, orthographicSize and
            // the layer stay as they were, while Unity also copies those.
            fieldOfView = other.fieldOfView;
            cullingMask = other.cullingMask;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            targetTexture = other.targetTexture;
            depthTextureMode = other.depthTextureMode;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }

        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer)
        {
            commandBuffers.Add(new KeyValuePair<CameraEvent, CommandBuffer>(evt, buffer));
        }

        public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer)
        {
            commandBuffers.Remove(new KeyValuePair<CameraEvent, CommandBuffer>(evt, buffer));
        }

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
            replacementShader = shader;
            this.replacementTag = replacementTag;
        }

        public void Render() { }

        public void RenderWithShader(Shader shader, string replacementTag) { }
    }
}
