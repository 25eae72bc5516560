/*
 * Holds the layer names that player and enemy movers switch between when their collision is turned
 * off and back on.
 */
namespace Galvezo.Character.Status
{
    public static class CollisionLayers
    {
        public static string PlayerOriginalLayerName = "Player";
        public static string PlayerNonCollidedLayerName = "NonCollidedPlayer";

        public static string EnemyOriginalLayerName = "Enemy";
        public static string EnemyNonCollidedLayerName = "NonCollidedEnemy";
    }
}
