/*
 * Holds an enemy's hit-shape bounds and diameter, and a pushOut flag.
 */
namespace Galvezo
{
    public class EnemyShapeSetting
    {
        public float hitShapeBottom;
        public float hitShapeTop;
        public float hitShapeDiameter;
        public bool pushOut;
    }
}
