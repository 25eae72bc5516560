/*
 * Draws debug wireframe shapes with immediate-mode GL lines. Each public Draw method calls
 * GLBegin, which sets the shared material's pass, pushes the model matrix, multiplies in the given
 * matrix and starts GL.LINES in a colour. It then calls private helpers that only emit vertex
 * pairs, and closes with GLEnd, which pops the matrix. The helpers must therefore run between the
 * two calls. The Transform overloads draw in that transform's local space, while the identity ones
 * pass coordinates through unchanged.
 */
using UnityEngine;
namespace Galvezo.DebugCommand {
    public static class WireFrameDrawer {
        /// <summary>
        /// The arrow tip is a tenth of the arrow's length, but never more than 1. MinimumDistance
        /// is the hatch spacing for filled triangles; open ones use five times that.
        /// </summary>
        static readonly float ArrowTipSizeMax = 1f;
        static readonly float TipArrowRatio = 0.1f;
        static readonly float MinimumDistance = 0.1f;

        #region Private Properties
        private static Material material;

        /// <summary>
        /// Created on first use and reused. HideAndDontSave keeps it out of the hierarchy and out
        /// of saved scenes. Alpha blending, no culling and no depth writes let lines show
        /// translucent and from both sides.
        /// </summary>
        private static Material lineMaterial {
            get {
                if (material == null) {
                    // Unity has a built-in shader that is useful for drawing
                    // simple colored things.
                    Shader shader = Shader.Find("Hidden/Internal-Colored");
                    material = new Material(shader);
                    material.hideFlags = HideFlags.HideAndDontSave;
                    // Turn on alpha blending
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    // Turn backface culling off
                    material.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
                    // Turn off depth writes
                    material.SetInt("_ZWrite", 0);

                    material.color = Color.white;
                }
                return material;
            }
        }
        #endregion

        #region Private Functions
        static void GLBegin(Transform t) => GLBegin(t.localToWorldMatrix);
        static void GLBegin(Matrix4x4 matrix) => GLBegin(matrix, Color.green);

        static void GLBegin(Matrix4x4 matrix, Color color) {
            // The pass must be set before GL.Begin, and each GLBegin needs a matching GLEnd to pop
            // the matrix pushed here; green is the default colour.
            lineMaterial.SetPass(0);
            GL.PushMatrix();
            GL.MultMatrix(matrix);
            GL.Begin(GL.LINES);
            GL.Color(color);
        }
        static void GLEnd() {
            GL.End();
            GL.PopMatrix();
        }
        #endregion

        #region Primitive Functions
        public static void DrawLine(Vector3 start, Vector3 end) {
            GLBegin(Matrix4x4.identity);
            Line(start, end);
            GLEnd();
        }

        /// <summary>
        /// scale is a half-extent: corners sit at plus or minus scale in local space, so (1,1,1)
        /// draws a 2 by 2 by 2 box as twelve edges.
        /// </summary>
        public static void DrawCube(Transform transform, Vector3 scale) {
            GLBegin(transform);
            Vector3 position = Vector3.zero;
            float x = scale.x;
            float y = scale.y;
            float z = scale.z;
            Vector3 p0 = position + new Vector3(x, y, z);
            Vector3 p1 = position + new Vector3(x, y, -z);
            Vector3 p2 = position + new Vector3(-x, y, z);
            Vector3 p3 = position + new Vector3(-x, y, -z);
            Vector3 p4 = position + new Vector3(x, -y, z);
            Vector3 p5 = position + new Vector3(x, -y, -z);
            Vector3 p6 = position + new Vector3(-x, -y, z);
            Vector3 p7 = position + new Vector3(-x, -y, -z);
            Line(p0, p2);
            Line(p0, p1);
            Line(p2, p3);
            Line(p1, p3);
            Line(p0, p4);
            Line(p1, p5);
            Line(p2, p6);
            Line(p3, p7);
            Line(p4, p6);
            Line(p4, p5);
            Line(p6, p7);
            Line(p7, p5);
            GLEnd();
        }

        public static void DrawCapsule(Transform transfrom, float height, float radius, Vector3 center) {
            GLBegin(transfrom);
            // The capsule runs along local Y, shifted by center.y. p01 is a radius-long vector
            // toward the bottom, p001 is the halfway slerp between p01 and its opposite, and p002
            // is perpendicular to both.
            Vector3 p0 = Vector3.up * (height / 2.0f) + Vector3.up * center.y;
            Vector3 p1 = Vector3.down * (height / 2.0f) + Vector3.up * center.y;
            Vector3 p01 = (p1 - p0).normalized * radius;
            Vector3 p001 = Vector3.Slerp(p01, -p01, 0.5f);
            Vector3 p002 = Vector3.Cross(p01, p001).normalized * radius;
            // The cap centres sit height/2 minus radius from the middle, never less than 0; height
            // 2 and radius 0.5 puts them 0.5 above and below.
            float circleOffset = Mathf.Max(0, height * 0.5f - radius);
            Vector3 b = (p1 + p0) * 0.5f;
            p0 = b + (p0 - b).normalized * circleOffset;
            p1 = b + (p1 - b).normalized * circleOffset;
            Circle(p0, p01, radius);
            Circle(p1, -p01, radius);
            Line(p0 + p002, p1 + p002);
            Line(p0 - p002, p1 - p002);
            Line(p0 + p001, p1 + p001);
            Line(p0 - p001, p1 - p001);
            // Each pass adds one of 25 segments to eight quarter arcs, four per cap, running from
            // the side points toward that cap's pole.
            for (int n = 1; n < 26; n++) {
                Line(Vector3.Slerp(p002, -p01, n / 25.0f) + p0, Vector3.Slerp(p002, -p01, (n - 1) / 25.0f) + p0);
                Line(Vector3.Slerp(-p002, -p01, n / 25.0f) + p0, Vector3.Slerp(-p002, -p01, (n - 1) / 25.0f) + p0);
                Line(Vector3.Slerp(p001, -p01, n / 25.0f) + p0, Vector3.Slerp(p001, -p01, (n - 1) / 25.0f) + p0);
                Line(Vector3.Slerp(-p001, -p01, n / 25.0f) + p0, Vector3.Slerp(-p001, -p01, (n - 1) / 25.0f) + p0);
                Line(Vector3.Slerp(p002, p01, n / 25.0f) + p1, Vector3.Slerp(p002, p01, (n - 1) / 25.0f) + p1);
                Line(Vector3.Slerp(-p002, p01, n / 25.0f) + p1, Vector3.Slerp(-p002, p01, (n - 1) / 25.0f) + p1);
                Line(Vector3.Slerp(p001, p01, n / 25.0f) + p1, Vector3.Slerp(p001, p01, (n - 1) / 25.0f) + p1);
                Line(Vector3.Slerp(-p001, p01, n / 25.0f) + p1, Vector3.Slerp(-p001, p01, (n - 1) / 25.0f) + p1);
            }
            GLEnd();
        }
        #endregion

        #region Shape Functions
        public static void DrawArrow(Vector3 from, Vector3 to, bool filled = false) {
            // Equal points would give no direction, so nothing is drawn.
            if (from == to) return;
            GLBegin(Matrix4x4.identity);
            Vector3 between = to - from;
            Vector3 betweenN = between.normalized;
            // n lies across the arrow in the XZ plane. The shaft is a thin triangle whose base is
            // a third of the tip size wide, and the head is a full tip size wide; length 5 gives
            // tipSize 0.5, and any length of 10 or more gives 1.
            Vector3 n = Rotate90(betweenN, true);
            float distance = between.magnitude;
            float tipSize = Mathf.Min(ArrowTipSizeMax, distance * TipArrowRatio);
            Vector3 tipBase = to - betweenN * tipSize;
            Triangle(from, tipBase + n * tipSize / 6f, tipBase - n * tipSize / 6f, filled);
            Triangle(to, tipBase + n * tipSize / 2f, tipBase - n * tipSize / 2f, filled);
            GLEnd();
        }

        public static void DrawCircle(Vector3 center, float radius, Color color, int segmentCount = 16) {
            // The circle lies in the XZ plane around center, and a radius of zero or less draws
            // nothing.
            if (radius <= 0) return;
            GLBegin(Matrix4x4.identity, color);
            Arc(center, radius, 0, Mathf.PI * 2, segmentCount);
            GLEnd();
        }

        private static void DrawArc(Vector3 center, float radius, float startAngle, float endAngle, int segments = 16) {
            GLBegin(Matrix4x4.identity);
            Arc(center, radius, startAngle, endAngle, segments);
            GLEnd();
        }
        #endregion

        #region Draw Functions
        /// <summary>
        /// Draw a single line.
        /// </summary>
        /// <param name="start">Point to draw the line from.</param>
        /// <param name="end">Point to draw the line to.</param>
        private static void Line(Vector3 start, Vector3 end) {
            GL.Vertex(start);
            GL.Vertex(end);
        }

        /// <summary>
        /// Draw a solid polygon.
        /// </summary>
        /// <param name="points">Points to draw the lines with. Requires three or more points.</param>
        private static void Polygon(params Vector3[] points) {
            // The outline is closed by joining the last point back to the first.
            if (points.Length < 3) return;
            PolyLine(points);
            Line(points[points.Length - 1], points[0]);
        }

        /// <summary>
        /// Draw connected line segments.
        /// </summary>
        /// <param name="points">Points to draw the line with. Requires 2 or more points.</param>
        private static void PolyLine(params Vector3[] points) {
            if (points.Length < 2) return;
            for (int i = 0; i < points.Length - 1; i++)
                Line(points[i], points[i + 1]);
        }

        private static void Circle(Vector3 position, Vector3 up, float radius) {
            // The basis maps the unit circle in local XZ onto a circle of the given radius in the
            // plane perpendicular to up.
            Vector3 _up = up.normalized * radius;
            Vector3 _forward = Vector3.Slerp(_up, -_up, 0.5f);
            Vector3 _right = Vector3.Cross(_up, _forward).normalized * radius;

            Matrix4x4 matrix = new Matrix4x4();

            // Matrix4x4 indexing is column-major, so 0-2, 4-6 and 8-10 fill the first three
            // columns with right, up and forward, and the translation stays zero.
            matrix[0] = _right.x;
            matrix[1] = _right.y;
            matrix[2] = _right.z;

            matrix[4] = _up.x;
            matrix[5] = _up.y;
            matrix[6] = _up.z;

            matrix[8] = _forward.x;
            matrix[9] = _forward.y;
            matrix[10] = _forward.z;

            Vector3 _lastPoint = position + matrix.MultiplyPoint3x4(new Vector3(Mathf.Cos(0), 0, Mathf.Sin(0)));
            Vector3 _nextPoint = Vector3.zero;

            // 91 steps of 4 degrees cover 0 to 360 inclusive; the first segment starts and ends on
            // the same point.
            for (int i = 0; i < 91; i++) {
                _nextPoint.x = Mathf.Cos((i * 4) * Mathf.Deg2Rad);
                _nextPoint.z = Mathf.Sin((i * 4) * Mathf.Deg2Rad);
                _nextPoint.y = 0;

                _nextPoint = position + matrix.MultiplyPoint3x4(_nextPoint);

                Line(_lastPoint, _nextPoint);
                _lastPoint = _nextPoint;
            }
        }

        private static void Triangle(Vector3 p0, Vector3 p1, Vector3 p2, bool filled = false) {
            Polygon(p0, p1, p2);
            // The outline is hatched with lines parallel to p1-p2, stepping out from p0. count is
            // the shorter edge divided by the spacing, so edges 1 and 1.2 at spacing 0.5 give two
            // lines, one halfway and one on the far edge.
            float spacing = filled ? MinimumDistance : 5 * MinimumDistance;
            Vector3 s = p1 - p0;
            Vector3 t = p2 - p0;
            int count = Mathf.FloorToInt(Mathf.Min(s.magnitude, t.magnitude) / spacing);
            s /= count;
            t /= count;
            Vector3 from = p0;
            Vector3 to = p0;
            for (int i = 0; i < count; i++) {
                from += s;
                to += t;
                Line(from, to);
            }
        }

        private static void Arc(Vector3 center, float radius, float startAngle, float endAngle, int segments = 16) {
            // Angles are in radians in the XZ plane, so a full circle with 16 segments steps 22.5
            // degrees per chord.
            float angularDelta = (endAngle - startAngle) / segments;
            Vector3 from = center;
            from.x += Mathf.Cos(startAngle) * radius;
            from.z += Mathf.Sin(startAngle) * radius;
            for (int i = 1; i <= segments; i++) {
                Vector3 to = center;
                to.x += Mathf.Cos(startAngle + i * angularDelta) * radius;
                to.z += Mathf.Sin(startAngle + i * angularDelta) * radius;
                Line(from, to);
                from = to;
            }
        }
        #endregion

        #region Helper Functions
        private static Vector3 Rotate90(Vector3 vector, bool ccw = false) {
            Vector3 result;
            // A quarter turn about Y: counterclockwise maps (x,y,z) to (-z,y,x), turning (1,0,0)
            // into (0,0,1), and the other way maps it to (z,y,-x).
            result.x = ccw ? -vector.z : vector.z;
            result.y = vector.y;
            result.z = ccw ? vector.x : -vector.x;
            return result;
        }
        #endregion
    }
}
