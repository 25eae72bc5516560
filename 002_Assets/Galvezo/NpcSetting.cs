/*
 * Holds one lobby NPC's placement as read from a record: its category, model, motion and effect
 * ids, world position and angle.
 */
using UnityEngine;

namespace Galvezo
{
    public class LobbyNpcSetting
    {
        /// <summary>NPCId</summary>
        public string id;

        /// <summary>NPC種別</summary>
        public LobbyNpcCategory category;

        /// <summary>NPC種別が Characterの場合のキャラクタId</summary>
        public string categoryParameter;

        /// <summary>3DモデルId</summary>
        public string modelId;

        /// <summary>モーションId</summary>
        public string motionId;

        /// <summary>エフェクトId</summary>
        public string effectId;

        /// <summary>配置座標</summary>
        public Vector3 position;

        /// <summary>角度</summary>
        public float angle;
    }
}
