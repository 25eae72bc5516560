/*
 * Base for skills driven by a timeline setting. The constructor registers with the skill
 * broadcaster. Launch asks the subclass for a play speed, scales the binding time by it, starts
 * the subclass services, plays the skill sound and then unregisters. Subclasses supply
 * GetPlaySpeed and LaunchServices, and Cancel does nothing unless a subclass overrides it.
 */
using Galvezo.Utility;
using Galvezo.Sound;
using System;
using System.Linq;
using UnityEngine;

using SolteRex;

namespace Galvezo.Battle.Skill
{
    /// <summary>
    /// タイムラインを使用するスキルの基底クラス
    /// </summary>
    public abstract class AbstractTimeline : ICancelable
    {
        /// <summary>
        /// 登録するスキルタイムラインの種類名リスト
        /// </summary>
        public static readonly SkillTimelineType[] TimelineTypeList = Enum.GetValues(typeof(SolteRex.SkillTimelineType)).OfType<SkillTimelineType>().ToArray();

        protected Broadcaster SkillInstance;
        protected SkillTimelineSetting Setting;

        public AbstractTimeline(Broadcaster skillInstance, SkillTimelineSetting setting)
        {
            SkillInstance = skillInstance;
            Setting = setting;

            SkillInstance.Subscribe(this);
        }

        public void Launch()
        {
            float playSpeed = GetPlaySpeed();
            // The binding time is divided by play speed, so a BindingTime of 3 seconds at speed 2
            // binds for 1.5 seconds. A speed of zero yields infinity, which TimeSpan.FromSeconds
            // rejects with an exception.
            LaunchServices(playSpeed, TimeSpan.FromSeconds(Setting.BindingTime / playSpeed));

            // Only the first entry of limitTimes goes to the sound player, so the array needs at
            // least one element.
            SkillSoundPlayer.Instance.Play(Setting.ID.Value, Setting.limitTimes[0], SkillInstance);

            SkillInstance.Unsubscribe(this);
        }

        protected abstract float GetPlaySpeed();

        protected abstract void LaunchServices(float playSpeed, TimeSpan bindingDuration);

        public virtual void Cancel(SkillCancelReason reason)
        {

        }
    }
}
