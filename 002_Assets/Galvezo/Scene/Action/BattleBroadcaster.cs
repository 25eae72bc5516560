/*
 * Holds the battle's broadcaster registries, keyed by skill, launch and service instance, by
 * character for blows, plus enchants. It routes cancel and character-change requests to the
 * services registered in them. Each method finds the matching broadcasters and calls Broadcast<T>,
 * which hands the services of type T to the lambda. Cancellations also stop the skill's sounds,
 * and cancellable skills may be reported to the action server.
 */
namespace Galvezo.Scene.Action
{
    using Galvezo.Battle;
    using Galvezo.Battle.Enchant;
    using Galvezo.Battle.Skill;
    using Galvezo.Network.ActionServer;
    using Galvezo.Sound;
    using Galvezo.Utility;
    using SolteRex;
    using SolteRex.Action;
    using System;
    using UniRx.Triggers;
    using UnityEngine;

    public class BattleBroadcaster : IDisposable
    {
        /// <summary>
        /// UniRx stream of the parent GameObject's per-frame Update.
        /// </summary>
        public System.IObservable<UniRx.Unit> Updatable { get; private set; }
        public LaunchBroadcasterList SkillLaunchBroadcasterList { get; private set; }
        public Galvezo.Battle.Skill.BroadcasterList SkillBroadcasterList { get; private set; }
        public RelationList SkillRelationList { get; private set; }
        public ServiceBroadcasterList SkillActionBroadcasterList { get; private set; }
        public BlowBroadcasterList BlowBroadcasterList { get; private set; }
        public Galvezo.Battle.Enchant.BroadcasterList EnchantBroadcasterList { get; private set; }
        public ServiceUpdatableList SkillServiceUpdatableList { get; private set; }

        public BattleBroadcaster(GameObject parent)
        {
            Updatable = parent.UpdateAsObservable();
            SkillLaunchBroadcasterList = new LaunchBroadcasterList();
            SkillBroadcasterList = new Galvezo.Battle.Skill.BroadcasterList();
            SkillRelationList = new RelationList();
            SkillActionBroadcasterList = new ServiceBroadcasterList();
            BlowBroadcasterList = new BlowBroadcasterList();
            EnchantBroadcasterList = new Galvezo.Battle.Enchant.BroadcasterList();
            SkillServiceUpdatableList = new ServiceUpdatableList();
        }

        /// <summary>
        /// Only the updatable list is disposed before every property is nulled, so other calls on
        /// this object afterwards would throw, while a second Dispose only repeats the nulling.
        /// </summary>
        public void Dispose()
        {
            if (SkillServiceUpdatableList != null)
            {
                SkillServiceUpdatableList.Dispose();
            }
            Updatable = null;
            SkillLaunchBroadcasterList = null;
            SkillBroadcasterList = null;
            SkillRelationList = null;
            SkillActionBroadcasterList = null;
            BlowBroadcasterList = null;
            EnchantBroadcasterList = null;
            SkillServiceUpdatableList = null;
        }

        /// <summary>
        /// Tells each StraightMover service of the skill instance to stop and stay at the given
        /// position and angle from startTime; an unknown ID does nothing.
        /// </summary>
        public void StayStraightMoverSkill(SkillInstanceID instanceId, TimeSpan startTime, Vector3 position, Degree angle)
        {
            Broadcaster broadcaster;
            if (SkillBroadcasterList.TryGetValue(instanceId, out broadcaster))
            {
                broadcaster.Broadcast<StraightMover>(service =>
                {
                    service.StopForStaying(startTime, position, angle);
                });
            }
        }

        /// <summary>
        /// Cancels every skill of the character whose setting allows cancellation; a skill with no
        /// setting in the relation list is cancelled as well. When sync is true and a Session
        /// exists, each cancellation is also sent as a SkillCancelRequest.
        /// </summary>
        public void CancelCancellationSkill(string characterID, SkillCancelReason reason, bool sync = true)
        {
            var broadcasters = SkillBroadcasterList.FindByCharacterIDList(characterID);
            foreach (var pair in broadcasters)
            {
                var setting = SkillRelationList.ToSetting(pair.Key);
                if (setting != null && !setting.Cancellation)
                {
                    continue;
                }
                // The skill's service updates are cancelled before its services receive Cancel.
                SkillServiceUpdatableList.Cancel(pair.Key);
                pair.Value.Broadcast<ICancelable>(service => service.Cancel(reason));

                if (!sync)
                {
                    continue;
                }
                if (Session.Instance != null)
                {
                    Session.Instance.Sender.SendSkillCancelRequest(new SkillCancelRequest() { skillInstanceID = pair.Key, reason = reason });
                }
            }
        }

        /// <summary>
        /// Cancels one skill instance regardless of its Cancellation flag, drops it from the
        /// updatable and relation lists and stops its sounds; nothing is sent to the server.
        /// </summary>
        public void CancelSkill(SkillInstanceID instanceID, SkillCancelReason reason)
        {
            Broadcaster broadcaster;
            if (SkillBroadcasterList.TryGetValue(instanceID, out broadcaster))
            {
                broadcaster.Broadcast<ICancelable>(service => service.Cancel(reason));
                SkillServiceUpdatableList.Remove(instanceID);
                SkillRelationList.Remove(instanceID);
                Singleton<SkillSoundPlayer>.Instance.Stop(broadcaster);
            }
        }

        /// <summary>
        /// Cancels all of the character's skills regardless of the Cancellation flag, removes their
        /// relation entries and stops their sounds; nothing is sent to the server.
        /// </summary>
        public void CancelSkill(string characterID, SkillCancelReason reason)
        {
            var broadcasters = SkillBroadcasterList.FindByCharacterIDList(characterID);
            foreach (var pair in broadcasters)
            {
                pair.Value.Broadcast<ICancelable>(t => t.Cancel(reason));
                SkillRelationList.Remove(pair.Key);
                Singleton<SkillSoundPlayer>.Instance.Stop(pair.Value);
            }
        }

        /// <summary>
        /// Cancels one launch instance and stops its sounds; an unknown ID does nothing.
        /// </summary>
        public void CancelLaunchSkill(SkillLaunchInstanceID launchInstanceID, SkillCancelReason reason)
        {
            Broadcaster broadcaster;
            if (SkillLaunchBroadcasterList.TryGetValue(launchInstanceID, out broadcaster))
            {
                broadcaster.Broadcast<ICancelable>(service => service.Cancel(reason));
                Singleton<SkillSoundPlayer>.Instance.Stop(broadcaster);
            }
        }

        /// <summary>
        /// Does the same for every launch broadcaster found for the character.
        /// </summary>
        public void CancelLaunchSkill(string characterID, SkillCancelReason reason)
        {
            var broadcasters = SkillLaunchBroadcasterList.FindByCharacterID(characterID);
            foreach (var s in broadcasters)
            {
                s.Broadcast<ICancelable>(t => t.Cancel(reason));
                Singleton<SkillSoundPlayer>.Instance.Stop(s);
            }
        }

        /// <summary>
        /// Cancels one skill service by its service instance ID and stops its sounds.
        /// </summary>
        public void CancelSkillService(SkillServiceInstanceID serviceInstanceID, SkillCancelReason reason)
        {
            Broadcaster broadcaster;
            if (SkillActionBroadcasterList.TryGetValue(serviceInstanceID, out broadcaster))
            {
                broadcaster.Broadcast<ICancelable>(service => service.Cancel(reason));
                Singleton<SkillSoundPlayer>.Instance.Stop(broadcaster);
            }
        }

        /// <summary>
        /// Calls Cancel on every Blow service of the character, without a reason.
        /// </summary>
        public void CancelBlow(string characterID)
        {
            Broadcaster[] broadcasters;
            if (BlowBroadcasterList.TryGetValues(characterID, out broadcasters))
            {
                for (var i = 0; i < broadcasters.Length; i++)
                {
                    broadcasters[i].Broadcast<Blow>(t => t.Cancel());
                }
            }
        }

        /// <summary>
        /// Gathers every BlowDown service from the character's blow broadcasters and returns the
        /// first; returns null when there is none or the character has no blow entry.
        /// </summary>
        public BlowDown GetEnchantedBlowDown(string characterId)
        {
            Broadcaster[] broadcasters;
            if (BlowBroadcasterList.TryGetValues(characterId, out broadcasters))
            {
                var enchants = new System.Collections.Generic.List<BlowDown>();
                for (var i = 0; i < broadcasters.Length; i++)
                {
                    broadcasters[i].Broadcast<BlowDown>(t =>
                    {
                        enchants.Add(t);
                    });
                }
                // More than one is unexpected, so a warning is logged and only the first is used.
                if (enchants.Count > 1)
                {
                    Debug.LogWarning("吹き飛ばしダウンのエンチャントが1キャラに対して複数ついているよ");
                }
                return enchants.Count > 0 ? enchants[0] : null;
            }
            return null;
        }

        /// <summary>
        /// Passes the player and the character being changed away from to every Stun service in all
        /// enchant broadcasters.
        /// </summary>
        public void PrechangeOwnCharacter(PlayerID playerId, CharacterInstanceId from)
        {
            EnchantBroadcasterList.ForEach(broadcaster => broadcaster.Broadcast<Stun>(t => t.PrechangeOwnCharacter(playerId, from)));
        }

        /// <summary>
        /// Passes the player and the new character to the same Stun services.
        /// </summary>
        public void ChangeOwnCharacter(PlayerID playerId, CharacterInstanceId to)
        {
            EnchantBroadcasterList.ForEach(broadcaster => broadcaster.Broadcast<Stun>(t => t.ChangeOwnCharacter(playerId, to)));
        }
    }
}
