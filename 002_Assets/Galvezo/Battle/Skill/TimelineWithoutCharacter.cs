/*
 * Launches the services of a skill that plays without an invoking character object, using only a
 * stored position, angle, identification and local-player flag. Like Timeline, the constructor
 * offsets the shared time stream by Shift. LaunchServices starts only predictive, camera shake and
 * effect services for each non-null direction setting, with no binder, motion, straight-move or
 * rotation services.
 */
using Galvezo.Character.Status;
using SolteRex;
using System;
using UnityEngine;
using UniRx;

namespace Galvezo.Battle.Skill
{
    /// <summary>
    /// 不特定多数のキャラクターが使用しているスキルエフェクトのタイムラインクラス
    /// </summary>
    public class TimelineWithoutCharacter : AbstractTimeline
    {
        protected ServiceUpdatable.UpdatableEvents UpdatableEvents; 

        private TimelineWithoutCharacter.Parameter parameter;
        
        public TimelineWithoutCharacter(Broadcaster skillInstance, SkillTimelineSetting setting, Parameter parameter) 
            : base(skillInstance, setting)
        {
            this.parameter = parameter;
            this.UpdatableEvents = parameter.Events;
            
            // Every later tick reads Shift later: with a Shift of 0.3 s, a tick of 0.5 s reaches
            // the services as 0.8 s.
            parameter.Observables.Updatable = parameter.Observables.Updatable.Select(span => span + parameter.Shift);
        }
                
        /// <summary>
        /// 各サービスの具体的処理主にクラスを初期化、スケジューリングしている
        /// </summary>
        protected override void LaunchServices (float playSpeed, TimeSpan bindingDuration)
        {
            foreach (var timelineType in TimelineTypeList)
            {
                int index = (int)timelineType;
                if (Setting.Directions[index] == null) continue;

                // Uses the predictive overload that takes a position and identifications rather
                // than a SkillCharacter.
                ServiceLauncher.LaunchPredictiveServices(SkillInstance, Setting.Directions[index].Predictive, parameter.Position, parameter.Angle, parameter.InvokerIdentification, parameter.OwnCharacter.Identification, parameter.IsMySelf, parameter.SkillInfo.Type, playSpeed, parameter.Observables);

                ServiceLauncher.LaunchCameraShakeServices(SkillInstance, Setting.Directions[index].Cameras, parameter.IsMySelf, parameter.Position, parameter.OwnCharacter, parameter.SkillInfo.Type, parameter.Observables);

                for (int j = 0; j < Setting.Directions[index].Effects.Length; j++)
                {
                    // Effects that are not all-area are always placed fixed at Position and Angle,
                    // whatever their tracking setting, and the stand-alone flag is passed as
                    // false.
                    if (Setting.Directions[index].Effects[j].AllArea)
                    {
                        ServiceLauncher.LaunchAllAreaEffectServices(SkillInstance, Setting.Directions[index].Effects[j], parameter.SkillInfo.Type, playSpeed, parameter.Observables, UpdatableEvents);
                    }
                    else
                        ServiceLauncher.LaunchFixingEffectServices(SkillInstance, Setting.Directions[index].Effects[j], parameter.Position, parameter.Angle, parameter.SkillInfo.Type, playSpeed, parameter.Observables, UpdatableEvents, false);
                }
            }
        }

        protected override float GetPlaySpeed()
        {
            // スキルのエフェクトなので通常攻撃スピードは関係ない
            return 1f;
        }

        /// <summary>
        /// Replaces the invoker with InvokerIdentification and IsMySelf; WazaStarter fills it for
        /// Special triggers.
        /// </summary>
        public class Parameter
        {
            public SkillInstanceID   InstaceID;
            public Vector3        Position;
            public float          Angle;
            public IdentificationFriendOrFoe InvokerIdentification;
            public bool           IsMySelf;
            public SkillCharacter OwnCharacter;
            public TimeSpan       Shift;
            public SkillInformation         SkillInfo;
            public Observables    Observables;
            public ServiceBroadcasterList ActionBroadcasterList;
            public ServiceUpdatable.UpdatableEvents Events;
        }
    }
}
