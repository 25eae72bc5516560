/*
 * Works out how near and how far from the origin of a skill's local offsets its first action can
 * hit, and whether a skill heals, for use in auto-battle. SkillRange looks the skill up in the
 * locator and uses the first action's attack type to pick a hit area. The area is either swept
 * forward or static, and the rectangle and circle helpers reduce it to a (min, max) distance pair.
 * Every failure path yields (0, 0).
 */
namespace Galvezo.Scene.Action.AutoBattle
{
    using System;
    using Galvezo.Utility;
    using SolteRex;
    using System.Collections.Generic;
    using System.Linq;
    using UniRx;
    using UnityEngine;

    public static class SkillUtillity
    {
        /// <summary>
        /// An unknown ID counts as not healing; otherwise the result is true if any timeline
        /// action, not only the first, has the Heal category.
        /// </summary>
        public static bool IsHealSkill(SkillID id)
        {
            var setting = Singleton<Locator>.Instance.Skill.GetOrDefault(id);
            if (setting == null)
            {
                return false;
            }
            return setting.Timeline.Actions.Any(x => x.Category == SkillCategory.Heal);
        }

        /// <summary>
        /// Item1 is the nearest and Item2 the farthest distance from the offset origin on the X/Z
        /// plane, measured for the first timeline action only.
        /// </summary>
        public static Tuple<float, float> SkillRange(SkillID id)
        {
            var setting = Singleton<Locator>.Instance.Skill.GetOrDefault(id);
            if (setting == null)
            {
                return new Tuple<float, float>(0, 0);
            }
            var timeline = setting.Timeline;
            if (timeline.Actions.Length == 0)
            {
                return new Tuple<float, float>(0, 0);
            }

            var action = timeline.Actions[0];
            var attackType = action.AttackType;
            // Tackling and ballistic attacks sweep their hit shape forward along Z by their travel
            // length. HomingMover, or a null tackling direction, falls through to the static shape
            // below.
            if (attackType.Type == SkillAttackType.DirectTacklingMover)
            {
                // The tackling distance is read from the first straight movement of the second
                // direction entry.
                var tackling = timeline.Directions[1];
                if (tackling != null)
                {
                    var straight = tackling.StraightMovings[0];
                    return CalculateMovingSkillRange(attackType, action.OffsetX, action.OffsetZ, straight.Distance);
                }
            }
            else if (attackType.Type == SkillAttackType.HomingMover)
            {
            }
            else if (attackType is BallisticAttackType)
            {
                return CalculateMovingSkillRange(attackType, action.OffsetX, action.OffsetZ, (attackType as BallisticAttackType).Length);
            }

            var hitShape = attackType.HitShape;
            // A static rectangle is centred on the offset, extending HalfWidth along X and
            // HalfLength along Z.
            if (hitShape is SkillRectangleSetting)
            {
                var rectangle = hitShape as SkillRectangleSetting;
                var x1 = action.OffsetX - rectangle.HalfWidth;
                var x2 = action.OffsetX + rectangle.HalfWidth;
                var z1 = action.OffsetZ - rectangle.HalfLength;
                var z2 = action.OffsetZ + rectangle.HalfLength;
                return CalculateRectangleRange(x1, x2, z1, z2);
            }
            else if (hitShape is SkillCircleSetting)
            {
                var circle = hitShape as SkillCircleSetting;
                return CalculateCircleRange(new Vector2(action.OffsetX, action.OffsetZ), circle.Radius);
            }

            // Hit shapes other than rectangle and circle give (0, 0).
            return new Tuple<float, float>(0, 0);
        }

        /// <summary>
        /// Models the area the shape sweeps from offsetZ forward to offsetZ + length. A rectangle
        /// becomes one longer rectangle. A circle becomes a capsule, approximated as the rectangle
        /// between the first and last circle centres plus those two end circles, with min and max
        /// taken over all three. Example: offset (0, 0), radius 1 and length 5 give centres (0, 1)
        /// and (0, 4); the near circle covers the origin so min is 0, and the far circle gives max
        /// 4 + 1 = 5.
        /// </summary>
        private static Tuple<float, float> CalculateMovingSkillRange(SkillAttackTypeSetting attackType, float offsetX, float offsetZ, float length)
        {
            var hitShape = attackType.HitShape;
            switch (hitShape.Type)
            {
                case SkillHitShapeType.Rectangle:
                    var rectangle = hitShape as SkillRectangleSetting;
                    var rx1 = offsetX - rectangle.HalfWidth;
                    var rx2 = offsetX + rectangle.HalfWidth;
                    var rz1 = offsetZ;
                    var rz2 = offsetZ + length;
                    return CalculateRectangleRange(rx1, rx2, rz1, rz2);
                case SkillHitShapeType.Circle:
                    var circle = hitShape as SkillCircleSetting;
                    var center1 = new Vector2(offsetX, offsetZ + circle.Radius);
                    var center2 = new Vector2(offsetX, offsetZ + length - circle.Radius);
                    var cx1 = offsetX - circle.Radius;
                    var cx2 = offsetX + circle.Radius;
                    var cz1 = offsetZ + circle.Radius;
                    var cz2 = offsetZ + length - circle.Radius;
                    var range = CalculateRectangleRange(cx1, cx2, cz1, cz2);
                    var p1 = CalculateCircleRange(center1, circle.Radius);
                    var p2 = CalculateCircleRange(center2, circle.Radius);
                    var min = range.Item1;
                    var max = range.Item2;
                    min = p1.Item1 < min ? p1.Item1 : min;
                    min = p2.Item1 < min ? p2.Item1 : min;
                    max = p1.Item2 > max ? p1.Item2 : max;
                    max = p2.Item2 > max ? p2.Item2 : max;
                    return new Tuple<float, float>(min, max);
                default:
                    return new Tuple<float, float>(0, 0);
            }
        }

        /// <summary>
        /// Returns the distance from the origin to the nearest point of an axis-aligned rectangle,
        /// and to its farthest corner. The six corner pairs are sorted by length so the two
        /// diagonals come first; the other four pairs are the edges, and each is checked as a
        /// segment.
        /// </summary>
        private static Tuple<float, float> CalculateRectangleRange(float x1, float x2, float z1, float z2)
        {
            var points = new[]
            {
                new Vector2(x1, z1),
                new Vector2(x1, z2),
                new Vector2(x2, z1),
                new Vector2(x2, z2)
            };
            var vectors = new List<Tuple<Vector2, Vector2, float>>();

            // max starts at 0 so it ends as the largest corner magnitude.
            var max = 0f;
            for (var i = 0; i < 4; i++)
            {
                var ni = points[i].magnitude;
                max = max < ni ? ni : max;
                for (var j = i + 1; j < 4; j++)
                {
                    vectors.Add(new Tuple<Vector2, Vector2, float>(points[i], points[j], (points[i] - points[j]).magnitude));
                }
            }
            vectors = vectors.OrderByDescending(x => x.Item3).ToList();
            var min = float.MaxValue;
            var v = new Tuple<Vector2, Vector2>(vectors[0].Item1, vectors[0].Item2);

            // Opposite signs on both axes across a diagonal mean the origin lies strictly inside
            // the rectangle.
            if (v.Item1.x * v.Item2.x < 0)
            {
                // 矩形が原点を挟んで存在する場合　距離は０
                if (v.Item1.y * v.Item2.y < 0)
                {
                    return new Tuple<float, float>(0, max);
                }
            }

            // For each edge, dot projects the origin onto the edge direction starting from 'from'.
            // At or below 0 the nearest point is 'from', at or beyond the edge length it is 'to',
            // and otherwise it is the foot of the perpendicular. Example: x -1..1 and z 2..4; the
            // edge (-1, 2) to (1, 2) gives dot 1 and nearest point (0, 2), so min is 2, while max
            // is |(1, 4)| ≈ 4.12.
            foreach (var vector in vectors.Skip(2))
            {
                var from = vector.Item1;
                var to = vector.Item2;
                var f = from.magnitude;
                var t = to.magnitude;
                var s1 = -from;
                var s2 = (to - from);
                var dot = Vector2.Dot(s1, s2.normalized);
                if (dot <= 0)
                {
                    if (f <= min) min = f;
                }
                else if (dot >= s2.magnitude)
                {
                    if (t <= min) min = t;
                }
                else
                {
                    var distance = (from + s2.normalized * dot).magnitude;
                    if (distance <= min) min = distance;
                }
            }
            return new Tuple<float, float>(min, max);
        }

        /// <summary>
        /// min is clamped to 0 when the origin is inside the circle; for example, a centre distance
        /// of 3 and radius 1 give (2, 4).
        /// </summary>
        private static Tuple<float, float> CalculateCircleRange(Vector2 center, float radius)
        {
            var distance = center.magnitude;
            var min = distance < radius ? 0 : distance - radius;
            var max = distance + radius;
            return new Tuple<float, float>(min, max);
        }
    }
}
