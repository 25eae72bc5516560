/*
 * Shows a skill's predicted hit area and removes it when the skill's window ends or the skill is
 * cancelled. PredictiveIndicator holds the placement and timing and registers with the skill
 * broadcaster. Its OnLaunchSkill schedules SimpleIndicator to build the shape and later calls
 * Finish. SimpleIndicator creates a holder GameObject, asks TargetingAreaFactory for a rectangle
 * or a fan sized from the hit shape, and tears both down at the end. All timer subscriptions live
 * in one CompositeDisposable, so a single Finish stops them all.
 */
using System;
using UniRx;
using SolteRex;
using UnityEngine;
using Galvezo.Effect;
using Galvezo.UniRxExtension;

namespace Galvezo.Battle.Skill.PredictiveIndication
{
    public class PredictiveIndicator : ICancelable
    {
        private readonly IIndicatorImpl indicator;
        private SkillPredictiveSetting setting;
        private Transform parent;
        private Vector3 position;
        private float angle;
        private bool countdown;
        private float playSpeed;
        private PlayerSkillType skillType;
        private bool isStandAloneSkill;

        /// <summary>
        /// Places the area at the parent's origin with no extra yaw, so the setting's own offset
        /// and angle are relative to the parent.
        /// </summary>
        public PredictiveIndicator(
            Broadcaster broadcaster, 
            Transform parent,
            SkillPredictiveSetting setting,
            float playSpeed,
            PlayerSkillType skillType, 
            bool countdown = true,
            bool isStandAloneSkill = false)
            : this(broadcaster, parent, Vector3.zero, 0f, setting, playSpeed, skillType, countdown, isStandAloneSkill)
        {
        }

        private CompositeDisposable disposable = new CompositeDisposable();

        /// <summary>
        /// The fixed-position variant parents the area under Generator.FixedEffectRoot and leaves
        /// isStandAloneSkill false.
        /// </summary>
        public PredictiveIndicator(
            Broadcaster broadcaster,
            Vector3 position,
            float angle, 
            SkillPredictiveSetting setting,
            float playSpeed,
            PlayerSkillType skillType, 
            bool countdown = true) : this(broadcaster, Galvezo.Effect.Generator.FixedEffectRoot, position, angle, setting, playSpeed, skillType, countdown)
        {
        }

        public PredictiveIndicator(
            Broadcaster broadcaster, 
            Transform parent,
            Vector3 position, 
            float angle, 
            SkillPredictiveSetting setting, 
            float playSpeed, 
            PlayerSkillType skillType, 
            bool countdown = true,
            bool isStandAloneSkill = false)
        {
            this.setting = setting;
            this.parent = parent;
            this.position = position;
            this.angle = angle;
            this.countdown = countdown;
            this.playSpeed = playSpeed;
            this.skillType = skillType;
            this.isStandAloneSkill = isStandAloneSkill;

            broadcaster.Subscribe(this);
            
            indicator = new SimpleIndicator();
        }

        /// <summary>
        /// Shows the area at once and finishes when the timer that ToTimer builds for castTime
        /// fires; the setting's StartTime and DurationTime are not used here.
        /// </summary>
        public void OnLaunchSkill(TimeSpan castTime, IObservable<TimeSpan> updatable, Galvezo.Effect.TargetingArea.ColorType colorType)
        {
            indicator.Indicate(setting, parent, position, angle, countdown, colorType);

            updatable.ToTimer(castTime)
                .Subscribe(span => { Finish(); })
                .AddTo(disposable);
        }

        public void OnLaunchSkill(IObservable<TimeSpan> updatable, Galvezo.Effect.TargetingArea.ColorType colorType)
        {
            //スキルの発生時刻までにこのクラスが破棄されたら、スキル予測線を表示しないためComposisteDisposableで管理
            updatable.ToTimer(TimeSpan.FromSeconds(setting.StartTime / playSpeed))
                .Subscribe(_ => { indicator.Indicate(setting, parent, position, angle, countdown, colorType); })
                .AddTo(disposable);

            // Finish runs on the first tick at or past (StartTime + DurationTime) / playSpeed.
            // With StartTime 0.4, DurationTime 1.0 and playSpeed 2, the area shows at 0.2 s and
            // ends at 0.7 s. Finish disposes this subscription, so it fires once.
            updatable.SkipWhile(span => span < TimeSpan.FromSeconds((setting.DurationTime + setting.StartTime) / playSpeed))
                .Subscribe(span => { Finish(); })
                .AddTo(disposable);
        }
        
        //演出を終了する
        public void Finish()
        {
            // The drawn area is torn down before the timers are disposed; disposable is then set
            // to null, so later calls skip the disposal.
            if (indicator != null)
                indicator.Finish();

            if (disposable != null && (!disposable.IsDisposed))
            {
                disposable.Dispose();
                disposable = null;
            }
        }

        //スキルのキャンセル処理
        public void Cancel(SkillCancelReason reason)
        {
            switch (reason)
            {
                // Being attacked only ends the indication of Attack-type skills.
                case SkillCancelReason.OnAttacked:
                    if (skillType == PlayerSkillType.Attack)
                        Finish();
                    break;
                case SkillCancelReason.SkillBlowoff:
                case SkillCancelReason.SkillFleeToEdge:
                case SkillCancelReason.TutorialReset:
                    // For a stand-alone skill these three reasons leave the indication in place;
                    // every other reason below ends it.
                    if (!isStandAloneSkill)
                        Finish();
                    break;
                default:
                    Finish();
                    break;
            }
        }
    }

    //スキル予測線の情報を表示する
    public class SimpleIndicator : IIndicatorImpl
    {
        private GameObject effect;
        private TargetingArea targeting;

        /// <summary>
        /// The area's yaw is the caller's angle plus the setting's angle, and the offset is rotated
        /// by the same yaw: angle 0, setting.Angle 90 and OffsetZ 2 give an offset of about (2, 0,
        /// 0).
        /// </summary>
        public void Indicate(SkillPredictiveSetting setting, Transform parent, Vector3 position, float angle, bool countdown, Galvezo.Effect.TargetingArea.ColorType colorType)
        {
            var rotation = Quaternion.Euler(0f, angle + setting.Angle, 0f);
            var offset = rotation * new Vector3(setting.OffsetX, 0f, setting.OffsetZ);

            effect = new GameObject("PredictiveIndication");

            //予測線の位置情報をセット
            effect.transform.localPosition = position + offset;
            effect.transform.localRotation = rotation;
            // Local position and rotation are set while the object has no parent, and SetParent
            // with false keeps local values, so they end up relative to parent. On a character's
            // transform with position zero, the area sits at the rotated offset from the
            // character.
            effect.transform.SetParent(parent, false);

            // A hit shape that is neither a rectangle nor a circle creates the holder object but
            // no area.
            if (setting.HitShape is SkillRectangleSetting)
                IndicateRectangleShape(setting, effect.transform, angle, countdown, colorType);
            else if (setting.HitShape is SkillCircleSetting)
                IndicateCircleShape(setting, effect.transform, angle, countdown, colorType);

        }

        //長方形のスキルは長方形の予測線を表示
        private void IndicateRectangleShape(SkillPredictiveSetting setting, Transform effect, float angle, bool countdown, Galvezo.Effect.TargetingArea.ColorType colorType)
        {
            var rectangleSettings = setting.HitShape as SkillRectangleSetting;            
            if (rectangleSettings != null)
            {
                // Settings store half extents while the drawn rectangle uses full size, so
                // HalfLength 3 and HalfWidth 1 give a 6 by 2 area.
                var length = rectangleSettings.HalfLength * 2f;

                targeting = TargetingAreaFactory.Instance.GenerateSquare(effect, length, rectangleSettings.HalfWidth * 2f, Vector2.zero, colorType);
                
                //もし、このスキルの予測線がキャラクターに追従しないのなら、親子関係を解除
                if (!setting.Tracking)
                {
                    // Detaching leaves the area at its current world position while the holder
                    // keeps moving with its parent.
                    targeting.transform.parent = null;
                }

                targeting.StartAnimation(length, setting.DurationTime, 1.3f, setting.ScrollSpeed, true, setting.UseFlash);
            }
        }

        //円形のスキルは扇形の予測線を表示
        private void IndicateCircleShape(SkillPredictiveSetting setting, Transform effect, float angle, bool countdown, Galvezo.Effect.TargetingArea.ColorType colorType)
        {
            var circleSettings = setting.HitShape as SkillCircleSetting;
            if (circleSettings != null)
            {
                // The circle setting becomes a fan built from its radius and half angle.
                targeting = TargetingAreaFactory.Instance.GenerateFan(effect, circleSettings.Radius, circleSettings.HalfAngle, Vector2.zero, colorType);
                
                //もし、このスキルの予測線がキャラクターに追従しないのなら、親子関係を解除
                if (!setting.Tracking)
                {
                    targeting.transform.parent = null;
                }

                targeting.StartAnimation(circleSettings.Radius, setting.DurationTime, 1.3f, setting.ScrollSpeed, false, setting.UseFlash);
            }
        }

        //演出を終了する
        public void Finish()
        {
            // Nothing happens if Indicate never ran, because effect is only created there.
            if (effect != null)
            {
                // Destroying the holder would also destroy an area still attached to it. So the
                // area is detached first and, after its Disappear trigger, given one second before
                // it is destroyed.
                var animator = targeting.GetComponent<Animator>();
                if (animator)
                {
                    animator.SetTrigger("Disappear");
                    targeting.transform.parent = null;
                    targeting.Finish();
                    UnityEngine.Object.Destroy(targeting.gameObject, 1.0f); //1秒経ったら消えるように
                    
                    //エフェクトのみ先に削除
                    UnityEngine.Object.Destroy(effect);
                }
                else
                {
                    // Without an Animator the holder is destroyed at once, taking the area with it
                    // if it is still a child.
                    UnityEngine.Object.Destroy(effect);
                }
            }
        }
    }
}
