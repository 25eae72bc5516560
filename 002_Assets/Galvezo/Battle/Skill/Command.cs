/*
 * Registers with the launch broadcaster and, when invoked, starts the skill's timeline either
 * directly or through a character exchange. Without an exchanger, the timeline setting is pushed
 * to startNotifier and the notifier is completed. With one, the exchanger receives the timeline,
 * the notifier and the update stream, and drives the start itself. Either way, the command
 * unregisters at the end of Invoke.
 */
using Galvezo.Scene.Action.Character;
using Galvezo.UniRxExtension;
using System;
using UniRx;

using SolteRex;
using Galvezo.Utility;

namespace Galvezo.Battle.Skill
{
    /// <summary>
    /// 使用者が送信するコマンド単位
    /// </summary>
    public class Command : ICancelable
    {
        private Broadcaster skillLaunchInstance;

        private SkillSetting skill;

        private IObserver<SkillTimelineSetting> startNotifier;
        private CharacterExchanger characterExchanger;

        public Command(Broadcaster skillLaunchInstance, SkillSetting skill, float angle, IObserver<SkillTimelineSetting> startNotifier, CharacterExchanger characterExchanger)
        {
            this.skillLaunchInstance = skillLaunchInstance;
            this.skill = skill;

            this.startNotifier = startNotifier;
            this.characterExchanger = characterExchanger;

            this.skillLaunchInstance.Subscribe(this);
        }

        public void Invoke(IObservable<TimeSpan> updatable)
        {
            if (characterExchanger != null)
            {
                characterExchanger.ExchangeWithSkill(skill.Timeline, startNotifier, updatable);
            }
            else {
                startNotifier.OnNext(skill.Timeline);
                startNotifier.OnCompleted();
            }

            this.skillLaunchInstance.Unsubscribe(this);
        }

        /// <summary>
        /// Cancel leaves the registration in place; only Invoke removes it.
        /// </summary>
        public void Cancel(SkillCancelReason reason)
        {
        }
    }
}
