/*
 * Builds light probe positions from the scene when the Create context-menu item runs. It gathers
 * static renderers and baked lights, grows an octree of Node objects from this object's position,
 * and writes the resulting points into the LightProbeGroup on the same GameObject, made relative
 * to transform.position. Each Node samples four points on its horizontal mid-plane and records
 * which renderers overlap it and which spot lights reach it. A Node subdivides only while some
 * sampling point has any of them. Positions then walks the tree, replacing a uniform quartet of
 * leaf children with a single probe and otherwise recursing, and the same tree is drawn as gizmos
 * while the object is selected.
 */
using System.Linq;
using UnityEngine;

namespace Galvezo
{
    public class LightProbePlacer : MonoBehaviour
    {
        /// <summary>
        /// Subdivision stops once half a node's size would no longer exceed this value. With length
        /// 10 and minSize 1 the node sizes run 10, 5, 2.5, 1.25, and 1.25 is a leaf because 0.625
        /// is not above 1.
        /// </summary>
        [SerializeField]
        private float minSize = 1.0f;

        /// <summary>
        /// Edge length of the root cube, centered on this object's position.
        /// </summary>
        [SerializeField]
        private float length = 10.0f;

        /// <summary>
        /// Tree built by the last Create. It is a private field without SerializeField, so Unity
        /// does not serialize it, and the gizmos fall back to the plain cube whenever it is null.
        /// </summary>
        private Node root;

        [ContextMenu("Create")]
        void Create()
        {
            // One snapshot of the scene is shared by every node, so all nodes test against the
            // same renderer and light arrays.
            Data data = new Data();

            // Only renderers on GameObjects flagged static count as occluders and as reasons to
            // subdivide.
            data.renderers = FindObjectsOfType<Renderer>()
                .Where(x => x.gameObject.isStatic)
                .ToArray();

            // Lights are kept only when their baking output reports them as baked.
            data.lights = FindObjectsOfType<Light>()
                .Where(x => x.bakingOutput.isBaked)
                .ToArray();

            // The Node constructor recurses, so the whole tree is built and evaluated here before
            // any probe position is written.
            root = new Node(transform.position, length, minSize, data);

            // Needs a LightProbeGroup on this GameObject; without one, group is null and the
            // assignment below throws a NullReferenceException.
            LightProbeGroup group = GetComponent<LightProbeGroup>();
            // Only transform.position is subtracted from each world point to turn it into a
            // position relative to this object.
            group.probePositions = root.Positions()
                .Select(x => x - transform.position).ToArray();
        }

        [ContextMenu("Clear")]
        void Clear()
        {
            // Drops the tree only; the probe positions already written to the LightProbeGroup stay
            // as they are.
            root = null;
        }

        private void OnDrawGizmosSelected()
        {
            // Before Create or after Clear, only the intended root volume is shown as a blue wire
            // cube.
            if (root == null)
            {
                Gizmos.color = Color.blue;
                Gizmos.DrawWireCube(transform.position, new Vector3(length, length, length));
                return;
            }

            root.DrawBounds();
        }

        /// <summary>
        /// Scene snapshot handed to every node's constructor down the whole tree.
        /// </summary>
        public class Data
        {
            public Renderer[] renderers;
            public Light[] lights;
        }

        /// <summary>
        /// Per-point result of a node's scene test: the renderers overlapping the node, the spot
        /// lights in range, and whether any check found the point shadowed.
        /// </summary>
        public class SamplingPoint
        {
            public Vector3 point;
            public bool inShadow = false;
            public System.Collections.Generic.List<Renderer> renderers = new System.Collections.Generic.List<Renderer>();
            public System.Collections.Generic.List<Light> lights = new System.Collections.Generic.List<Light>();

            /// <summary>
            /// A point with any overlapping renderer or in-range spot light makes its node
            /// subdivide. Directional lights never land in the lights list, so they cannot trigger
            /// subdivision on their own.
            /// </summary>
            public bool IsImportantPoint()
            {
                return renderers.Count > 0 || lights.Count > 0;
            }

            /// <summary>
            /// Compares by content rather than identity. Shadow flags must match, list counts must
            /// match, and every renderer and light of this point must occur in the other's list, in
            /// any order. Positions relies on this to decide whether neighbouring leaves can share
            /// one probe.
            /// </summary>
            public bool Equals(SamplingPoint sp)
            {
                if (inShadow != sp.inShadow)
                    return false;

                if (renderers.Count() != sp.renderers.Count())
                    return false;

                if (renderers.Any(x => !sp.renderers.Any(y => y == x)))
                    return false;

                if (lights.Count() != sp.lights.Count())
                    return false;

                if (lights.Any(x => !sp.lights.Any(y => y == x)))
                    return false;

                return true;
            }
        }

        // 
        // +-------+-------+
        // | 0 : 1 | 2 : 3 |
        // |...............|
        // | 4 : 5 | 6 : 7 |
        // +-------+-------+
        //
        public class Node
        {
            /// <summary>
            /// World-space cube of this node, used for the renderer overlap test, for gizmos and
            /// for probe placement.
            /// </summary>
            private Bounds bounds;
            /// <summary>
            /// Eight children in the order drawn above, upper layer 0 to 3 and lower layer 4 to 7,
            /// or null for a leaf.
            /// </summary>
            private Node[] children;
            private float minSize;
            /// <summary>
            /// Always four entries, filled in the constructor before children are built.
            /// </summary>
            private SamplingPoint[] samplingPoints;

            public Node(Vector3 center, float size, float minSize, Data data)
            {
                this.minSize = minSize;
                bounds = new Bounds(center, new Vector3(size, size, size));
                // Sampling has to run before child creation, because CreateChildren decides from
                // the sampling points whether to subdivide.
                CreateSamplingPoints(center, size, data);
                CreateChildren(center, size, data);
            }

            private void CreateSamplingPoints(Vector3 center, float size, Data data)
            {
                // Points sit a quarter of the size from the center in x and z, at the center's
                // height. For size 10 at the origin they are (±2.5, 0, ±2.5), the centers of the
                // four quadrants seen from above.
                float tmp = size / 4;
                samplingPoints = new SamplingPoint[]
                {
                    new SamplingPoint{point = center + new Vector3(tmp, 0, tmp)},
                    new SamplingPoint{point = center + new Vector3(-tmp, 0, tmp)},
                    new SamplingPoint{point = center + new Vector3(tmp, 0, -tmp)},
                    new SamplingPoint{point = center + new Vector3(-tmp, 0, -tmp)}
                };

                // BoundingBox との重なりチェック
                var renderers = data.renderers.Where(x => x.bounds.Intersects(bounds) && !x.bounds.Include(bounds)).ToList();
                // All four points receive the same renderer list, computed once against the node's
                // whole bounds: renderers whose bounds intersect the node and for which
                // x.bounds.Include(bounds) is false.
                foreach (var sp in samplingPoints)
                {
                    // Renderer のチェック
                    sp.renderers.AddRange(renderers);

                    // Light のチェック
                    foreach (var light in data.lights)
                    {
                        // Directional Light の場合
                        if (light.type == LightType.Directional)
                        {
                            // The ray runs from the point against the light's forward direction,
                            // toward where the light comes from. A hit on the bounds of any static
                            // renderer in the scene marks the point shadowed, and the directional
                            // light itself is not recorded.
                            Ray ray = new Ray(sp.point, -light.transform.forward);
                            if (data.renderers.Any(x => x.bounds.IntersectRay(ray)))
                            {
                                sp.inShadow = true;
                            }
                            continue;
                        }

                        // Spot Light の場合 
                        // サンプリングポイントから Light 方向に Ray を飛ばし、先にライトレンジ内で Renderer に衝突するかどうか
                        //  - 光が当たるポイントをサンプリングすべきなので向きを無視している
                        if (light.type == LightType.Spot)
                        {
                            // This is the vector from the node center to the light, not from the
                            // sampling point. Its length decides the range test, so all four
                            // points of a node agree on which spot lights are in range.
                            Vector3 position = light.transform.position - center;

                            // A light at or beyond its range from the node center is skipped
                            // entirely, so it neither marks shadow nor makes the point important.
                            if (position.magnitude >= light.range)
                                continue;

                            // Recorded before the shadow test, so the point counts as important
                            // whether or not it ends up shadowed.
                            sp.lights.Add(light);

                            float distance = 0.0f;
                            // The ray starts at the sampling point but uses the center-to-light
                            // direction; the spot light's cone and facing are not considered.
                            Ray ray = new Ray(sp.point, position);
                            // Any stops at the first renderer in array order whose bounds the ray
                            // hits, so distance is that renderer's hit distance, not necessarily
                            // the nearest one.
                            var hit = data.renderers.Any(x => x.bounds.IntersectRay(ray, out distance));
                            bool inRange = position.magnitude <= distance;
                            // The point is shadowed when a renderer is hit closer than the
                            // center-to-light distance. With the light 4 units away and a hit at
                            // 3, inRange is false and the point is shadowed; a hit at 5 lies
                            // beyond the light and is ignored.
                            if (hit && !inRange)
                            {
                                sp.inShadow = true;
                            }

                            continue;
                        }
                    }
                }
            }

            private void CreateChildren(Vector3 center, float size, Data data)
            {
                // Subdivision needs at least one important sampling point and a child size
                // strictly above minSize.
                if (samplingPoints.Any(x => x.IsImportantPoint()))
                {
                    float tmp = size / 2;

                    if (tmp > minSize)
                        children = CreateChildren(center, tmp, minSize, data);
                }
            }

            /// <summary>
            /// Receives the child size and offsets each child by half of it, a quarter of the
            /// parent's size. A parent of size 10 at the origin gets children of size 5 centered at
            /// (±2.5, ±2.5, ±2.5).
            /// </summary>
            private Node[] CreateChildren(Vector3 center, float size, float minSize, Data data)
            {
                float tmp = size / 2;
                return new Node[]
                {
                    new Node(center + new Vector3(-tmp, tmp, -tmp), size, minSize, data),
                    new Node(center + new Vector3(tmp, tmp, -tmp), size, minSize, data),
                    new Node(center + new Vector3(-tmp, tmp, tmp), size, minSize, data),
                    new Node(center + new Vector3(tmp, tmp, tmp), size, minSize, data),
                    new Node(center + new Vector3(-tmp, -tmp, -tmp), size, minSize, data),
                    new Node(center + new Vector3(tmp, -tmp, -tmp), size, minSize, data),
                    new Node(center + new Vector3(-tmp, -tmp, tmp), size, minSize, data),
                    new Node(center + new Vector3(tmp, -tmp, tmp), size, minSize, data)
                };
            }

            public void DrawBounds(int depth = 0)
            {
                // Integer division: depths 0 to 6 give d = 0 and draw blue, depths 7 to 13 give d
                // = 1 and draw red.
                int d = (depth / 7);
                Gizmos.color = new Color(d, 0, 1 - d);
                Gizmos.DrawWireCube(bounds.center, bounds.size);

                // Recursion ends at leaves, whose children stay null.
                if (children == null)
                    return;

                foreach (var node in children)
                {
                    node.DrawBounds(depth + 1);
                }
            }

            /// <summary>
            /// Returns world-space probe points for this subtree, handling the upper and lower
            /// layers of children separately.
            /// </summary>
            public System.Collections.Generic.List<Vector3> Positions()
            {
                var positions = new System.Collections.Generic.List<Vector3>();
                
                // 子 Node を持つ場合、そのまま再帰的に繰り返す
                if (children != null)
                {
                    // 上段4つの Node の各サンプリングを確認し、均質なものはまとめる
                    if (Equals(children[0], children[1], children[2], children[3]))
                    {
                        // bounds.center + (0, bounds.size.y / 4, 0) を基準にする。
                        var position = bounds.center + new Vector3(0, bounds.size.y / 4, 0);
                        //  - そしてまたこの位置が安全である場所を算出して結果に格納する
                        position = CalcSafePosition(position, new Vector3(bounds.size.x, bounds.size.y / 2, bounds.size.z));
                        // CalcSafePosition here tests corners against this parent node's recorded
                        // renderers, using the footprint of the upper half. For size 10 at the
                        // origin the base is (0, 2.5, 0) and the corners are (±5, 2.5, ±5).
                        positions.Add(position);
                    }
                    else
                    {
                        // If any upper child has its own children or differs from the others,
                        // every upper child contributes its own points, so one layer can yield
                        // many probes.
                        positions.AddRange(children[0].Positions());
                        positions.AddRange(children[1].Positions());
                        positions.AddRange(children[2].Positions());
                        positions.AddRange(children[3].Positions());
                    }
                    
                    // 下段4つの Node の各サンプリングを確認し、均質なものはまとめる
                    if (Equals(children[4], children[5], children[6], children[7]))
                    {
                        // bounds.center - (0, bounds.size.y / 4, 0) を基準にする。
                        var position = bounds.center - new Vector3(0, bounds.size.y / 4, 0);
                        //  - そしてまたこの位置が安全である場所を算出して結果に格納する
                        position = CalcSafePosition(position, new Vector3(bounds.size.x, bounds.size.y / 2, bounds.size.z));
                        positions.Add(position);
                    }
                    else
                    {
                        positions.AddRange(children[4].Positions());
                        positions.AddRange(children[5].Positions());
                        positions.AddRange(children[6].Positions());
                        positions.AddRange(children[7].Positions());
                    }

                    return positions;
                }

                // 子 Node を持たない場合、Renderer に含まれないサンプリングポイントの平均を安全な場所とする。
                var position2 = CalcSafePosition();
                // A leaf always yields exactly one probe.
                positions.Add(position2);
                return positions;
            }

            /// <summary>
            /// Takes the four corners of a horizontal rectangle of size.x by size.z centered on
            /// position and keeps those outside every renderer bounds recorded by this node's
            /// sampling points. It returns the average of the kept corners, or position unchanged
            /// when all four are blocked. With corners (±5, 2.5, ±5) and only (5, 2.5, 5) blocked,
            /// the result is the mean of the other three, (-5/3, 2.5, -5/3).
            /// </summary>
            private Vector3 CalcSafePosition(Vector3 position, Vector3 size)
            {
                Vector3[] corners = new Vector3[]
                {
                    position + new Vector3(size.x, 0, size.z) / 2,
                    position + new Vector3(-size.x, 0, size.z) / 2,
                    position + new Vector3(size.x, 0, -size.z) / 2,
                    position + new Vector3(-size.x, 0, -size.z) / 2
                };

                var safePositions = corners.Where(x =>
                {
                    return samplingPoints.All(y => !y.renderers.Any(z => z.bounds.Contains(x)));
                }).ToArray();

                if (safePositions.Length == 0)
                    return position;

                Vector3 vec = Vector3.zero;
                foreach (var v in safePositions)
                {
                    vec += v;
                }
                return vec / safePositions.Length;
            }
            
            /// <summary>
            /// Leaf variant: averages the sampling points that lie outside all of their own
            /// renderers' bounds. It falls back to the node center when every point is inside one.
            /// </summary>
            private Vector3 CalcSafePosition()
            {
                var safePositions = samplingPoints.Where(x =>
                {
                    return x.renderers.All(y => !y.bounds.Contains(x.point));
                }).ToArray();

                if (safePositions.Length == 0)
                    return bounds.center;

                Vector3 vec = Vector3.zero;
                foreach (var v in safePositions)
                {
                    vec += v.point;
                }
                return vec / safePositions.Length;
            }

            // 子 4 つを引数にもらい、すべてが均質なら true を返す
            private bool Equals(Node a, Node b, Node c, Node d)
            {
                // Only quartets of leaves can merge, and then the sample comparisons a-b, a-c,
                // a-d, b-c and c-d must all hold.
                return a.children == null &&
                    b.children == null &&
                    c.children == null &&
                    d.children == null &&
                    a.Equals(b) &&
                    a.Equals(c) &&
                    a.Equals(d) &&
                    b.Equals(c) &&
                    c.Equals(d);
            }

            // 各サンプリングポイントの情報が均質なら true を返す
            private bool Equals(Node node)
            {
                // 要素ごとに比較して 一個でも違ったら false
                return samplingPoints[0].Equals(node.samplingPoints[0]) &&
                samplingPoints[1].Equals(node.samplingPoints[1]) &&
                samplingPoints[2].Equals(node.samplingPoints[2]) &&
                samplingPoints[3].Equals(node.samplingPoints[3]);
            }
        }
    }
}
