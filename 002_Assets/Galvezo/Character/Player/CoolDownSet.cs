/*
 * Keeps one CoolDownTime for each of a fixed list of six player skill types, all created idle at
 * construction. Reset and the per-frame Update walk that same list. Lookups by a type outside the
 * list return null or do nothing.
 */
namespace Galvezo.Character.Player
{
    using SolteRex;
    using Galvezo.Character.Status;
    using System.Collections.Generic;

    // クールダウン時間管理クラス
    public class CoolDownSet
    {
        private Dictionary<PlayerSkillType, CoolDownTime> coolDownTimes;
        /// <summary>
        /// These six types are the only keys in coolDownTimes, and every loop goes through this
        /// array.
        /// </summary>
        private PlayerSkillType[] types = new PlayerSkillType[]{
                  PlayerSkillType.Special,
                  PlayerSkillType.Change,
                  PlayerSkillType.Skill1,
                  PlayerSkillType.Skill2,
                  PlayerSkillType.Skill3,
                  PlayerSkillType.Flick
          };
        public CoolDownSet()
        {
            this.coolDownTimes = new Dictionary<PlayerSkillType, CoolDownTime>();

            for (int i = 0;i < types.Length;i++)
            {
                this.coolDownTimes.Add(types[i], new CoolDownTime());
            }
        }

        public CoolDownTime Change
        {
            get
            {
                return this.coolDownTimes[PlayerSkillType.Change];
            }
        }
        public CoolDownTime Flick
        {
            get
            {
                return this.coolDownTimes[PlayerSkillType.Flick];
            }
        }

        /// <summary>
        /// Returns null for a type outside the six, so callers must check the result.
        /// </summary>
        public CoolDownTime GetCoolTime(PlayerSkillType type)
        {
            if (coolDownTimes.ContainsKey(type))
            {
                return coolDownTimes[type];
            }
            else
            {
                return null;
            }
        }

        // 全てのクールダウン時間をリセット
        public void Reset()
        {
            for (int i = 0;i < types.Length;i++)
            {
                // SetTime(0, 0) zeroes the full and remaining time and clears IsCoolTime.
                this.coolDownTimes[types[i]].SetTime(0, 0);
            }
        }

        // 全てのクールダウン時間を更新（各クールタイマーがクールタイム中かどうかでチェックする。）
        public void Update(float time)
        {
            for (int i = 0;i < types.Length;i++)
            {
                // Only timers flagged as cooling advance. Because CoolDownTime.Update reads the
                // flag before subtracting, a timer that just reached zero or below is passed once
                // more and then clears its flag: remaining 0.1 with time 0.2 goes to -0.1, and the
                // next call sets IsCoolTime to false.
                if (this.coolDownTimes[types[i]].IsCoolTime.Value)
                {
                    this.coolDownTimes[types[i]].Update(time);
                }
            }
        }

        // 指定したスキルタイプのクールダウン時間を更新
        public void Update(PlayerSkillType type, float time)
        {
            // Unknown types are ignored. Unlike the bulk Update, this advances the timer even when
            // it is not cooling, which also refreshes IsCoolTime.
            if (!coolDownTimes.ContainsKey(type))
            {
                return;
            }
            this.coolDownTimes[type].Update(time);
        }
    }
}
