/*
 * Drives auto battle for one player character. The constructor adds a NavMeshAgent to the
 * character's GameObject and builds the chain Agent, Navigation, Environment, Attitude and Thinker
 * around that one agent. It also clears the decision task whenever the current character number
 * changes. OnUpdate does nothing while the agent is disabled or the character is knocked out or
 * switching. Otherwise it asks the thinker for an action, runs it, and turns the result into
 * InputPresenter calls. Move and Leave steer, Stop halts, and UseSkill stops moving, then attacks
 * or publishes a skill depending on the battle type.
 */
using Galvezo.Scene.Action.Input;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;
using Galvezo.Character.Player;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class AutoBattle
    {
        public enum Type
        {
            /// <summary>
            /// None keeps the agent disabled, which also stops OnUpdate from doing anything.
            /// </summary>
            None,
            NoUseSkill,
            UseSkill
        }

        Agent agent;
        Thinker thinker;
        Action.Result result;
        PlayerCharacter playerCharacter;
        InputPresenter inputPresenter;


        public AutoBattle(
            Controller _actionController,
            MapObjectController _mapObjectController,
            PlayerCharacter _playerCharacter,
            InputPresenter _inputPresenter)
        {
            playerCharacter = _playerCharacter;
            inputPresenter = _inputPresenter;
            var go = playerCharacter.Controller.gameObject;
            // Each constructed AutoBattle adds its own NavMeshAgent component to the character's
            // GameObject.
            var navMeshAgent = go.AddComponent<UnityEngine.AI.NavMeshAgent>();
            agent = new Agent(navMeshAgent);
            var navigation = new Navigation(agent);
            var environment = new Environment(_actionController, _mapObjectController, navigation);
            var attitude = new Attitude(environment, playerCharacter, _playerCharacter.AutoBattleType.Value, inputPresenter);
            thinker = new Thinker(attitude);
            // Clearing the task on a character change makes the next update pick a new task for
            // the new character. AddTo ties the subscription's lifetime to the GameObject.
            playerCharacter.CurrentNumber.Subscribe(_ => attitude.ResetTask()).AddTo(go);
        }

        public PlayerCharacter Character { get { return playerCharacter; } }

        /// <summary>
        /// Sets the type and drops the current task before enabling or disabling the agent. The
        /// next active update therefore starts a fresh decision under the new type.
        /// </summary>
        public void Activate(Type type)
        {
            thinker.attitude.SetBattleType(type);
            thinker.attitude.ResetTask();
            var flg = (Type.None != type);
            agent.Activate(flg);
        }

        /// <summary>
        /// AIを地道にUpdate
        /// </summary>
        public void OnUpdate()
        {
            if (agent.IsActive == false) return;
            if (playerCharacter.IsKnockedOut || playerCharacter.IsExchanging) return;

            thinker.Update();
            var action = thinker.CalculateAction();

            // Kept in a field; only this method reads it.
            result = action.DoAction(thinker.attitude);

            //指示に従い挙動をとる
            if (result.action is Move)
            {
                inputPresenter.Move.UpdateAutoMove(result.direction);
            }
            else if (result.action is Leave)
            {
                // Leave already returns the negated direction, so the same steering call moves
                // away from the target.
                inputPresenter.Move.UpdateAutoMove(result.direction);
            }
            else if (result.action is Stop)
            {
                inputPresenter.Move.StopAutoMove();
            }
            else if (result.action is UseSkill)
            {
                inputPresenter.Move.StopAutoMove();
                // Only UseSkill and NoUseSkill are handled; any other type matches no case, so no
                // attack input is sent.
                switch (thinker.attitude.battleType)
                {
                    case Type.UseSkill:
                        int index = thinker.attitude.player.CurrentNumber.Value;

                        //次の攻撃スキルが見つかっているのなら、かつ通常攻撃ではないなら、それを使用する
                        //次の攻撃スキルが見つかっていないもしくは、通常攻撃の場合なら、通常攻撃をする
                        //次の攻撃スキルの使用ができないもしくは、通常攻撃をする場合なら、通常攻撃をする
                        bool attackBtnPublished;
                        var nextSkill = thinker.attitude.NextSkill;
                        // ContainsNextSkill is false when NextSkill is null, so the short-circuit
                        // guards the Value access. A skill type of 0 (the enum's zero value) is
                        // also sent as a normal attack.
                        if (!thinker.attitude.ContainsNextSkill() || nextSkill.Value.Item1 == 0)
                        {
                            attackBtnPublished = inputPresenter.Attack.UpdateAutoAttack();
                        }
                        else
                        {
                            // If the skill cannot be published, for example because it is still
                            // unavailable, the code falls back to a normal attack in the same
                            // frame.
                            attackBtnPublished = inputPresenter.Waza.PublishWaza(index, nextSkill.Value.Item1);
                            if (!attackBtnPublished)
                            {
                                attackBtnPublished = inputPresenter.Attack.UpdateAutoAttack();
                            }
                        }

                        // The chosen skill is cleared once any attack input goes out, so a new
                        // next skill can be picked. If nothing was published, it is kept for the
                        // next try.
                        if (attackBtnPublished)
                            thinker.attitude.SetNextSkill(null);

                        break;

                    case Type.NoUseSkill:
                        // In this mode the next skill is neither used nor cleared.
                        inputPresenter.Attack.UpdateAutoAttack();
                        break;
                }
            }
        }
    }
}
