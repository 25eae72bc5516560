/*
 * ScriptableObject asset wrapping a single NetworkHostData record created from the editor menu.
 */
using Galvezo.Utility;
using UnityEngine;


namespace Galvezo.Utility.Config
{
    [CreateAssetMenu(menuName = "ScriptableObject/NetworkHostConfig",
    fileName = "NetworkHostConfig",
    order = 0)]
    class ConnectionServer : ScriptableObject
    {
        public NetworkHostData host = new NetworkHostData();
    }
}
