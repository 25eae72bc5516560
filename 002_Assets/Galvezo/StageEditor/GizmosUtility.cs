/*
 * Static helpers that build gizmo shapes out of Gizmos.DrawLine calls, mostly laid out on the XZ
 * plane. Polygons are built on polylines, and triangles and quadrilaterals add hatch lines as a
 * fill. Arcs feed circles, rings, cones, cylinders and the portal. Arrows are put together from
 * triangles, using Rotate90 for their width. Everything draws with the current Gizmos color and
 * matrix, so these helpers belong inside a gizmo drawing callback such as OnDrawGizmos.
 */
using UnityEngine;

namespace Galvezo
{
    namespace StageEditor
    {
        /// <summary>
        /// Gizmoを組み合わせた図形を表示するクラス
        /// </summary>
        public class GizmosUtility
        {
            /// <summary>
            /// 矢印頭部の最大サイズ
            /// </summary>
            private readonly static float ArrowTipSizeMax = 3.0f;

            /// <summary>
            /// 矢印頭部の長さと矢印の全長から頭部のサイズを求めるのに使う比率
            /// </summary>
            private readonly static float TipArrowRatio = 0.3f;

            /// <summary>
            /// 描画する最小間隔
            /// </summary>
            private readonly static float MinimumDistance = 0.1f;

            /// <summary>
            /// 複数の点を結んだ線を描画する
            /// </summary>
            /// <param name="points">線を引く場所</param>
            public static void DrawPolyLine(params Vector3[] points)
            {
                // 点が2つ未満の時は線は引けない
                if (points.Length < 2) return;

                // n points give n − 1 segments, and the last point is not joined back to the
                // first.
                for (int i = 0; i < points.Length - 1; i++)
                {
                    Gizmos.DrawLine(points[i], points[i + 1]);
                }
            }

            /// <summary>
            /// 多角形を描画する
            /// </summary>
            /// <param name="points"></param>
            public static void DrawPolygon(params Vector3[] points)
            {
                // 点が三つ未満の時は多角形は引けない
                if (points.Length < 3) return;

                // 最後の点と最初の点をつなぐ
                DrawPolyLine(points);
                // The closing edge from the last point to the first turns the polyline into an
                // outline.
                Gizmos.DrawLine(points[points.Length - 1], points[0]);
            }

            /// <summary>
            /// 三角形を描画する
            /// </summary>
            /// <param name="p0">一点目</param>
            /// <param name="p1">二点目</param>
            /// <param name="p2">三点目</param>
            /// <param name="filled">塗りつぶすかどうか</param>
            public static void DrawTriangle(Vector3 p0, Vector3 p1, Vector3 p2, bool filled = false)
            {
                // 描画する線
                var points = new Vector3[] { p0, p1, p2 };
                // The outline is drawn first, and the hatch lines below add the fill.
                DrawPolygon(points);

                // 塗りつぶしをする場合は横線の間隔を細かくする
                float width = filled ? MinimumDistance : (5.0f * MinimumDistance);

                Vector3 vec01 = p1 - p0;
                Vector3 vec02 = p2 - p0;
                // The line count comes from the shorter of the two edges leaving p0. For example,
                // edges of 1.2 and 2.0 with the unfilled spacing of 0.5 give 2 lines. An edge
                // shorter than the spacing gives 0, and no hatching is drawn.
                int count = Mathf.FloorToInt(Mathf.Min(vec01.magnitude, vec02.magnitude) / width);

                // Line i joins the points (i+1)/count of the way along p0→p1 and p0→p2. The last
                // one lies on the edge p1–p2.
                vec01 /= count;
                vec02 /= count;

                Vector3 start01 = p0;
                Vector3 start02 = p0;

                for (int i = 0; i < count; i++)
                {
                    start01 += vec01;
                    start02 += vec02;
                    Gizmos.DrawLine(start01, start02);
                }
            }

            /// <summary>
            /// 四角形を描画する
            /// </summary>
            /// <param name="p0">一点目</param>
            /// <param name="p1">二点目</param>
            /// <param name="p2">三点目</param>
            /// <param name="p3">四点目</param>
            /// <param name="filled">塗りつぶすかどうか</param>
            public static void DrawQuadrilateral(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, bool filled = false)
            {
                // 描画する線
                var points = new Vector3[] { p0, p1, p2, p3 };
                DrawPolygon(points);

                // 塗りつぶしをする場合は横線の間隔を細かくする
                float width = filled ? MinimumDistance : (5.0f * MinimumDistance);

                Vector3 vec01 = p1 - p0;
                Vector3 vec32 = p2 - p3;
                // This count uses the longer of the edges p0→p1 and p3→p2, truncated. For example,
                // lengths 2.0 and 1.0 with the filled spacing 0.1 give 20 lines.
                int count = (int)(Mathf.Max(vec01.magnitude, vec32.magnitude) / width);

                // Each line joins matching fractions of those two opposite edges, sweeping from
                // the p0–p3 side to the p1–p2 side.
                vec01 /= count;
                vec32 /= count;

                Vector3 start01 = p0;
                Vector3 start32 = p3;

                for (int i = 0; i < count; i++)
                {
                    start01 += vec01;
                    start32 += vec32;
                    Gizmos.DrawLine(start01, start32);
                }
            }
        
            /// <summary>
            /// 四角形を描画する
            /// </summary>
            /// <param name="center">中心</param>
            /// <param name="width">幅</param>
            /// <param name="height">高さ</param>
            /// <param name="filled">塗りつぶすかどうか</param>
            public static void DrawRectangle(Vector3 center, float width, float height, bool filled = false)
            {
                // The corners run clockwise seen from above, starting at the front-left. With the
                // center at the origin, width 2 and height 4, they are (−1,0,2), (1,0,2), (1,0,−2)
                // and (−1,0,−2), all at the center's y.
                Vector3 p0 = center + Vector3.forward * height / 2.0f + Vector3.left * width / 2.0f;
                Vector3 p1 = p0 + Vector3.right * width;
                Vector3 p2 = p1 + Vector3.back * height;
                Vector3 p3 = p2 + Vector3.left * width;

                DrawQuadrilateral(p0, p1, p2, p3, filled);
            }
        
            /// <summary>
            /// 指定した角押しの弧を描画する。360度で完全な円が引ける
            /// </summary>
            /// <param name="center">中心</param>
            /// <param name="radius">半径</param>
            /// <param name="startAngle">開始角度</param>
            /// <param name="endAngle">終了角度</param>
            /// <param name="segments">点の数</param>
            public static void DrawArc(Vector3 center, float radius, float startAngle, float endAngle, int segments = 16)
            {
                // The angles are in radians, as Mathf.Cos needs. For example, 0 to π with 4
                // segments steps π/4.
                float rad  = (endAngle - startAngle) / (float)segments;

                // Points lie on the XZ plane at the center's height. Angle 0 points along +x and
                // angles grow toward +z.
                Vector3 prev = center;
                prev.x += Mathf.Cos(startAngle) * radius;
                prev.z += Mathf.Sin(startAngle) * radius;

                // segments + 1 points are visited, both ends included, so 0 to 2π closes the
                // circle.
                for (int i = 1; i <= segments; i++)
                {
                    Vector3 next = center;
                    next.x += Mathf.Cos(startAngle + i * rad) * radius;
                    next.z += Mathf.Sin(startAngle + i * rad) * radius;

                    Gizmos.DrawLine(prev, next);
                    prev = next;
                }
            }

            /// <summary>
            /// 円を描画する
            /// </summary>
            /// <param name="center">中心</param>
            /// <param name="radius">半径</param>
            public static void DrawCircle(Vector3 center, float radius, int segmentCount = 16)
            {
                DrawArc(center, radius, 0.0f, 2.0f * Mathf.PI, segmentCount);
            }

            /// <summary>
            /// 同心円を描画する
            /// </summary>
            /// <param name="center">中心</param>
            /// <param name="radius">半径</param>
            /// <param name="innerRadius">更に内側に円を描く場合の内径</param>
            public static void DrawRing(Vector3 center, float radius, float innerRadius, int segmentCount = 16)
            {
                // Circles are drawn from innerRadius outward in steps of 0.1 while they do not
                // exceed radius. From 0.8 to 1.0 that is 0.8, 0.9 and possibly 1.0, depending on
                // the float sum. An innerRadius above radius draws nothing.
                while (innerRadius <= radius)
                {
                    DrawCircle(center, innerRadius, segmentCount);
                    innerRadius += MinimumDistance;
                }
            }
        
            /// <summary>
            /// 矢印の描画
            /// </summary>
            /// <param name="from">始点</param>
            /// <param name="to">終点</param>
            /// <param name="filled">塗りつぶすかどうか</param>
            public static void DrawArrow(Vector3 from, Vector3 to, bool filled = false)
            {
                // A zero-length arrow is skipped, which also avoids normalizing a zero vector.
                if (from == to) return;

                var direction = to - from;
                var dirNormalized = direction.normalized;
                // Rotate90 keeps y, so the arrow's width is laid out for arrows lying in the XZ
                // plane.
                var rightVector = Rotate90(dirNormalized, true);

                float length = direction.magnitude;

                // 矢尻の長さ(大きくなりすぎないように適度な大きさとする)
                float tipSize = Mathf.Min(ArrowTipSizeMax, length * TipArrowRatio);

                // 矢尻の始まり
                var scalarTip = to - dirNormalized * tipSize;

                // The shaft is a thin triangle from the start to a base tipSize/3 wide, and the
                // head is a triangle from the end to a base tipSize wide. For a length of 5 these
                // are 0.5 and 1.5.
                DrawTriangle(from, scalarTip + rightVector * tipSize / 6.0f, scalarTip - rightVector * tipSize / 6.0f, filled);
                DrawTriangle(to, scalarTip + rightVector * tipSize / 2.0f, scalarTip - rightVector * tipSize / 2.0f, filled);
            }
        
            /// <summary>
            /// 円錐を描画する
            /// </summary>
            /// <param name="origin">中心</param>
            /// <param name="height">高さ</param>
            /// <param name="radius">半径</param>
            /// <param name="direction">向き</param>
            /// <param name="circleCount">円の数</param>
            /// <param name="segmentCount">各円の点の数</param>
            public static void DrawCone(Vector3 origin, float height, float radius, Vector3 direction, int circleCount = 16, int segmentCount = 16)
            {
                // 描画する間隔が細かすぎる場合は間隔を広げる
                float h = height / (float)circleCount;
                // When layers would be closer than 0.1, the spacing is fixed at 0.1 and fewer
                // circles are drawn. Height 1 with 16 circles gives 0.0625, which becomes 0.1 with
                // 10 circles.
                if (h < MinimumDistance)
                {
                    h = MinimumDistance;
                    circleCount = (int)(height / h);
                }

                // The radius shrinks linearly, so the last circle still has radius delta and the
                // apex itself is not drawn.
                float delta = radius / (float)circleCount;

                for (int i = 0; i < circleCount; i++)
                {
                    // direction is not normalized, so its length also scales the spacing between
                    // layers.
                    DrawCircle(origin + i * h * direction, radius - delta * i, segmentCount);
                }
            }
        
            /// <summary>
            /// ポータル用の円錐を描画する
            /// </summary>
            /// <param name="origin">中心</param>
            /// <param name="time">時間(0~1)</param>
            /// <param name="height">高さ</param>
            /// <param name="radius">半径</param>
            /// <param name="circleCount">円の数</param>
            /// <param name="segmentCount">各円の点の数</param>
            public static void DrawPortal(Vector3 origin, float time, float height = 2.0f, float radius = 1.0f, int circleCount = 24, int segmentCount = 12)
            {
                // 描画する間隔が細かすぎる場合は間隔を広げる
                float h = height / (float)circleCount;
                // With the defaults, height 2 and 24 circles give 0.083, which becomes 0.1 with 20
                // circles. DrawCone then gets the same spacing back.
                if (height / (float)circleCount < MinimumDistance)
                {
                    h = MinimumDistance;
                    circleCount = (int)(height / h);
                }

                // The base sits height − h × time above the origin and the cone points down. As
                // time runs from 0 to 1 it sinks by one layer spacing, so repeating time cycles
                // the layers.
                DrawCone(origin + (height - h * time) * Vector3.up, height, radius, Vector3.down, circleCount, segmentCount);
            }
        
            /// <summary>
            /// 円柱を描画する
            /// </summary>
            /// <param name="center">中心</param>
            /// <param name="height">高さ</param>
            /// <param name="radius">半径</param>
            /// <param name="circleCount">円の数</param>
            /// <param name="segmentCount">各円の点の数</param>
            public static void DrawCilinder(Vector3 center, float height, float radius, int circleCount = 16, int segmentCount = 16)
            {
                // 描画する間隔が細かすぎる場合は間隔を広げる
                float h = height / (float)circleCount;
                if (h < MinimumDistance)
                {
                    h = MinimumDistance;
                    circleCount = (int)(height / h);
                }

                for (int i = 0; i < circleCount; i++)
                {
                    // Circles are stacked upward from center. The top one is at h × (count − 1),
                    // one step below the full height.
                    DrawCircle(center + h * i * Vector3.up, radius, segmentCount);
                }
            }
        
            /// <summary>
            /// 方向を描画する
            /// </summary>
            /// <param name="position">起点となる場所</param>
            /// <param name="angle">方向</param>
            /// <param name="size">大きさ</param>
            public static void DrawDirection(Vector3 position, float angle, float size = 2.0f)
            {
                // 方向ベクトルの計算
                Vector3 dir = new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle));
                Vector3 vec = Rotate90(dir, false);

                // A filled triangle whose tip is size ahead and whose base half-width is size ×
                // 0.25.
                DrawTriangle(position + dir * size, position + vec * size * 0.25f, position - vec * size * 0.25f, true);
            }

            /// <summary>
            /// 回転を表示する
            /// </summary>
            /// <param name="position">起点となる場所</param>
            /// <param name="rotation">回転</param>
            /// <param name="size">大きさ</param>
            public static void DrawDirection(Vector3 position, Quaternion rotation, float size = 2.0f)
            {
                // −Vector3.back equals Vector3.forward, so this is the rotation's local forward
                // direction.
                Vector3 forward = rotation * -Vector3.back;

                DrawTriangle(position + forward * size,
                            position + rotation * (Vector3.left * size * 0.25f),
                            position + rotation * (Vector3.right * size * 0.25f), true);
            }
        
            /// <summary>
            /// 矢印の描画
            /// </summary>
            /// <param name="startPoint"></param>
            /// <param name="endPoint"></param>
            public static void DrawDoubleArrow(Vector3 startPoint, Vector3 endPoint, bool filled = false)
            {
                if (startPoint == endPoint) return;

                var direction     = endPoint - startPoint;
                var dirNormalized = direction.normalized;
                var rightVector   = Rotate90(dirNormalized, true);

                float length = direction.magnitude;

                // 矢尻の長さ(大きくなりすぎないように適度な大きさとする)
                float tipSize = Mathf.Min(ArrowTipSizeMax, length * TipArrowRatio);

                // 軸の長さ
                float tipLength = length - 2.0f * tipSize;

                // それぞれの矢尻の始点
                Vector3 scalarTip01 = startPoint + dirNormalized * tipSize;
                Vector3 scalarTip02 = scalarTip01 + dirNormalized * tipLength;

                // A head at the start, with a base tipSize wide at scalarTip01.
                DrawTriangle(startPoint, scalarTip01 + rightVector * tipSize / 2.0f, scalarTip01 - rightVector * tipSize / 2.0f, filled);
                // Together with the next line, this covers the shaft as a strip tipSize/3 wide,
                // split into two triangles.
                DrawTriangle(scalarTip01 + rightVector * tipSize / 6.0f, scalarTip02 + rightVector * tipSize / 6.0f, scalarTip02 - rightVector * tipSize / 6.0f, filled);
                DrawTriangle(scalarTip02 - rightVector * tipSize / 6.0f, scalarTip01 - rightVector * tipSize / 6.0f, scalarTip01 + rightVector * tipSize / 6.0f, filled);
                // A head at the end, mirroring the one at the start.
                DrawTriangle(endPoint, scalarTip02 + rightVector * tipSize / 2.0f, scalarTip02 - rightVector * tipSize / 2.0f, filled);
            }
        
            /// <summary>
            /// カメラ面に背を向けたテクスチャを表示する
            /// </summary>
            /// <param name="position">表示する場所</param>
            /// <param name="iconName">テクスチャ名</param>
            public static void DrawIcon(Vector3 position, string iconName, int priority = 0)
            {
                // カメラ面からのオフセットを加える position
                var dir = position - UnityEngine.Camera.current.transform.position;

                // The icon is pulled toward the camera by priority units, so higher values draw in
                // front of nearby icons. Camera.current is the camera drawing the gizmos.
                Gizmos.DrawIcon(position - dir.normalized * priority, iconName, false);
            }
        
            /// <summary>
            /// 角度の範囲を指定する矢印
            /// </summary>
            /// <param name="position">表示する場所</param>
            /// <param name="min">最小の角度</param>
            /// <param name="max">最大の角度</param>
            public static void DrawAngleRange(Vector3 position, float minAngle, float maxAngle, float radius = 0.1f)
            {
                // π − angle mirrors the arc across the z axis: x is negated and z is kept.
                minAngle = Mathf.PI - minAngle;
                maxAngle = Mathf.PI - maxAngle;
            
                DrawArc(position, radius, minAngle, maxAngle);
            }
        
            /// <summary>
            /// xz平面上のベクトルをy軸回りに90°回転する
            /// </summary>
            /// <param name="vector">回転するベクトル</param>
            /// <param name="ccw">反時計回りに回転するかどうか</param>
            /// <returns>回転したベクトル</returns>
            private static Vector3 Rotate90(Vector3 vector, bool ccw = false)
            {
                Vector3 result;
                // With ccw, (x, z) becomes (−z, x), so (1,0,0) turns into (0,0,1). Without it, (x,
                // z) becomes (z, −x). y is copied either way.
                result.x = ccw ? -vector.z : vector.z;
                result.y = vector.y;
                result.z = ccw ? vector.x : -vector.x;
                return result;
            }
        }
    }
}
