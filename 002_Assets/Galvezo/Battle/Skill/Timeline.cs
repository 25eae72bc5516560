/*
 * Launches the services of one skill cast by a character. The constructor stores the parameter,
 * takes the pause and resume events, and offsets the shared time stream by Shift. LaunchServices
 * then starts finish notification and the ballistic and placement services. For triggers other
 * than Target, it also moves the invoker into place and, for each non-null direction setting,
 * starts binder, motion, straight-move, rotation, predictive, camera shake and effect services.
 * The trigger decides which position is used and which overloads are chosen, and the skill type
 * decides the play speed.
 */
using SolteRex;
using Galvezo.Character.Status;
using UnityEngine;
using System;
using UniRx;

namespace Galvezo.Battle.Skill
{
    /// <summary>
    /// タイムラインクラス
    /// </summary>
    public class Timeline : AbstractTimeline
    {
        private Vector3 position;
        /// <summary>
        /// スキルターゲットの座標、なかったらインボーカー座標
        /// </summary>
        protected Vector3 Position
        {
            get {
                // For Target, Released and Special triggers, the position fixed at construction is
                // returned. For every other trigger, the invoker's Mover position is read live on
                // each access.
                if (
                    parameter.SkillInfo.Trigger == SkillTrigger.Target
                    || parameter.SkillInfo.Trigger == SkillTrigger.Released
                    || parameter.SkillInfo.Trigger == SkillTrigger.Special
                )
                    return position;
                return parameter.Invoker.Controller.Mover.transform.position;
            }
            set { position = value; }
        }

        protected ServiceUpdatable.UpdatableEvents  UpdatableEvents; 

        private Timeline.Parameter parameter;

        public Timeline(Broadcaster skillInstance, SkillTimelineSetting setting, Parameter parameter) 
            : base(skillInstance, setting)
        {
            this.parameter = parameter;
            this.position = parameter.Position;
            this.UpdatableEvents = parameter.Events;
            
            // Replaces the stream with one whose every tick is offset by Shift, before any service
            // is launched. A tick of 1.0 s with a Shift of 0.2 s reads as 1.2 s. Events was
            // already taken from the unwrapped stream.
            parameter.Observables.Updatable = parameter.Observables.Updatable.Select(span => span + parameter.Shift);
        }
      
        /// <summary>
        /// 各サービスの具体的処理主にクラスを初期化、スケジューリングしている
        /// </summary>
        protected override void LaunchServices (float playSpeed, TimeSpan bindingDuration)
        {
            // 射撃の場合はエンチャントエフェクトを無効にする
            if (parameter.SkillInfo.Type == PlayerSkillType.Shooting) 
            {
                // Shooting skills switch off the invoker's enchant effect before any service
                // starts.
                parameter.Invoker.State.EnabledEnchantEffect = false;
            }
            // Constructed without keeping a reference here.
            new FinishNotifier (SkillInstance, parameter.Invoker.State, bindingDuration, parameter.Observables.Updatable);
            // The ballistic and placement services start for every trigger, including Target.
            ServiceLauncher.LaunchBallisticServices(SkillInstance, parameter.InstaceID, Setting.Actions, parameter.Invoker, Position, parameter.Angle, parameter.SkillInfo.Type, playSpeed, parameter.Observables, parameter.ActionBroadcasterList, UpdatableEvents);
            ServiceLauncher.LaunchPlacementServices(SkillInstance, parameter.InstaceID, Setting.Actions, Position, parameter.Angle, parameter.SkillInfo.Type, playSpeed, parameter.Observables, parameter.ActionBroadcasterList, UpdatableEvents);

            // Target-triggered skills stop here and launch nothing from the direction settings.
            if (parameter.SkillInfo.Trigger != SkillTrigger.Target)
            {
                if (parameter.SkillInfo.Trigger != SkillTrigger.Released)
                {
                    // Every remaining trigger except Released snaps the invoker to Angle and
                    // Position. For triggers whose Position reads the Mover, the reposition keeps
                    // its current spot.
                    parameter.Invoker.Controller.Mover.ReangleImmediate(parameter.Angle);
                    parameter.Invoker.Controller.Mover.RepositionImmediate(Position);
                }                            

                ServiceLauncher.LaunchBinderServices (SkillInstance, Setting, parameter.Invoker, parameter.SkillInfo.Type, bindingDuration, parameter.Shift, playSpeed, parameter.Observables, parameter.ActionBroadcasterList);

                foreach (var timelineType in TimelineTypeList) 
                {
                    int index = (int)timelineType;
                    // Each timeline type indexes Setting.Directions, and null entries are skipped.
                    if (Setting.Directions[index] == null) continue;
                    ServiceLauncher.LaunchMotionServices (SkillInstance, Setting.Directions [index].Motions, parameter.Invoker, parameter.SkillInfo.Type, parameter.Shift, playSpeed, parameter.Observables, UpdatableEvents);

                    // Straight moves launch only for directional input.
                    if (parameter.SkillInfo.IsDirectionalInput)
                        ServiceLauncher.LaunchStraightMovingServices(SkillInstance, Setting.Directions[index].StraightMovings, parameter.Invoker, parameter.SkillInfo.Type, playSpeed, parameter.Observables, UpdatableEvents);
                        
                    ServiceLauncher.LaunchRotationControlServices (SkillInstance, Setting.Directions[index].RotationControls, parameter.Invoker, parameter.SkillInfo.Type, playSpeed, parameter.Observables, UpdatableEvents);

                    if (parameter.SkillInfo.Trigger != SkillTrigger.Released) 
                    {
                        ServiceLauncher.LaunchPredictiveServices (SkillInstance, Setting.Directions [index].Predictive, parameter.Invoker, parameter.OwnCharacter, parameter.SkillInfo.Type, playSpeed, parameter.Observables, parameter.IsStandAloneSkill);
                    } 
                    else 
                    {
                        // Released skills use the overload that takes the stored position, angle
                        // and identifications instead of the invoker character.
                        ServiceLauncher.LaunchPredictiveServices (SkillInstance, Setting.Directions [index].Predictive, parameter.Position, parameter.Angle, parameter.Invoker.Identification, parameter.OwnCharacter.Identification, parameter.Invoker.IsMySelf, parameter.SkillInfo.Type, playSpeed, parameter.Observables);
                    }

                    ServiceLauncher.LaunchCameraShakeServices (SkillInstance, Setting.Directions [index].Cameras, parameter.Invoker.IsMySelf, Position, parameter.OwnCharacter, parameter.SkillInfo.Type, parameter.Observables);

                    for (int j = 0; j < Setting.Directions [index].Effects.Length; j++)
                    {
                        // AllArea takes precedence over tracking. Otherwise No and NoneMove use
                        // the tracking service, Fix places the effect at Position and Angle, and
                        // any other tracking value launches nothing.
                        if (Setting.Directions[index].Effects[j].AllArea)
                        {
                            ServiceLauncher.LaunchAllAreaEffectServices(SkillInstance, Setting.Directions[index].Effects[j], parameter.SkillInfo.Type, playSpeed, parameter.Observables, UpdatableEvents);
                        }
                        else
                            switch (Setting.Directions[index].Effects[j].Tracking)
                            {
                                case SkillEffectTracking.No:
                                case SkillEffectTracking.NoneMove:
                                    ServiceLauncher.LaunchTrackingEffectServices(SkillInstance, Setting.Directions[index].Effects[j], parameter.Invoker, parameter.SkillInfo.Type, playSpeed, parameter.Observables, UpdatableEvents);
                                    break;
                                case SkillEffectTracking.Fix:
                                    ServiceLauncher.LaunchFixingEffectServices(SkillInstance, Setting.Directions[index].Effects[j], Position, parameter.Angle, parameter.SkillInfo.Type, playSpeed, parameter.Observables, UpdatableEvents, parameter.IsStandAloneSkill);
                                    break;
                            }
                    }
                }
            }
        }

        protected override float GetPlaySpeed()
        {
            // Normal attacks run at the invoker's NormalAttackSpeed, and every other skill type
            // runs at 1.
            return parameter.SkillInfo.IsNormalAttack?  parameter.Invoker.Status.NormalAttackSpeed: 1f;
        }

        /// <summary>
        /// Inputs gathered by WazaStarter. InstaceID, Shift, Observables and Events are shared with
        /// the services launched above.
        /// </summary>
        public class Parameter
        {
            public SkillInstanceID   InstaceID;
            public SkillCharacter Invoker;
            public Vector3        Position;
            public float          Angle;
            public SkillCharacter OwnCharacter;
            public TimeSpan       Shift;
            public SkillInformation         SkillInfo;
            public Observables    Observables;
            public ServiceBroadcasterList ActionBroadcasterList;
            /// <summary>
            /// Pause and resume events of the ServiceUpdatable that drives the stream; they are
            /// passed on to services that support hit stops.
            /// </summary>
            public ServiceUpdatable.UpdatableEvents Events;
            public bool IsStandAloneSkill;
        }
    }
}
