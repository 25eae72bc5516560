/*
 * Starts the own player's normal attack locally and reports it through the session. OwnAttack
 * issues a fresh skill instance id and registers a skill broadcaster, a timeline relation and a
 * time source under it. It then builds the skill's character, information and observer bundle and
 * starts the attack through WazaStarter. The PlayerAttack packet is sent afterwards, and only when
 * a session exists. OwnAttackReset sends a shared attack with empty ids.
 */
using System;
using UniRx;
using UnityEngine;
using Galvezo.Character.Animation;
using Galvezo.Character.Player;
using Galvezo.Character.Avatar;
using Galvezo.Battle.Skill;
using Galvezo.Utility;
using Galvezo.Sound;
using Galvezo.Network.ActionServer;
using SolteRex;
using Galvezo.Battle;
using Galvezo.Battle.Enchant;

namespace Galvezo.Scene.Action.Character.Player
{
    public static class AttackService
    {
        private static readonly SkillTimelineID EmptyTimelineId = new SkillTimelineID(string.Empty);
        /// <summary>
        /// One shared instance reused by every reset. Only skillTimelineID and angle are
        /// overwritten per call; the other fields keep their empty values and step 0.
        /// </summary>
        private static SolteRex.Action.PlayerAttack EmptyPlayerAttack = new SolteRex.Action.PlayerAttack()
        {
            normalAttackId = new NormalAttackID(string.Empty),
            skillId = new SkillID(string.Empty),
            skillInstanceID = new SkillInstanceID(string.Empty),
            combinationStep = 0
        };

        public static void OwnAttack(
            this PlayerCharacter player,
            BattleBroadcaster broadcater,
            NormalAttackID normalAttackId,
            SkillSetting normalAttack,
            SkillID skillId,
            int combinationStep,
            float angle,
            Func<SkillTimelineSetting, PlayerCharacter, float> angleCorrection,
            IObserver<Unit> attackUnbinder,
            IObserver<Unit> wazaUnbinder,
            IObserver<Unit> resetter)
        {
            // The same id keys the broadcaster, relation and updatable lists, and it goes out in
            // the packet.
            var skillInstanceId = InstanceIDIssuer.Issue();
            // 相方視点での再現で必要になる。
            // エネルギースキルでもリストに登録する。
            var skillBroadcaster = broadcater.SkillBroadcasterList.CreateItem(skillInstanceId);
            broadcater.SkillRelationList.Add(skillInstanceId, normalAttack.Timeline.ID);
            skillBroadcaster.CharacterID = player.PlayerID.Value;
            // The time source is built from the broadcaster's updatable together with the current
            // Time.time.
            var serviceUpdatable = new ServiceUpdatable(broadcater.Updatable, Time.time);
            broadcater.SkillServiceUpdatableList.Add(skillInstanceId, serviceUpdatable);

            // The correction is derived from the timeline and the player and fed into
            // SkillCharacter. The packet angle is read separately, from the mover's Y rotation.
            float angleCorrectionResult = angleCorrection(normalAttack.Timeline, player);

            var skillCharacter = new SkillCharacter(
                player.Controller,
                player.State,
                player.Status,
                player.Identification,
                true,
                angleCorrectionResult);

            var skillInformation = new SkillInformation(
                SkillTrigger.FromInput,
                PlayerSkillType.Normal,
                true);

            var observables = new Observables()
            {
                Updatable = serviceUpdatable,
                MotionEndNotifier = resetter,
                AttackUnbinder = attackUnbinder,
                WazaUnbinder = wazaUnbinder
            };

            WazaStarter.Attack(
                skillInstanceId,
                skillBroadcaster,
                skillCharacter,
                skillInformation,
                normalAttack.Timeline,
                observables,
                broadcater.SkillActionBroadcasterList);

            // Without a session the attack still plays locally, because WazaStarter.Attack has
            // already run; only the packet is skipped.
            if (Session.Instance == null)
            {
                return;
            }

            // Position and facing are read after the attack has started, from the mover's
            // transform.
            var pTransform = player.Controller.Mover.transform;
            Session.Instance.Sender.SendPlayerAttack(new SolteRex.Action.PlayerAttack()
            {
                skillInstanceID = skillInstanceId,
                normalAttackId = normalAttackId,
                skillId = skillId,
                skillTimelineID = normalAttack.Timeline.ID,
                skillType = SolteRex.PlayerSkillType.Normal,
                combinationStep = combinationStep,
                position = new SolteRex.SerializedVector3()
                {
                    x = pTransform.position.x,
                    y = pTransform.position.y,
                    z = pTransform.position.z
                },
                angle = new SolteRex.Degree(pTransform.eulerAngles.y),
                isDirectionalInput = true
            });
        }

        public static void OwnAttackReset(SkillTimelineID skillTimelineID, float angle)
        {
            if (Session.Instance == null)
                return;

            // A null timeline id falls back to the empty one.
            EmptyPlayerAttack.skillTimelineID = skillTimelineID ?? EmptyTimelineId;
            EmptyPlayerAttack.angle = new Degree(angle);
            Session.Instance.Sender.SendPlayerAttack(EmptyPlayerAttack);
        }
    }
}
