/*
 * Marks a map obstacle and moves its game object onto the MapObject layer when it wakes.
 */
using UnityEngine;

namespace Galvezo.Map
{
    public class Obstacle : MonoBehaviour
    {
        public const string layerName = "MapObject";

        void Awake()
        {
            gameObject.layer = LayerMask.NameToLayer(layerName);
        }
    }
}
