/*
 * Entry points that turn a skill request into a running Timeline or TimelineWithoutCharacter. The
 * public Attack, StartOtherWaza and Launch overloads wrap the time stream and notifiers into an
 * Observables, filling absent notifiers with one shared empty subject. They then pass it to the
 * private Attack or Launch, which builds the timeline parameter and launches it. StartOwnWaza
 * instead turns a per-frame Unit stream into elapsed time and hands it to a Command.
 */
using Galvezo.Character.Status;
using Galvezo.Scene.Action;
using Galvezo.Scene.Action.Character;
using SolteRex;
using System;
using UnityEngine;
using UniRx;

namespace Galvezo.Battle.Skill
{
    /// <summary>
    ///     Waza の生成、実行を担当。
    /// </summary>
    public static class WazaStarter
    {
        /// <summary>
        /// One static subject shared by every call that supplies no notifier; anything pushed to it
        /// reaches whatever is subscribed to this single instance.
        /// </summary>
        static readonly Subject<Unit> EmptySubject = new Subject<Unit>();
        
        public static void Attack(SkillInstanceID instanceId, Broadcaster broadcaster, SkillCharacter character, SkillInformation skillInfo, SkillTimelineSetting timeline, Observables observables, ServiceBroadcasterList actionBroadcasterList)
        {
            // Uses the character's stored angle, no time shift, and the character itself as
            // OwnCharacter.
            Attack(instanceId, broadcaster, character, skillInfo, timeline, character.Angle, TimeSpan.Zero, observables, actionBroadcasterList, character);
        }
        
        public static void Attack(SkillInstanceID instanceId, Broadcaster broadcaster, SkillCharacter character, SkillInformation skillInfo, SkillTimelineSetting timeline, float angle, TimeSpan shift, IObservable<TimeSpan> updatable, ServiceBroadcasterList actionBroadcasterList, SkillCharacter ownCharacter)
        {
            // The motion end, attack unbind and waza unbind notifiers all point at EmptySubject.
            var observables = new Observables
            {
                Updatable = updatable,
                MotionEndNotifier = EmptySubject,
                AttackUnbinder = EmptySubject,
                WazaUnbinder = EmptySubject
            };
            Attack(instanceId, broadcaster, character, skillInfo, timeline, angle, shift, observables, actionBroadcasterList, ownCharacter);
        }
        
        static void Attack(SkillInstanceID instanceId, Broadcaster broadcaster, SkillCharacter character, SkillInformation skillInfo, SkillTimelineSetting timeline, float angle, TimeSpan shift, Observables observables, ServiceBroadcasterList actionBroadcasterList, SkillCharacter ownCharacter)
        {
            var parameter = new Timeline.Parameter {
                InstaceID    = instanceId,
                ActionBroadcasterList = actionBroadcasterList,
                Position     = character.Controller.Mover.transform.position,
                Angle        = angle,
                Shift        = shift,
                Invoker      = character,
                SkillInfo    = skillInfo,
                Observables  = observables,
                OwnCharacter = ownCharacter,
                Events       = ((ServiceUpdatable)(object)observables.Updatable).Events
            };
            
            var skill = new Timeline(broadcaster, timeline, parameter);
            skill.Launch();
        }

        /// <summary>
        ///     作成されたWazaをコントローラーを使用して起動
        /// </summary>
        /// <param name="startNotifier">
        ///     スキルのTimeLineが起動した
        ///     時点で情報を流す
        /// </param>
        /// <param name="updatable">各サービスを駆動させるための System.IObservable trigger</param>
        public static void StartOwnWaza(Broadcaster broadcaster, SkillSetting skill, float angle, IObserver<SkillTimelineSetting> startNotifier, IObservable<Unit> updatable,
                                        CharacterExchanger characterExchanger)
        {
            var start = Time.time;
            
            // Each tick maps to seconds since this call: started at Time.time 10.0, a tick at
            // 10.35 gives 0.35 s. The captured start is shared by every subscriber of the stream.
            IObservable<TimeSpan> span = updatable.Select(x => TimeSpan.FromSeconds(Time.time - start ));            
            var command = new Command(broadcaster, skill, angle, startNotifier, characterExchanger);
            command.Invoke(span);
        }

        public static void StartOtherWaza(SkillInstanceID instanceID, Broadcaster broadcaster, SkillCharacter invoker, SkillInformation skillInfo, SkillTimelineSetting timeline, TimeSpan shift, IObservable<TimeSpan> updatable, ServiceBroadcasterList actionBroadcasterList, SkillCharacter ownCharacter, IObserver<Unit> attackUnbinder, IObserver<Unit> wazaUnbinder, bool isStandAloneSkill = false)
        {
            var observables = new Observables
            {
                Updatable = updatable,
                MotionEndNotifier = EmptySubject,
                AttackUnbinder = attackUnbinder ?? EmptySubject,
                WazaUnbinder = wazaUnbinder ?? EmptySubject
            };
            Launch(instanceID, broadcaster, invoker, skillInfo, timeline, shift, observables, actionBroadcasterList, ownCharacter, isStandAloneSkill);
        }
        
        public static void Launch(SkillInstanceID instanceID, Broadcaster broadcaster, SkillCharacter invoker, SkillInformation skillInfo, SkillTimelineSetting timeline, IObserver<Unit> attackUnbinder, IObserver<Unit> wazaUnbinder, IObserver<Unit> motionEndNotifier, IObservable<TimeSpan> updatable, ServiceBroadcasterList actionBroadcasterList, SkillCharacter ownCharacter, bool isStandAloneSkill = false)
        {
            var observables = new Observables
            {
                Updatable = updatable,
                MotionEndNotifier = motionEndNotifier,
                AttackUnbinder = attackUnbinder,
                WazaUnbinder = wazaUnbinder
            };
            // The public Launch applies no time shift.
            Launch(instanceID, broadcaster, invoker, skillInfo, timeline, TimeSpan.Zero, observables, actionBroadcasterList, ownCharacter, isStandAloneSkill);
        }
        
        static void Launch(SkillInstanceID instanceID, Broadcaster broadcaster, SkillCharacter invoker, SkillInformation skillInfo, SkillTimelineSetting timeline, TimeSpan shift, Observables observables, ServiceBroadcasterList actionBroadcasterList, SkillCharacter ownCharacter, bool isStandAloneSkill)
        {
            Vector3 position = Vector3.zero;
            // Direct, Normal, Combo and Instant use the Mover's live position. Target, Special and
            // Released use the position stored in the SkillCharacter, and any other trigger leaves
            // Vector3.zero.
            switch (skillInfo.Trigger)
            {
                case SkillTrigger.Direct:
                case SkillTrigger.Normal:
                case SkillTrigger.Combo:
                case SkillTrigger.Instant:
                    position = invoker.Controller.Mover.transform.position;
                    break;
                case SkillTrigger.Target:
                case SkillTrigger.Special:
                case SkillTrigger.Released:
                    position = invoker.Position;
                    break;
            }

            // Every trigger except Special builds a Timeline around the invoker.
            if (skillInfo.Trigger != SkillTrigger.Special)
            {
                var parameter = new Timeline.Parameter()
                {
                    InstaceID             = instanceID,
                    ActionBroadcasterList = actionBroadcasterList,
                    Position              = position,
                    Angle                 = invoker.Angle,
                    Shift                 = shift,
                    Invoker               = invoker,
                    SkillInfo             = skillInfo,
                    Observables           = observables,
                    OwnCharacter          = ownCharacter,
                    Events                = ((ServiceUpdatable)(object)observables.Updatable).Events,
                    IsStandAloneSkill     = isStandAloneSkill
                };
                
                var skill = new Timeline(broadcaster, timeline, parameter);
                skill.Launch();
            }
            else
            {
                // Special skills keep only the invoker's angle, identification and IsMySelf flag,
                // and isStandAloneSkill is not passed on.
                var parameter = new TimelineWithoutCharacter.Parameter()
                {
                    InstaceID             = instanceID,
                    ActionBroadcasterList = actionBroadcasterList,
                    Position              = position,
                    Angle                 = invoker.Angle,
                    InvokerIdentification = invoker.Identification,
                    IsMySelf              = invoker.IsMySelf,
                    Shift                 = shift,
                    SkillInfo             = skillInfo,
                    Observables           = observables,
                    OwnCharacter          = ownCharacter,
                    Events                = ((ServiceUpdatable)(object)observables.Updatable).Events,
                };
                
                var skillWithoutOwner = new TimelineWithoutCharacter(broadcaster, timeline, parameter);
                skillWithoutOwner.Launch();
            }
        }
    }
}
