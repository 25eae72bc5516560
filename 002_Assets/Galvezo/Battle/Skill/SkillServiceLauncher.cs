/*
 * Static entry points that turn a skill timeline's settings into running services: motions,
 * binders, ballistic bodies, straight movers, rotation controllers, predictive areas, effects,
 * placements and camera shakes. Most methods build one object per applicable setting and pass it
 * the skill broadcaster, the shared time stream from Observables, playSpeed and the skill type;
 * the created objects are not stored here. Filters decide which settings apply: the attack type
 * for ballistic and placement entries, a positive duration for predictive areas, and ownership for
 * camera shake.
 */
using System;
using SolteRex;
using UniRx;
using UnityEngine;
using Galvezo.Camera;
using Galvezo.Effect;
using Galvezo.Utility;
using Galvezo.Battle.Skill.PredictiveIndication;
using Galvezo.Character;
using Galvezo.Character.Moving;
using Galvezo.Scene.Action;
using ColorType = Galvezo.Effect.TargetingArea.ColorType;
using Object = UnityEngine.Object;

namespace Galvezo.Battle.Skill
{
    //起動する演出ごとにサービス演出スクリプトを生成する
    static class ServiceLauncher
    {
        /// <summary>
        /// One Motion is built per setting, all driven by the invoker's motion controller and the
        /// shared time stream.
        /// </summary>
        public static void LaunchMotionServices(Broadcaster skillInstance, SkillMotionSetting[] settings, SkillCharacter invoker, PlayerSkillType skillType, TimeSpan shift, float playSpeed, Observables observables, ServiceUpdatable.UpdatableEvents updatableEvents)
        {
            for (int i = 0; i < settings.Length; ++i)
            {
                var param = new Motion.Parameter()
                {
                    SkillInstance = skillInstance,
                    Setting = settings[i],
                    Shift = shift,
                    Updatable = observables.Updatable,
                    Motion = invoker.Controller.Motion,
                    MotionEndNotifier = observables.MotionEndNotifier,
                    UpdatableEvents = updatableEvents,
                    PlaySpeed = playSpeed,
                    SkillType = skillType
                };
                new Motion(param);
            }
        }

        public static void LaunchBinderServices(Broadcaster skillInstance, SkillTimelineSetting setting, SkillCharacter invoker, PlayerSkillType skillType, TimeSpan binderDuration, TimeSpan shift, float playSpeed, Observables observables, ServiceBroadcasterList actionBroadcasterList)
        {
            //スキルタイムラインに技キャンセルがなければ技キャンセル時間はスキル基礎持続時間となる
            var wazaCancellationDuration = setting.Cancellation ? TimeSpan.FromSeconds(setting.CancellationTime / playSpeed) : binderDuration;
            // The first binder gets the base duration and the AttackUnbinder; the second gets the
            // cancellation time and the WazaUnbinder. Both subtract shift: CancellationTime 0.6 at
            // playSpeed 1.2 gives 0.5 s, and with a shift of 0.1 s the second binder gets 0.4 s.
            new Binder(skillInstance, invoker, binderDuration - shift, observables.AttackUnbinder, observables.Updatable, skillType);
            new Binder(skillInstance, invoker, wazaCancellationDuration - shift, observables.WazaUnbinder, observables.Updatable, skillType);
            new MoveBinder(skillInstance, invoker, binderDuration - shift, new Subject<Unit>(), observables.Updatable, skillType); //スキル硬直による移動阻害
        }

        /// <summary>
        /// Settings are walked in order, and entries of other attack types are skipped here.
        /// </summary>
        public static void LaunchBallisticServices(Broadcaster skillInstance, SkillInstanceID instanceId, SkillActionSetting[] settings, SkillCharacter invoker, Vector3 invokerPosition, float invokerAngle, PlayerSkillType skillType, float playSpeed, Observables observables, ServiceBroadcasterList actionBroadcasterList, ServiceUpdatable.UpdatableEvents updatableEvents)
        {
            SkillActionSetting setting = null;
            for (int i = 0; i < settings.Length; ++i)
            {
                setting = settings[i];
                // Only Ballistic entries are launched; the cast to BallisticAttackType relies on
                // this check.
                if (setting.AttackType.Type == SkillAttackType.Ballistic)
                {
                    BallisticAttackType ballisticAttackType = (BallisticAttackType)setting.AttackType;
                    // Facing is the invoker's angle plus the setting's angle, so 30 and 15 give a
                    // yaw of 45 degrees; the offset is passed unrotated alongside it.
                    new BallisticBody(instanceId, skillInstance, new Vector3(setting.OffsetX, 0, setting.OffsetZ), setting, ballisticAttackType, invokerPosition, Quaternion.Euler(0f, invokerAngle + setting.Angle, 0f), invoker.Controller.Mover, observables.Updatable, actionBroadcasterList, updatableEvents, playSpeed, skillType, setting.HitShapeTracking);
                }
            }
        }

        public static void LaunchStraightMovingServices(Broadcaster skillInstance, SkillStraightMovingSetting[] settings, SkillCharacter invoker, PlayerSkillType skillType, float playSpeed, Observables observables, ServiceUpdatable.UpdatableEvents updatableEvents)
        {
            for (int i = 0; i < settings.Length; ++i)
            {
                new StraightMover(skillInstance, invoker, settings[i], observables.Updatable, updatableEvents, playSpeed, skillType);
            }
        }

        public static void LaunchRotationControlServices(Broadcaster skillInstance, SkillRotationControlSetting[] settings, SkillCharacter invoker, PlayerSkillType skillType, float playSpeed, Observables observables, ServiceUpdatable.UpdatableEvents updatableEvents)
        {
            for (int i = 0; i < settings.Length; ++i)
            {
                // Each setting gets its own RotationController, so overlapping windows all add
                // their turns to the same mover.
                new RotationController(skillInstance, invoker, settings[i], observables.Updatable, updatableEvents, playSpeed, skillType);
            }
        }

        public static void LaunchPredictiveServices(Broadcaster skillInstance, SkillPredictiveSetting[] settings, SkillCharacter invoker, SkillCharacter ownCharacter, PlayerSkillType skillType, float playSpeed, Observables observables, bool isStandAloneSkill)
        {
            foreach (var setting in settings)
            {
                // Settings with a zero or negative duration are skipped and draw nothing.
                if (setting.DurationTime > 0)
                {
                    // The area is parented to the invoker's mover transform, so it moves with the
                    // character unless the setting turns tracking off.
                    var indicator = new PredictiveIndicator(skillInstance, invoker.Controller.Mover.transform, setting, playSpeed, skillType, true, isStandAloneSkill);
                    LaunchPredictiveServicesInternal(indicator, invoker.Identification, ownCharacter.Identification, invoker.IsMySelf, observables);
                }
            }
        }

        public static void LaunchPredictiveServices(Broadcaster skillInstance, SkillPredictiveSetting[] settings, Vector3 invokerPosition, float invokerAngle, IdentificationFriendOrFoe invokerIdentification, IdentificationFriendOrFoe ownCharacterIdentification, bool isMySelf, PlayerSkillType skillType, float playSpeed, Observables observables)
        {
            foreach (var setting in settings)
            {
                if (setting.DurationTime > 0)
                {
                    // This overload has no character, so the area is placed at the given position
                    // under the fixed effect root and is never stand-alone.
                    var indicator = new PredictiveIndicator(skillInstance, invokerPosition, invokerAngle, setting, playSpeed, skillType, true);
                    LaunchPredictiveServicesInternal(indicator, invokerIdentification, ownCharacterIdentification, isMySelf, observables);
                }
            }
        }

        private static void LaunchPredictiveServicesInternal(PredictiveIndicator indicator, IdentificationFriendOrFoe invokerIdentification, IdentificationFriendOrFoe ownCharacterIdentification, bool isMySelf, Observables observables)
        {
            //サーバーの演出開始基礎時間と予測線の開始時間が異なるので、予測線の開始はローカルで呼び出す
            if (isMySelf)
            {
                // The colour is picked in order: the local player's own skill is Self, a related
                // invoker is Friendly, and anyone else is Danger.
                indicator.OnLaunchSkill(observables.Updatable, ColorType.Self);
                return;
            }
                
            if (RelationEvaluater.IsRelated(invokerIdentification, ownCharacterIdentification))
            {
                indicator.OnLaunchSkill(observables.Updatable, ColorType.Friendly);
                return;
            }
            
            indicator.OnLaunchSkill(observables.Updatable, ColorType.Danger);
        }

        public static void LaunchAllAreaEffectServices(Broadcaster skillInstance, SkillEffectSetting setting, PlayerSkillType skillType, float playSpeed, Observables observables, ServiceUpdatable.UpdatableEvents updatableEvents)
        {
            //カメラからFollowCameraを取得できる前提のコードなのでかなり強いw
            if (UnityEngine.Camera.main != null)
            {
                var followCamera = UnityEngine.Camera.main.GetComponent<CameraFollow>();
                if (followCamera != null && followCamera.target != null)
                {
                    //参照が格納されているので、呼び出し時に最新が取れる
                    Func<Effect.Transform> offset = () => new Effect.Transform()
                    {
                        position = followCamera.allAreaEffectOffset
                    };

                    // No invoker is passed; the effect tracks whatever the camera follows.
                    new PositionUpdatableEffect(skillInstance, setting, followCamera.target.gameObject, offset, observables.Updatable, updatableEvents, playSpeed, skillType);
                }
            }
        }

        public static void LaunchTrackingEffectServices(Broadcaster skillInstance, SkillEffectSetting setting, SkillCharacter invoker, PlayerSkillType skillType, float playSpeed, Observables observables, ServiceUpdatable.UpdatableEvents updatableEvents)
        {
            // The effect receives the mover's GameObject, so it is tied to the invoker rather than
            // to a fixed point.
            new Effect(skillInstance, setting, invoker.Controller.Mover.gameObject, observables.Updatable,  updatableEvents, playSpeed, skillType);
        }

        public static void LaunchFixingEffectServices(Broadcaster skillInstance, SkillEffectSetting setting, Vector3 invokerPosition, float invokerAngle, PlayerSkillType skillType, float playSpeed, Observables observables, ServiceUpdatable.UpdatableEvents updatableEvents, bool isStandAloneSkill = false)
        {
            // The offset is turned by the invoker's yaw before it is added: angle 90 and offset
            // (0, 0, 1) place the effect about 1 unit along +X from the invoker.
            var rotation = Quaternion.Euler(0f, invokerAngle, 0f);
            Effect.Transform tr = new Effect.Transform()
            {
                position = invokerPosition + rotation * new Vector3(setting.OffsetX, setting.OffsetY, setting.OffsetZ),
                rotation = rotation
            };
            // The closure returns the same precomputed transform every time, so the effect stays
            // where the skill was cast.
            new Effect(skillInstance, setting, () => tr, observables.Updatable, updatableEvents, playSpeed, skillType, isStandAloneSkill);
        }

        public static void LaunchPlacementServices(Broadcaster skillInstance, SkillInstanceID instanceId, SkillActionSetting[] settings, Vector3 invokerPosition, float invokerAngle, PlayerSkillType skillType, float playSpeed, Observables observables, ServiceBroadcasterList actionBroadcasterList, ServiceUpdatable.UpdatableEvents updatableEvents)
        {
            foreach (var setting in settings)
            {
                // Only Placement entries are launched; the cast to PlacementAttackType depends on
                // this check.
                if (setting.AttackType.Type == SkillAttackType.Placement)
                {
                    PlacementAttackType placementAttackType = (PlacementAttackType)setting.AttackType;
                    // StartTime and DurationTime are passed unscaled, together with playSpeed.
                    new Placement(instanceId, setting.ID, skillInstance, placementAttackType, invokerPosition, Quaternion.Euler(0f, invokerAngle + setting.Angle, 0f),
                        setting.StartTime, setting.DurationTime, new Vector3(setting.OffsetX, 0f, setting.OffsetZ), observables.Updatable, actionBroadcasterList, updatableEvents, playSpeed, skillType);
                }
            }
        }

        public static void LaunchCameraShakeServices(Broadcaster skillInstance, SkillCameraSetting[] settings, bool isMySelf, Vector3 invokerPosition, SkillCharacter ownCharacter, PlayerSkillType skillType, Observables observables)
        {
            SkillCameraSetting setting = null;
            for (int i = 0; i  < settings.Length; ++i)
            {
                setting = settings[i];

                //スキルのカメラシェイクが自分以外の演出かどうかを判定
                if (!setting.IsOtherShake && !isMySelf)
                {
                    continue;
                }

                new CameraShaker(skillInstance, setting, observables, invokerPosition, ownCharacter, skillType);
            }
        }
    }
}
