/*
 * Plays a skill animation on the character's Motion for a timed window of the time stream and
 * signals when the window ends. The constructor registers with the broadcaster and pause events,
 * then starts the cross-fade at once or on a timer at the scaled start time. It also sets a second
 * timer at the scaled end, delayed one Update frame, that emits on MotionEndNotifier. Complete
 * disposes the timers, resumes the motion, completes the notifier and detaches; it runs when that
 * timer's sequence completes, or from Finish. Only Finish also fades back to the default motion.
 */
using System;
using Diag = System.Diagnostics;
using UniRx;
using static Galvezo.Battle.Skill.ServiceUpdatable;
using Galvezo.UniRxExtension;
using Galvezo.Character.Animation;
using SolteRex;

namespace Galvezo.Battle.Skill
{
    public class Motion : ICancelable, IResumable
    {
        /// <summary>
        /// Bundles the constructor inputs; Shift is a base offset into the clip, and the setting's
        /// ShiftStartTime is added to it.
        /// </summary>
        public struct Parameter
        {
            public Broadcaster SkillInstance;
            public SkillMotionSetting Setting;
            public TimeSpan Shift;
            public System.IObservable<TimeSpan> Updatable;
            public Galvezo.Character.Animation.Motion Motion;
            public System.IObserver<Unit> MotionEndNotifier;
            public UpdatableEvents UpdatableEvents;
            public float PlaySpeed;
            public PlayerSkillType SkillType;
        }

        Broadcaster SkillInstance;
        Galvezo.Character.Animation.Motion motion;
        System.IObserver<Unit> motionEndNotifier;
        SkillMotionSetting setting;
        TimeSpan shift;
        System.IObservable<TimeSpan> updatable;
        float motionSpeed;
        UpdatableEvents updatableEvents;

        PlayerSkillType skillType;

        CompositeDisposable startDisposable;
        CompositeDisposable finishDisposable;

        public Motion(Parameter parameter)
        {
            this.SkillInstance = parameter.SkillInstance;
            this.SkillInstance.Subscribe(this);

            this.motion = parameter.Motion;
            this.motionEndNotifier = parameter.MotionEndNotifier;
            this.setting = parameter.Setting;
            this.shift = parameter.Shift;
            this.skillType = parameter.SkillType;
            this.updatable = parameter.Updatable;
            this.motionSpeed = parameter.PlaySpeed;
            this.updatableEvents = parameter.UpdatableEvents;

            updatableEvents.OnPause += Pause;
            updatableEvents.OnResume += Resume;

            startDisposable = new CompositeDisposable();
            // A start time of zero or less starts the motion inside the constructor, and
            // StartMotion then clears startDisposable.
            if (setting.StartTime <= 0.0f)
            {
                StartMotion(TimeSpan.FromSeconds(0));
            }
            else
            {
                updatable
                    .ToTimer(TimeSpan.FromSeconds(setting.StartTime / motionSpeed))
                    .Subscribe(StartMotion)
                    .AddTo(startDisposable);
            }

            finishDisposable = new CompositeDisposable();
            // The end falls at (StartTime + DurationTime) / speed, so 0.5 + 1 at speed 2 gives
            // 0.75 s. DelayFrame pushes the notification one Update frame later.
            updatable
                .ToTimer(TimeSpan.FromSeconds((setting.StartTime + setting.DurationTime) / motionSpeed))
                .DelayFrame(1, FrameCountType.Update)
                .Subscribe(_ =>
                {
                    motionEndNotifier.OnNext(Unit.Default);
                }, Complete)
                .AddTo(finishDisposable);
        }

        void StartMotion(TimeSpan _)
        {
            if (startDisposable != null)
            {
                startDisposable.Dispose();
                startDisposable = null;
            }

            // A transition of zero or less is used as zero; otherwise it is scaled by the skill
            // speed.
            var transitionTime = TimeSpan.FromSeconds(setting.TransitionTime <= 0 ? 0 : setting.TransitionTime / motionSpeed);
            // ShiftStartTime is added unscaled, while the duration below is divided by the speed.
            var shift = this.shift.Add(TimeSpan.FromSeconds(setting.ShiftStartTime));
            // Playback rate is the setting's speed times the skill speed, so 1.5 × 2 gives 3.
            motion.CrossFade(setting.MotionName, TimeSpan.FromSeconds(setting.DurationTime / motionSpeed), transitionTime, shift, setting.PlaySpeed * motionSpeed);
        }

        public void Finish()
        {
            if (startDisposable != null)
            {
                startDisposable.Dispose();
                startDisposable = null;
            }

            // Only the cancel path fades back to the default motion; the timed end goes straight
            // to Complete.
            motion.CrossFadeToDefault();
            Complete();
        }

        void Complete()
        {
            if (finishDisposable != null)
            {
                finishDisposable.Dispose();
                finishDisposable = null;
            }
            // Resumes so a motion paused when the skill ends is not left frozen.
            motion.Resume();
            motionEndNotifier.OnCompleted();

            this.updatableEvents.OnPause -= Pause;
            this.updatableEvents.OnResume -= Resume;

            this.SkillInstance.Unsubscribe(this);
        }

        /// <summary>
        /// Stun, hit, down and waza execution keep the animation; untargeting ends only Active
        /// skills; any other reason ends it.
        /// </summary>
        public virtual void Cancel(SkillCancelReason reason)
        {
            switch (reason)
            {
                case SkillCancelReason.CanceledByStunt:
                case SkillCancelReason.CanceledByHit:
                case SkillCancelReason.CanceledByDown:
                case SkillCancelReason.WazaExecute:
                    {
                        break;
                    }
                case SkillCancelReason.CanceledByUnTargeting:
                    {
                        if (skillType == PlayerSkillType.Active)
                        {
                            Finish();
                        }
                        break;
                    }
                default:
                    {
                        Finish();
                        break;
                    }
            }
        }

        public void Resume()
        {
            this.motion.Resume();
        }

        /// <summary>
        /// Unlike the other skill parts, this passes the pause duration on to the motion.
        /// </summary>
        public void Pause(TimeSpan duration)
        {
            this.motion.Pause(duration);
        }
    }
}
