/*
 * Holds one player's auto-battle decision state: the environment and agent, the current target or
 * guide, the battle type, a chosen next skill, a normal-attack flag and the current Task. A Task
 * is set from outside, and CalculateAction hands off to it. shouldRecalculate reports when no task
 * is set or the task has left the Continuing state. Resetting the task is how other code forces a
 * new decision. GetInvokableSkills lists the auto-battle skills the current character can use
 * right now, and always ends with the default attack.
 */
using System.Collections.Generic;
using System.Linq;
using Galvezo.Generic.Skill;
using Galvezo.Map;
using Galvezo.Scene.Action.Input;
using SolteRex;
using UniRx;
using UnityEngine;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class Attitude
    {
        InputPresenter inputPresenter;
        /// <summary>
        /// Null until SetTask is called. ResetTask clears it again, which makes shouldRecalculate
        /// return true.
        /// </summary>
        Task task;

        public Attitude(Environment _environment, PlayerCharacter _player, AutoBattle.Type _battleType, Galvezo.Scene.Action.Input.InputPresenter _inputPresenter)
        {
            environment = _environment;
            player = _player;
            battleType = _battleType;
            // Uses the same Agent that Navigation holds, so movement queries and the agent's
            // enabled state refer to one NavMeshAgent.
            agent = environment.navigation.agent;
            inputPresenter = _inputPresenter;
        }

        public Environment environment { get; private set; }
        public Agent agent { get; private set; }
        public MonoBehaviour target { get; set; }
        public float targetSize { get; set; }
        public GuideObject targetGuide { get; set; }
        public bool isObstacle { get; set; }
        public PlayerCharacter player { get; private set; }
        public AutoBattle.Type battleType { get; private set; }
        public bool? IsNormalAttack { get; private set; }
        /// <summary>
        /// A pair of player skill type and skill ID. Null means no skill has been chosen yet.
        /// </summary>
        public System.ValueTuple<PlayerSkillType, SkillID>? NextSkill { get; private set; }
        public bool ForceInvokeSkill { get; set; }

        public bool shouldRecalculate()
        {
            if (task == null)
                return true;

            return task.state != Task.State.Continuing;
        }

        public void SetTask(Task _task)
        {
            task = _task;
        }

        public void ResetTask()
        {
            task = null;
        }

        public void SetBattleType(AutoBattle.Type type)
        {
            battleType = type;
        }

        public void SetNormalAttack(bool? normalAttack)
        {
            IsNormalAttack = normalAttack;
        }

        public void SetNextSkill(System.ValueTuple<PlayerSkillType, SkillID>? nextSkill)
        {
            NextSkill = nextSkill;
        }

        /// <summary>
        /// True only when a next skill is set and its SkillID appears among the current character's
        /// normal-attack IDs or auto-battle skill values. For example, a skill chosen before
        /// switching to another character gives false.
        /// </summary>
        public bool ContainsNextSkill()
        {
            var skill = player.CharacterDeck.CurrentCharacter.Skill;
            return NextSkill != null && (skill.NormalAttackSkillIds.Any(x => x == NextSkill.Value.Item2) ||
                skill.AutoBattleSkillIds.Any(x => x.Value == NextSkill.Value.Item2));
        }

        /// <summary>
        /// 現在の状況(今すぐ使用できるステータスか)を考慮して、
        /// 他者に対して使った事のあるSkillの状態で使用可能なもの
        /// (攻撃するもの、回復するもの)を判定する
        /// </summary>
        public List<PlayerSkillType> GetInvokableSkills()
        {
            var index = player.CurrentNumber.Value;
            var skillParameters = player.CharacterDeck.CurrentCharacter.Skill.SkillParameters;
            var skillTypes = player.CharacterDeck.CurrentCharacter.Skill.AutoBattleSkillIds
                .Where(x =>
                {
                    // First throws if a skill key has no matching entry in SkillParameters, so
                    // every auto-battle skill needs a parameter entry.
                    var aura = skillParameters.First(i => i.Key == x.Key).Value.aura.Value;
                    // A skill is kept only if the Waza input reports it invokable for this
                    // character slot and current aura covers its cost. For example, aura 30
                    // against a cost of 40 drops it.
                    return inputPresenter.Waza.Invokable(index, x.Key)
                        && player.Aura.Current.Value >= aura;
                }
                ).Select(x => x.Key ).ToList();

            // Added after the filter, so the list is never empty even when no skill qualifies.
            skillTypes.Add(PlayerSkillType.AttackSkill_Default);

            return skillTypes;
        }

        public Action CalculateAction()
        {
            // The task must have been set first; with a null task this throws
            // NullReferenceException.
            return task.CalculateAction();
        }
    }
}
