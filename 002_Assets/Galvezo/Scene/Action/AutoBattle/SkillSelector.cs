/*
 * Draws a skill for auto play by weighted lottery. Each listed skill starts at the configured
 * SkillWeight. Per draw, heal skills get weight 0 until HealInvokableTime has passed since
 * construction, skills drawn within WeightReduceTime are halved, and a Normal entry takes whatever
 * remains of SkillTotalWeight. LotSkill walks the cumulative weights and stamps the winner's time
 * in timers, which drives later halving.
 */
using System;
using UniRx;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SolteRex;
using Galvezo.Utility;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class SkillSelector
    {
        List<SkillWeight> weights;

        // スキルの使用時間を記録していくタイムリスト
        Dictionary<PlayerSkillType, System.DateTime> timers;

        // このSkillSelectorのインスタンスを作った時間、主にヒーラーの回復を制限するために
        readonly DateTime startTime;

        public SkillSelector(Dictionary<PlayerSkillType, SkillID> skills)
        {
            weights = skills.Select(e => new SkillWeight()
            {
                Type = e.Key,
                SkillId = e.Value,
                Weight = Locator.Instance.General.AutoPlaySetting.SkillWeight,
                IsHealSkill = SkillUtillity.IsHealSkill(e.Value)
            }).ToList();

            // MinValue means no skill starts out halved.
            timers = skills.ToDictionary(e => e.Key, _ => DateTime.MinValue);

            startTime = TimeSynchronizer.Now;
        }

        /// <summary>
        /// Default SkillID shared by every Normal entry.
        /// </summary>
        static SkillID dummyId = new SkillID();
        // 通常攻撃を発動するスキル
        static ValueTuple<PlayerSkillType, SkillID> normalAttack = new ValueTuple<PlayerSkillType, SkillID>(PlayerSkillType.Normal, dummyId);

        public ValueTuple<PlayerSkillType, SkillID> LotSkill(List<PlayerSkillType> includedTypes)
        {
            var lot = CreateLotteryList(includedTypes);
            var weightTotal = lot.Sum(x => x.Weight);
            // rand lies in [0, total). For weights 10, 5 and 85 with rand 12: 12 ≥ 10, so rand
            // becomes 2, and 2 < 5 picks the second entry.
            int rand = UnityEngine.Random.Range(0, weightTotal) % weightTotal;

            for(var i = 0; i < lot.Count; i++)
            {
                if (rand < lot[i].Weight)
                {
                    timers[lot[i].Type] = TimeSynchronizer.Now;
                    return new ValueTuple<PlayerSkillType, SkillID>(lot[i].Type, lot[i].SkillId);
                }

                rand -= lot[i].Weight;
            }

            // Reached only when the loop ends without a pick.
            return normalAttack;
        }

        List<SkillWeight> CreateLotteryList(List<PlayerSkillType> includedTypes)
        {
            // 修正したweightの作成
            var targetWeights = new List<SkillWeight>(weights.Where(e => includedTypes.Any(x => x == e.Type))
                .Select(x => 
                {
                    if (x.IsHealSkill)
                    {
                        if(TimeSynchronizer.Now - startTime <= Locator.Instance.General.AutoPlaySetting.HealInvokableTime)
                        {
                            x.Weight = 0;
                            return x;
                        }
                    }
                    if (timers.ContainsKey(x.Type))
                    {
                        if (TimeSynchronizer.Now - timers[x.Type] <= Locator.Instance.General.AutoPlaySetting.WeightReduceTime) 
                        {
                            // Integer halving, so 5 becomes 2.
                            x.Weight /= 2;
                        }
                    }

                    return x;
                })
                .ToList());

            // スキル選択用weight作成
            targetWeights.Add(new SkillWeight()
            {
                Type = PlayerSkillType.Normal,
                SkillId = dummyId,
                Weight = Locator.Instance.General.AutoPlaySetting.SkillTotalWeight - targetWeights.Sum(x => x.Weight)
            });

            return targetWeights;
        }
    }    
}
