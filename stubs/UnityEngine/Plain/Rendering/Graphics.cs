// Stand-in for UnityEngine.Graphics and GL: immediate drawing calls that draw nothing; GL keeps its matrix stack and current colour.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }

        public static void SetRenderTarget(RenderTexture rt) { }

        public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }
    }

    public static class GL
    {
        public const int LINES = 1;

        static readonly Stack<Matrix4x4> matrices = new Stack<Matrix4x4>();
        static Matrix4x4 modelview = Matrix4x4.identity;
        static Color current = UnityEngine.Color.white;

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1.0f) { }

        public static void PushMatrix() { matrices.Push(modelview); }

        public static void PopMatrix()
        {
            if (matrices.Count > 0) modelview = matrices.Pop();
        }

        public static void MultMatrix(Matrix4x4 m) { modelview = modelview * m; }

        public static void Begin(int mode) { }

        public static void Color(Color c) { current = c; }

        public static void Vertex(Vector3 v) { }

        public static void End() { }
    }
}
