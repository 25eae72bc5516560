/*
 * Launches waza skills looked up by deck index and skill type. Launch checks the lookup and
 * Invokable, then calls the startWaza delegate with an unbinder from Bind. When that unbinder
 * completes, Invoking is cleared. The Invoking setter reports to the mediator, which turns this
 * control's Invokable off while a skill runs and back on afterwards, so SetMediator must run
 * before any launch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using SolteRex;

namespace Galvezo.Character.Avatar.Provisional
{
    public class OwnWazaControl : ISkillControl
    {
        public delegate void StartWaza(SkillID skillId, int deckIndex, PlayerSkillType skillType, float angle, IObserver<Unit> unbinder, IObserver<Unit> motionEndNotifier);

        SkillControlMediator mediator;
        protected Subject<Unit> unbinder;
        protected IDisposable unbinderDisposable;
        protected StartWaza startWaza;
        public Action OnSkillInvoke;

        public Dictionary<int, Dictionary<PlayerSkillType, SkillID>> Skills { get; private set; }

        bool invoking;

        public bool Invoking
        {
            get
            {
                return invoking;
            }
            private set
            {
                invoking = value;

                if (invoking)
                {
                    mediator.Invoke(ControlType.Waza);
                }
                else
                {
                    mediator.FinishToInvoke(ControlType.Waza);
                }
            }
        }

        public bool Invokable { get; private set; }

        public OwnWazaControl(StartWaza startWaza)
        {
            this.startWaza = startWaza;
            Skills = new Dictionary<int, Dictionary<PlayerSkillType, SkillID>>();
        }

        /// <summary>
        /// The dictionary is stored as given, so later changes by the caller are seen here.
        /// </summary>
        public void ChangeUsableSkills(Dictionary<int, Dictionary<PlayerSkillType, SkillID>> skills)
        {
            Skills = skills;
        }

        public void Launch(float angle, int deckIndex, PlayerSkillType skillType)
        {
            // A missing deck index or skill type returns quietly, with no callback.
            if (!Skills.ContainsKey(deckIndex) || !Skills[deckIndex].ContainsKey(skillType)) return;

            // A launch is skipped while a skill runs (Invokable false) or when the entry is null.
            if (!Invokable || Skills[deckIndex][skillType] == null) return;

            startWaza(Skills[deckIndex][skillType], deckIndex, skillType, angle, Bind(), new Subject<Unit>());

            if (OnSkillInvoke != null)
            {
                // Runs after the skill has started and Invoking has been set.
                OnSkillInvoke();
            }
        }

        public Subject<Unit> Bind()
        {
            // The previous subscription is dropped so that an older unbinder completing later
            // cannot clear Invoking for the new skill.
            if (unbinderDisposable != null)
            {
                unbinderDisposable.Dispose();
                unbinderDisposable = null;
            }

            Invoking = true;
            unbinder = new Subject<Unit>();
            // Completing the returned subject marks the skill finished and re-enables this control
            // through the mediator.
            unbinderDisposable = unbinder.Subscribe(unit => { }, () => Invoking = false);

            return unbinder;
        }

        public void EnableToInvoke(bool flag)
        {
            Invokable = flag;
        }

        public void SetMediator(SkillControlMediator mediator)
        {
            this.mediator = mediator;
        }
    }
}
