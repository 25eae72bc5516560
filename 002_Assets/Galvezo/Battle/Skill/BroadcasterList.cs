/*
 * Registry of skill-instance broadcasters keyed by SkillInstanceID. It adds lookups by character
 * and a Clear that cancels everything first. Both lookups scan every entry, compare CharacterID
 * with the given string, and return an empty result when nothing matches.
 */
using Galvezo.Battle;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using SolteRex;

namespace Galvezo.Battle.Skill
{
    public class BroadcasterList : BroadcasterList<SkillInstanceID, Broadcaster>
    {
        public BroadcasterList() : base() { }

        /// <summary>
        /// キャラクターIDから該当キャラクターIDのBroadcasterを配列で返す（指定IDのキャラクターが持つフィールド上の全BroadcasterをBroadcastすることも可能）
        /// </summary>
        public Broadcaster[] FindByCharacterID(string id)
        {
            return broadcasters.Where(kv => kv.Value.CharacterID == id).Select(kv => kv.Value).ToArray();
        }

        /// <summary>
        /// キャラクターIDから該当キャラクターIDのBroadcasterをキーと値をペアにして返す変換
        /// （指定IDのキャラクターが持つフィールド上の全BroadcasterをSkillActionIDをキーに対応するBroadcasterと取得できる。）
        /// </summary>
        public Dictionary<SkillInstanceID, Broadcaster> FindByCharacterIDList(string id)
        {
            return broadcasters.Where(kv => kv.Value.CharacterID == id).ToDictionary(k => k.Key, v => v.Value);
        }
        public override void Clear()
        {
            // Every ICancelable on every broadcaster is sent RequestAlways before the entries are
            // dropped. Binder, BallisticBody and CameraShaker all route that reason to their
            // default branch and finish. base.Clear runs only after this loop.
            foreach (var kv in broadcasters)
            {
                kv.Value.Broadcast<ICancelable>(t => t.Cancel(SkillCancelReason.RequestAlways));
            }

            base.Clear();
        }
    }
}
