/*
 * Creates one distant emoji stamp per tracked object, as a child of this transform. Players are
 * keyed by PlayerID and other objects by string, in separate dictionaries so the two key kinds
 * never collide.
 */
using UnityEngine;
using SolteRex;

namespace Galvezo.Chat
{
    public class DistantEmojiStampController : MonoBehaviour
    {
        [SerializeField]
        private DistantEmojiStamp distantEmojiStampPrefab = null;
        // for each players.
        private System.Collections.Generic.Dictionary<PlayerID, DistantEmojiStamp> playerEmojiStamps = new System.Collections.Generic.Dictionary<PlayerID, DistantEmojiStamp>();
        /// <summary>
        /// Stamps for string-keyed, non-player targets.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, DistantEmojiStamp> obstacleEmojiStamps = new System.Collections.Generic.Dictionary<string, DistantEmojiStamp>();

        public DistantEmojiStamp Register(PlayerID id, Transform transform)
        {
            return RegisterTo(playerEmojiStamps, id, transform);
        }

        public DistantEmojiStamp Register(string id, Transform transform)
        {
            return RegisterTo(obstacleEmojiStamps, id, transform);
        }

        /// <summary>
        /// Registering a key that is already present returns the existing stamp unchanged; the new
        /// transform is ignored and no second stamp is made.
        /// </summary>
        private DistantEmojiStamp RegisterTo<T>(System.Collections.Generic.Dictionary<T, DistantEmojiStamp> dic,T key, Transform transform)
        {
            if(dic.ContainsKey(key))
            {
                return dic[key];
            }
            
            var stamp      = Instantiate(distantEmojiStampPrefab);
            var rectTrans  = stamp.GetComponent<RectTransform>();
            // worldPositionStays false makes the stamp take this canvas object's local space
            // instead of keeping the prefab's world placement.
            rectTrans.SetParent(parent: base.transform, worldPositionStays: false);
            rectTrans.localPosition = Vector3.zero;
            // Tracking starts at once, so the stamp positions itself as soon as the target or
            // camera moves.
            stamp.SetTarget(transform);
            
            dic.Add(key, stamp);

            return stamp;
        }
    }
}
