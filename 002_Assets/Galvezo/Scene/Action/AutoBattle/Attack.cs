/*
 * Runs one auto-battle attack attempt. Each CalculateAction call picks or reuses a skill, then
 * returns Stop, Leave, Move or UseSkill based on the distance to the target's rim. The chosen
 * skill is kept on the shared Attitude through SetNextSkill. It is redrawn when none is stored or
 * when ReLotTime has passed since decidedTime. Once a use action is returned, skillUsed latches:
 * CalculateState reports Completed and later calls return Stop.
 */
using SolteRex;
using UnityEngine;
using Galvezo.Utility;
using Galvezo.Sound;
using UniRx;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class Attack : Task
    {
        bool skillUsed = false;
        Move moveAction = new Move();
        Leave leaveAction = new Leave();
        Stop stopAction = new Stop();
        UseSkill useSkillAction = new UseSkill();
        /// <summary>
        /// Skills whose minimum range is below this length never trigger a Leave.
        /// </summary>
        readonly float ignoreLeaveInsideLength = 1f; //最低リーブ範囲
        System.DateTime decidedTime;

        public Attack(Attitude _attitude) : base(_attitude)
        {
            decidedTime = TimeSynchronizer.Now;
        }

        protected override void CalculateState()
        {
            // スキルを発動できたなら終了、ターゲットがいないなら失敗
            if (skillUsed)
            {
                _state = State.Completed;
            }

            // Checked after the completion test, so a missing target overrides Completed with
            // Failed.
            if(attitude.target == null)
            {
                _state = State.Failed;
            }
        }

        System.ValueTuple<PlayerSkillType, SkillID> GetNextSkill()
        {
            decidedTime = TimeSynchronizer.Now;

            System.ValueTuple<PlayerSkillType, SkillID> nextSkill;

            // auto時に平均で一定間隔でスキルを発動する
            if (attitude.battleType == AutoBattle.Type.UseSkill)
            {
                nextSkill = attitude.player.CharacterDeck.CurrentSkill.SkillSelector.LotSkill(attitude.GetInvokableSkills());

                bool normalAttack =  nextSkill.Item1 == PlayerSkillType.Normal;
                if(normalAttack)
                {
                    // The lottery's Normal entry carries a placeholder ID, so the player's actual
                    // next normal attack replaces it.
                    nextSkill = new System.ValueTuple<PlayerSkillType, SkillID>(PlayerSkillType.Normal, attitude.player.GetNextNormalAttack());
                }
            }
            else
            {
                nextSkill = new System.ValueTuple<PlayerSkillType, SkillID>(PlayerSkillType.Normal, attitude.player.GetNextNormalAttack());
            }

            attitude.SetNextSkill(nextSkill);
            return nextSkill;
        }

        public override Action CalculateAction()
        {
            /***** スキルを発動できたなら終了、ターゲットがいないなら失敗 *****/
            if(skillUsed || !attitude.target)
            {
                // Clears the stored skill so a later call draws afresh.
                attitude.SetNextSkill(null);
                return stopAction;
            }


            /***** invokeスキル *****/
            // invokeしたスキルがないか、抽選から一定時間が経過していれば抽選しなおし
            var nextSkill = !attitude.ContainsNextSkill()
                || TimeSynchronizer.Now - decidedTime > Locator.Instance.General.AutoPlaySetting.ReLotTime
                ? GetNextSkill()
                : attitude.NextSkill.Value;


            /***** 回復スキル *****/
            if(SkillUtillity.IsHealSkill(nextSkill.Item2) && attitude.player.Status.Hp.Value < attitude.player.Status.MaxHp.Value)
            {                
                // A heal skill is used at once, skipping the range checks, but only while HP is
                // below its maximum.
                skillUsed = true;
                return useSkillAction;
            }

            var targetPos = attitude.target.transform.localPosition;
            var ownPos = attitude.agent.NavAgent.transform.localPosition;

            var range = SkillUtillity.SkillRange(nextSkill.Item2);

            // Distance is measured to the nearest point on the target's rim, which is half of
            // targetSize from its centre.
            var nearPos = GetNearbyPoint(ownPos, targetPos, attitude.targetSize / 2);
            var subRange = range.Item2 - range.Item1;
            // A forced invoke skips the range checks once and clears the flag.
            if (attitude.ForceInvokeSkill)
            {
                attitude.ForceInvokeSkill = false;
            }
            else
            {
                // Inside is tested first, so when both thresholds hold the unit backs off.
                if(IsInsideSkillRange(range.Item1, subRange, ownPos, nearPos)) return leaveAction;
                if(IsOutsideSkillRange(range.Item2, subRange, ownPos, nearPos)) return moveAction;
            }

            skillUsed = true;
            return useSkillAction;
        }

        /// <summary>
        /// Returns the point on a circle of the given radius around target, on the side facing
        /// invoker, or invoker itself when it is already inside that circle. With target at the
        /// origin and radius 1, invoker (3,0,0) gives (1,0,0). For invoker (0.5,0,0), newPos is
        /// (1,0,0) and the offset (-0.5,0,0) disagrees in sign on x, so invoker is returned and the
        /// distance becomes zero.
        /// </summary>
        Vector3 GetNearbyPoint(Vector3 invoker, Vector3 target, float radius)
        {
            var newPos = target + (invoker - target).normalized * radius;

            // targetからinvokerまでの直線とtargetからnewPosまでの直線がおなじ向きのとき
            // 言い換えると　軸に対して直線方向が一致するとき
            var invecNorm = (invoker - target).normalized;
            var parmatekaNorm = (invoker - newPos).normalized;
            var dot1 = invecNorm.x > 0 && parmatekaNorm.x > 0;
            var dot2 = invecNorm.x < 0 && parmatekaNorm.x < 0;
            var dot3 = invecNorm.z > 0 && parmatekaNorm.z > 0;
            var dot4 = invecNorm.z < 0 && parmatekaNorm.z < 0;
            var outside = dot1 || dot2 || dot3 || dot4;

            return outside ? newPos : invoker;
        }


        /// <summary>
        /// Moves are requested until the unit is within maxRange minus a margin of
        /// rangeSize*(1-FarRangeRaito), capped at FarthestRange. For range 2–6 and ratio 0.75, the
        /// margin is 1 and the threshold is 5, so a squared distance above 25 returns true.
        /// </summary>
        bool IsOutsideSkillRange(float maxRange, float rangeSize, Vector3 invoker, Vector3 target)
        {
            // レンジに誰かが外れてないか
            var farsubone = rangeSize * (1f - Locator.Instance.General.AutoPlaySetting.FarRangeRaito);
            var farsubtwo = maxRange - Mathf.Clamp(farsubone, 0f, Locator.Instance.General.AutoPlaySetting.FarthestRange);
            return (invoker - target).sqrMagnitude > farsubtwo * farsubtwo;
        }

        /// <summary>
        /// Leave is requested when closer than minRange plus rangeSize*(1-NearRangeRaito), capped
        /// at NearestRange. The same 2–6 example gives a threshold of 3.
        /// </summary>
        bool IsInsideSkillRange(float minRange, float rangeSize, Vector3 invoker, Vector3 target)
        {
            if(minRange < ignoreLeaveInsideLength) return false;
            
            var nearsubone = rangeSize * (1f - Locator.Instance.General.AutoPlaySetting.NearRangeRaito);
            var nearsubtwo = minRange + Mathf.Clamp(nearsubone, 0f, Locator.Instance.General.AutoPlaySetting.NearestRange);
            return (invoker - target).sqrMagnitude < nearsubtwo * nearsubtwo;
        }
    }
}
