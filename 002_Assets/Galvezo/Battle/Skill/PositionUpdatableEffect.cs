/*
 * Keeps a skill effect attached to a moving target. An Effect is created from the setting, and on
 * every time tick from the scaled start time until just before the scaled end time, its position
 * is set to the target's current position plus the offset function's current position. The object
 * registers with the skill broadcaster when it is built. Finish is reached from the end-time timer
 * or from Cancel; it disposes both time subscriptions and unregisters the object.
 */
using System;
using UnityEngine;
using SolteRex;
using UniRx;
using Galvezo.Effect;
using Galvezo.UniRxExtension;

namespace Galvezo.Battle.Skill
{
    //座標を更新する可能性があるエフェクト
    public class PositionUpdatableEffect : ICancelable, IResumable
    {
        private Broadcaster skillInstance;
        private Effect effect;
        private SkillEffectSetting setting;
        private CompositeDisposable disposable = new CompositeDisposable();
        private TimeSpan startTime;
        private TimeSpan endTime;
        private PlayerSkillType skillType;
        private GameObject target;
        private Func<Effect.Transform> offset;

        public PositionUpdatableEffect(Broadcaster skillInstance, SkillEffectSetting setting, GameObject target, Func<Effect.Transform> offset, IObservable<TimeSpan> updatable, ServiceUpdatable.UpdatableEvents events, float playSpeed, PlayerSkillType skillType)
        {
            this.skillInstance = skillInstance;
            this.offset = offset;
            this.setting = setting;
            this.skillType = skillType;
            skillInstance.Subscribe(this);
            effect = new Effect(skillInstance, setting, offset, updatable, events, playSpeed, skillType, false);
            // Setting times are divided by playSpeed, so faster playback shortens the window:
            // StartTime 1.0 and DurationTime 2.0 at playSpeed 2 give a start of 0.5 s and an end
            // of 1.5 s.
            startTime = TimeSpan.FromSeconds(setting.StartTime / playSpeed);
            endTime = TimeSpan.FromSeconds((setting.StartTime + setting.DurationTime) / playSpeed);
            this.target = target;

            //指定した時刻になったら、座標を更新する
            updatable
                .SkipWhile((span) => span < startTime)
                .TakeWhile((span) => span < endTime)
                .Subscribe(UpdatePosition)
                .AddTo(disposable);

            // Both subscriptions share one CompositeDisposable, so a single Dispose in Finish
            // stops the position updates and the end timer together.
            updatable.ToTimer(endTime)
                .Subscribe(_ => { Finish(); })
                .AddTo(disposable);
        }

        //座標を更新する
        private void UpdatePosition(TimeSpan elapsed)
        {
            // The offset function is called on every tick rather than once, so a changing offset
            // is picked up; the rotation is always reset to identity.
            effect.UpdatePosition(target.transform.position + offset().position, Quaternion.identity);
        }

        //演出を終了する
        public void Finish()
        {
            // The IsDisposed check lets a repeated Finish call, such as the end timer after a
            // cancel, pass without disposing again.
            if (disposable != null && (!disposable.IsDisposed))
            {
                disposable.Dispose(); 
            }
            skillInstance.Unsubscribe(this);
        }

        //スキルのキャンセル処理
        public void Cancel(SkillCancelReason reason)
        {
            switch (reason)
            {
                // A SkillDestroy reason leaves the effect running until its own end time.
                case SkillCancelReason.SkillDestroy:
                    break;
                case SkillCancelReason.PlayerLoggedOut:
                case SkillCancelReason.PlayerDown:
                    if (!setting.KeepAfterLogoutOrDown)
                        Finish();
                    break;
                case SkillCancelReason.InputOtherSkill:
                    if (!setting.KeepAfterSkillDerivation)
                    {
                        Finish();
                    }
                    break;
                case SkillCancelReason.OnAttacked:
                    if (skillType == PlayerSkillType.Attack)
                        Finish();
                    break;
                default:
                    Finish();
                    break;
            }
        }

        public void Resume()
        {
            
        }

        public void Pause(TimeSpan duration)
        {
            
        }
    }
}
