/*
 * Tests whether one axis-aligned box lies wholly inside another by checking its minimum and
 * maximum corners.
 */
using UnityEngine;

namespace Galvezo
{
    public static class BoundsExtensions
    {
        public static bool Include(this Bounds bounds, Bounds other)
        {
            return bounds.Contains(other.min) && bounds.Contains(other.max);
        }
    }
}
