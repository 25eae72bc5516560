/*
 * Turns battle messages from the action server into changes on the client. The constructor
 * attaches one private handler to each receiver event, and Dispose detaches each of them before it
 * disposes the broadcaster. Most handlers look up the addressed player through the scene
 * controller and fall back to the enemy dictionary, which is keyed by string id. They then
 * reposition movers, write reactive status values, start skills, enchants and blows through
 * BattleBroadcaster and its per-instance lists, or show damage text and hit effects. Update has to
 * be called every frame to advance the reaction effect queue and the playable reaction tracker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Battle;
using Galvezo.Battle.Enchant;
using Galvezo.Battle.Skill;
using Galvezo.Battle.Skill.Extension;
using Galvezo.Character.Avatar;
using Galvezo.Character.Effect;
using Galvezo.Character.Player;
using Galvezo.Character.Status;
using Galvezo.Effect;
using Galvezo.Effect.Damage;
using ColorType = Galvezo.Effect.TargetingArea.ColorType;
using Galvezo.Network.ActionServer;
using Galvezo.Scene.Action.Gokui;
using Galvezo.Utility;
using SolteRex;
using SolteRex.Action;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;
using Time = UnityEngine.Time;

namespace Galvezo.Scene.Action
{
    using Character = Galvezo.Character.Player.Character;

    /// <summary>
    /// バトルに関する通信を受信して発火を起こす調整を行うクラス.
    /// </summary>
    public class BattleController : IDisposable
    {
        /// <summary>
        /// Supplies the receiver events and the sender used for replies after warps, character
        /// downs and blows. Dispose sets it to null, and the handlers dereference it without a null
        /// check, so they rely on it still being set.
        /// </summary>
        private Session session;

        /// <summary>
        /// Scene owner that supplies the player and enemy tables, the player lookups, the battle UI
        /// and the world-space UI. Every character property of this class reads through it.
        /// </summary>
        private Controller sceneController;

        /// <summary>
        /// Decides for each character and reaction type whether another reaction effect may be
        /// added. OnRecvEnchantReactionEffect consults it, and Update advances it.
        /// </summary>
        private readonly PlayableReactionEffect playableReaction = new PlayableReactionEffect();

        /// <summary>
        /// Plays the enchant reaction effects that OnRecvEnchantReactionEffect hands it. It is
        /// built on the broadcaster's updatable stream and is advanced in Update.
        /// </summary>
        private readonly ReactionEffectQueue reactionEffectQueue;

        /// <summary>
        /// The broadcaster is created on the scene controller's game object before the queue,
        /// because the queue is built from Broadcaster.Updatable. Each handler attached here has a
        /// matching removal in Dispose. A new subscription needs both lines, otherwise the
        /// receiver's delegate keeps pointing at this instance after disposal.
        /// </summary>
        public BattleController(Controller sceneController, Session session)
        {
            this.sceneController = sceneController;
            this.session = session;
            Broadcaster = new BattleBroadcaster(sceneController.gameObject);
            reactionEffectQueue = new ReactionEffectQueue(Broadcaster.Updatable);
            // Gives the receiver to the skill service updatable list so that list can register its
            // own receive methods. These registrations are separate from the handlers below.
            Broadcaster.SkillServiceUpdatableList.RegisterReceiveMethod(this.session.Receiver);
            this.session.Receiver.OnRecvWarp += OnRecvWarp;
            this.session.Receiver.OnRecvOtherMoving += OnRecvMovingOtherCharacter;
            this.session.Receiver.OnRecvSyncOtherPlayerCharacter += OnRecvSyncOtherPlayerCharacter;
            this.session.Receiver.OnRecvHitEnemySkill += OnRecvHitEnemySkill;
            this.session.Receiver.OnRecvChangeHitPoint += OnRecvChangeHitPoint;
            this.session.Receiver.OnRecvChangeAura += OnRecvChangeAura;
            this.session.Receiver.OnRecvFluctuatingCooldownNotification += OnRecvFluctuatingCooldown;
            this.session.Receiver.OnRecvCharacterRunSpeedChanged += OnRecvRunSpeedChanged;
            this.session.Receiver.OnRecvChangeWaitingRecovery += OnRecvChangeWaitingRecovery;
            this.session.Receiver.OnRecvPlayerCharacterDown += OnRecvPlayerCharacterDown;
            this.session.Receiver.OnRecvPlayerReturnToBattle += OnRecvPlayerReturnToBattle;
            this.session.Receiver.OnRecvSyncPlayerAttack += OnRecvSyncPlayerAttack;
            this.session.Receiver.OnRecvSyncPlayerWaza += OnRecvSyncPlayerWaza;
            this.session.Receiver.OnRecvCancelPlayerWaza += OnRecvCancelPlayerWaza;
            this.session.Receiver.OnRecvCancelSkillService += OnRecvCancelSkillService;
            this.session.Receiver.OnRecvStayingStraightMoving += OnRecvStayStraightMoving;
            this.session.Receiver.OnRecvShowPredictive += OnRecvShowPredictive;
            this.session.Receiver.OnRecvStartingEnchant += OnRecvStartingEnchant;
            this.session.Receiver.OnRecvActivateEnchant += OnRecvActivateEnchant;
            this.session.Receiver.OnRecvInactivateEnchant += OnRecvInactivateEnchant;
            this.session.Receiver.OnRecvFinishingEnchant += OnRecvFinishingEnchant;
            this.session.Receiver.OnRecvCharacterImmune += OnRecvCharacterImmune;
            this.session.Receiver.OnRecvSyncBlow += OnRecvSyncBlow;
            this.session.Receiver.OnRecvCancelBlow += OnRecvCancelBlow;
            this.session.Receiver.OnRecvChangeNormalAttack += OnRecvChangeNormalAttack;
            this.session.Receiver.OnRecvChangeSpecialSkill += OnRecvChangeSpecialSkill;
            this.session.Receiver.OnRecvCharacterNormalAttackSpeedChanged += OnRecvCharacterNormalAttackSpeedChanged;
            this.session.Receiver.OnRecvShowDamageText += OnRecvShowDamageText;
            this.session.Receiver.OnRecvShowApDamageText += OnRecvShowApDamageText;
            this.session.Receiver.OnRecvExistingEnchants += OnRecvExistingEnchants;
            this.session.Receiver.OnRecvSpecialHitEffect += OnRecvSpecialHitEffect;
            this.session.Receiver.OnRecvEnchantReactionEffect += OnRecvEnchantReactionEffect;
            this.session.Receiver.OnRecvChangeSkillCoolDown += OnRecvChangeSkillCoolDown;
            this.session.Receiver.OnRecvStartFullResistible += OnRecvStartFullResistible;
            this.session.Receiver.OnRecvEndFullResistible += OnRecvEndFullResistible;
            this.session.Receiver.OnRecvBarrierHpChanged += OnRecvBarrierHpChanged;
            this.session.Receiver.OnRecvTimeLimitEnchantCount += OnRecvTimeLimitEnchantCount;
            this.session.Receiver.OnRecvImpactShakeNotification += OnRecvImpactShake;
            this.session.Receiver.OnRecvStageCameraSetting += OnRecvStageCameraSetting;
        }

        /// <summary>
        /// Read through to the scene controller on every access, so each call sees its current
        /// tables. Players are keyed by PlayerID and enemies by a plain string id.
        /// </summary>
        public PlayerCharacter MyCharacter => sceneController.MyCharacter;

        public Dictionary<PlayerID, PlayerCharacter> Characters => sceneController.Characters;

        public Dictionary<string, EnemyCharacter> EnemyCharacters => sceneController.EnemyCharacters;

        /// <summary>
        /// Root broadcaster created in the constructor. It holds the skill, enchant and blow
        /// broadcaster lists that the handlers create items in, keyed by instance or character id.
        /// </summary>
        public BattleBroadcaster Broadcaster { get; private set; }

        /// <summary>
        /// Detaches every handler the constructor attached, then clears session and disposes the
        /// broadcaster. After the first call session is null, so a second call skips the detaching,
        /// but Broadcaster.Dispose still runs again.
        /// </summary>
        public void Dispose()
        {
            if (session != null)
            {
                session.Receiver.OnRecvWarp -= OnRecvWarp;
                session.Receiver.OnRecvOtherMoving -= OnRecvMovingOtherCharacter;
                session.Receiver.OnRecvSyncOtherPlayerCharacter -= OnRecvSyncOtherPlayerCharacter;
                session.Receiver.OnRecvHitEnemySkill -= OnRecvHitEnemySkill;
                session.Receiver.OnRecvChangeHitPoint -= OnRecvChangeHitPoint;
                session.Receiver.OnRecvChangeAura -= OnRecvChangeAura;
                session.Receiver.OnRecvFluctuatingCooldownNotification -= OnRecvFluctuatingCooldown;
                session.Receiver.OnRecvCharacterRunSpeedChanged -= OnRecvRunSpeedChanged;
                session.Receiver.OnRecvChangeWaitingRecovery -= OnRecvChangeWaitingRecovery;
                session.Receiver.OnRecvPlayerCharacterDown -= OnRecvPlayerCharacterDown;
                session.Receiver.OnRecvPlayerReturnToBattle -= OnRecvPlayerReturnToBattle;
                session.Receiver.OnRecvSyncPlayerAttack -= OnRecvSyncPlayerAttack;
                session.Receiver.OnRecvSyncPlayerWaza -= OnRecvSyncPlayerWaza;
                session.Receiver.OnRecvCancelPlayerWaza -= OnRecvCancelPlayerWaza;
                session.Receiver.OnRecvCancelSkillService -= OnRecvCancelSkillService;
                session.Receiver.OnRecvStayingStraightMoving -= OnRecvStayStraightMoving;
                session.Receiver.OnRecvShowPredictive -= OnRecvShowPredictive;
                session.Receiver.OnRecvStartingEnchant -= OnRecvStartingEnchant;
                session.Receiver.OnRecvActivateEnchant -= OnRecvActivateEnchant;
                session.Receiver.OnRecvInactivateEnchant -= OnRecvInactivateEnchant;
                session.Receiver.OnRecvFinishingEnchant -= OnRecvFinishingEnchant;
                session.Receiver.OnRecvCharacterImmune -= OnRecvCharacterImmune;
                session.Receiver.OnRecvSyncBlow -= OnRecvSyncBlow;
                session.Receiver.OnRecvCancelBlow -= OnRecvCancelBlow;
                session.Receiver.OnRecvChangeNormalAttack -= OnRecvChangeNormalAttack;
                session.Receiver.OnRecvChangeSpecialSkill -= OnRecvChangeSpecialSkill;
                session.Receiver.OnRecvCharacterNormalAttackSpeedChanged -= OnRecvCharacterNormalAttackSpeedChanged;
                session.Receiver.OnRecvShowDamageText -= OnRecvShowDamageText;
                session.Receiver.OnRecvShowApDamageText -= OnRecvShowApDamageText;
                session.Receiver.OnRecvExistingEnchants -= OnRecvExistingEnchants;
                session.Receiver.OnRecvSpecialHitEffect -= OnRecvSpecialHitEffect;
                session.Receiver.OnRecvEnchantReactionEffect -= OnRecvEnchantReactionEffect;
                session.Receiver.OnRecvChangeSkillCoolDown -= OnRecvChangeSkillCoolDown;
                session.Receiver.OnRecvStartFullResistible -= OnRecvStartFullResistible;
                session.Receiver.OnRecvEndFullResistible -= OnRecvEndFullResistible;
                session.Receiver.OnRecvBarrierHpChanged -= OnRecvBarrierHpChanged;
                session.Receiver.OnRecvTimeLimitEnchantCount -= OnRecvTimeLimitEnchantCount;
                session.Receiver.OnRecvImpactShakeNotification -= OnRecvImpactShake;
                session.Receiver.OnRecvStageCameraSetting -= OnRecvStageCameraSetting;
            }

            // Cleared after detaching so that a repeated Dispose does not touch the receiver
            // again.
            session = null;
            Broadcaster.Dispose();
        }

        /// <summary>
        /// The owner calls this once per frame. Queued reaction effects advance first, then the
        /// playable reaction state that decides whether OnRecvEnchantReactionEffect accepts new
        /// ones.
        /// </summary>
        public void Update()
        {
            reactionEffectQueue.Update();
            playableReaction.Update();
        }

        /// <summary>
        /// Resolves a player by PlayerID through the scene controller. Every caller in this class
        /// treats a null result as an unknown id and skips the message.
        /// </summary>
        private PlayerCharacter GetPlayer(PlayerID id)
        {
            return sceneController.GetPlayerCharacter(id);
        }

        /// <summary>
        /// Resolves a player by the instance id of one deck character instead of by player id. Only
        /// OnRecvEnchantReactionEffect uses it, because its message names a character.
        /// </summary>
        private PlayerCharacter GetPlayerByCharacterInstanceId(CharacterInstanceId id)
        {
            return sceneController.GetPlayerCharacterByCharacterInstanceId(id);
        }

        /// <summary>
        /// Snaps each listed player to its new position with no interpolation and skips ids that
        /// have no player. The acknowledgement is sent once for the whole batch, even when some ids
        /// were skipped.
        /// </summary>
        private void OnRecvWarp(Warp param)
        {
            foreach (Reposition position in param.positions)
            {
                PlayerCharacter character = GetPlayer(position.id);
                if (character is null)
                {
                    continue;
                }

                // Keeps the sent height, unlike the movement handlers, which place characters on y
                // = 0.
                character.Controller.Mover.RepositionImmediate(new Vector3(position.position.x, position.position.y, position.position.z));
            }

            session.Sender.SendCompleteClientPlayerWarp();
        }

        /// <summary>
        /// Dispatches on movement type. Any type other than Start or Stop is ignored.
        /// </summary>
        public void OnRecvMovingOtherCharacter(OtherMoving param)
        {
            switch (param.movement.type)
            {
                case MovementType.Start:
                    MoveOtherCharacter(param);
                    break;
                case MovementType.Stop:
                    StopOtherCharacter(param);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Applies another player's character swap. Enchant effects are turned off for the player,
        /// the character is changed immediately, and then the exchanger plays the exit of the
        /// leaving character on a clock that starts at receipt.
        /// </summary>
        private void OnRecvSyncOtherPlayerCharacter(SyncOtherPlayerCharacter param)
        {
            PlayerCharacter player = GetPlayer(param.playerID);

            if (player is null)
            {
                return;
            }

            float startAt = Time.time;
            // Elapsed-time stream: each tick of the broadcaster's updatable emits the seconds
            // since startAt. For example, a tick 0.25 s after receipt yields 0.25 s, so the exit
            // animation plays from its beginning however late the message arrived.
            var leavingFrame =
                Broadcaster.Updatable.Select(x => TimeSpan.FromSeconds(Time.time - startAt));

            int currentNumber = player.CurrentNumber.Value;
            // Turned off before the swap. PlayerCharacterDownProcess turns it back on after its
            // own down swap.
            player.State.EnabledEnchantEffect = false;
            player.ChangeCharacter(param.characterNumber, true);

            // The exchanger is given the target character first and then plays the leaving
            // character's exchange on the clock above.
            player.CharacterExchanger.SetNextCharacter(param.characterNumber);
            player.CharacterExchanger.ExchangeLeavingCharacter(leavingFrame);
        }

        /// <summary>
        /// Skips the local player, an unknown id, a missing controller and any player whose
        /// State.IsMoveBinding is set. The mover is snapped to the sender's start point and then
        /// moved toward the end point, so each Start message corrects any drift that has built up
        /// between clients.
        /// </summary>
        private void MoveOtherCharacter(OtherMoving param)
        {
            PlayerCharacter player = GetPlayer(param.playerID);
            if (player == MyCharacter || player == null)
            {
                return;
            }

            AbstractController controller = player.Controller;
            if (controller == null || player.State.IsMoveBinding)
            {
                return;
            }

            // Heights are dropped, so both points lie on the y = 0 plane.
            var from = new Vector3(param.movement.fromX, 0f, param.movement.fromZ);
            var to = new Vector3(param.movement.toX, 0f, param.movement.toZ);
            float angle = param.movement.angle.Value;
            float speed = param.movement.speed;
            controller.Mover.Reposition(from);
            // The direction is the unit vector from start to end. For example, from (0,0,0) to
            // (3,0,4) it is (0.6,0,0.8). If both points are equal, normalized returns the zero
            // vector.
            controller.Mover.Move((to - from).normalized, angle, speed);
        }

        /// <summary>
        /// Stops a remote character by placing it at the message's end point and issuing a
        /// zero-speed move with the final angle. The same skip rules as MoveOtherCharacter apply.
        /// </summary>
        private void StopOtherCharacter(OtherMoving param)
        {
            PlayerCharacter player = GetPlayer(param.playerID);
            if (player == MyCharacter || player == null)
            {
                return;
            }

            AbstractController controller = player.Controller;
            if (controller == null || player.State.IsMoveBinding)
            {
                return;
            }

            controller.Mover.Reposition(new Vector3(param.movement.toX, 0f, param.movement.toZ));
            controller.Mover.Move(Vector3.zero, param.movement.angle.Value, 0f);
        }

        /// <summary>
        /// A negative changedHp is damage. Its magnitude is shown, so -120 displays 120, and a hit
        /// effect plays; the counter-stun variant is used only for normal attacks that carry a
        /// counter stun. Zero or positive values are shown as recovery text with no hit effect.
        /// </summary>
        private void OnRecvHitEnemySkill(HitEnemySkill param)
        {
            PlayerCharacter player = GetPlayer(param.id);
            if (player == null)
            {
                return;
            }

            Transform playerTransform = player.Controller.transform;
            if (param.changedHp < 0)
            {
                TextFactory.Instance.ShowDamageFromEnemy(playerTransform.position, -param.changedHp, param.isCritical);
                if (param.isNormalAttack && param.hasCounterStun)
                {
                    ReactionEffectGenerator.HitInCounterStun(playerTransform, Vector3.up, param.hitEffectID, 1f);
                }
                else
                {
                    ReactionEffectGenerator.Hit(playerTransform, Vector3.up, param.hitEffectID, 1f);
                }
            }
            else
            {
                TextFactory.Instance.ShowRecovery(playerTransform.position, param.changedHp);
            }
        }

        /// <summary>
        /// Writes the maximum and current HP into the deck character that matches characterID,
        /// which can be a waiting character, before choosing any visual. While the player is
        /// exchanging, the values are stored but no flash or heal effect plays. Minus flashes the
        /// current model red for 0.1 s, Plus plays a heal effect, and any other sign only updates
        /// the numbers.
        /// </summary>
        private void OnRecvChangeHitPoint(ChangeHitPoint param)
        {
            PlayerCharacter player = GetPlayer(param.id);
            if (player == null)
            {
                return;
            }

            // Matches by character id across the whole deck, not only the active character.
            KeyValuePair<int, Galvezo.Character.Player.Character> keyValuePair = player.CharacterDeck.Characters.FirstOrDefault(x => x.Value.Id == param.characterID);
            keyValuePair.Value.Status.MaxHp.Value = param.maxHP.Value;
            keyValuePair.Value.Status.Hp.Value = param.currentHP.Value;
            if (player.IsExchanging)
            {
                return;
            }

            if (param.sign == HpChangingSign.Minus)
            {
                ModelLightEmitter.EmitCharacterModel(player.Controller.Model, TimeSpan.FromSeconds(0.1), Color.red);
            }
            else if (param.sign == HpChangingSign.Plus)
            {
                ReactionEffectGenerator.Heal(player.Controller.transform, string.Empty);
            }
        }

        /// <summary>
        /// Replaces the maximum and the current aura together from the message.
        /// </summary>
        private void OnRecvChangeAura(ChangeAura param)
        {
            PlayerCharacter player = GetPlayer(param.playerID);
            if (player == null)
            {
                return;
            }

            player.Aura.Set(param.maxAura, param.currentAura);
        }

        /// <summary>
        /// Applies only to the local player. The value is passed on unchanged to shift its cooldown
        /// times, and the message is dropped while there is no local player.
        /// </summary>
        private void OnRecvFluctuatingCooldown(FluctuatingCooldownNotification param)
        {
            if (MyCharacter == null)
            {
                return;
            }

            MyCharacter.FluctuationCooldownTime(param.value);
        }

        /// <summary>
        /// The player lookup runs before the enemy lookup, so a player wins if both would match the
        /// same id. If neither matches, the message is dropped. The multiplier is written into a
        /// reactive value, so observers of run speed see the change.
        /// </summary>
        private void OnRecvRunSpeedChanged(CharacterRunSpeedChanged param)
        {
            CharacterState state = null;
            PlayerCharacter playerCharacter = GetPlayer(new PlayerID(param.id));
            if (playerCharacter != null)
            {
                state = playerCharacter.State;
            }
            else if (EnemyCharacters.ContainsKey(param.id))
            {
                EnemyCharacter enemyCharacter = EnemyCharacters[param.id];
                state = enemyCharacter.State;
            }

            if (state != null)
            {
                state.RunSpeedMultiplier.Value = param.multiplier;
            }
        }

        /// <summary>
        /// Uses First, so the character id has to be in the player's deck; otherwise First throws.
        /// The current HP is set before the pending recovery amount is changed.
        /// </summary>
        private void OnRecvChangeWaitingRecovery(ChangeWaitingRecovery param)
        {
            PlayerCharacter player = GetPlayer(param.playerId);
            if (player == null)
            {
                return;
            }

            KeyValuePair<int, Galvezo.Character.Player.Character> keyValuePair = player.CharacterDeck.Characters.First(x => x.Value.Id == param.characterId);
            keyValuePair.Value.Status.Hp.Value = param.currentHP.Value;
            keyValuePair.Value.ChangeWaitingRecovery(param.recoveryAmount);
        }

        /// <summary>
        /// Chooses between two paths. When the message names a replacement character or the player
        /// is knocked out, the full process runs, with repositioning and a swap or knockout.
        /// Otherwise only the matching deck member is marked down and the player is not moved.
        /// </summary>
        private void OnRecvPlayerCharacterDown(PlayerCharacterDown param)
        {
            PlayerCharacter player = GetPlayer(param.id);
            if (player == null)
            {
                return;
            }

            if (param.changingCharacterId != null || param.isKnockedOut)
            {
                this.PlayerCharacterDownProcess(param, player);
            }
            else
            {
                this.PlayerCharacterDownProcessOfWaitingCharacter(param, player);
            }
        }

        /// <summary>
        /// Snaps the player to the down position and angle, records the knockout flag, and zeroes
        /// HP and sets IsDown on the downed deck character. Without a knockout it swaps in
        /// changingCharacterId, finishing a running exchange first, and plays the down exchange.
        /// Unless it returned early during an exchange, it then acknowledges the change, opens the
        /// failure window for the local player on a knockout, and moves a knocked-out player to the
        /// non-colliding layer.
        /// </summary>
        private void PlayerCharacterDownProcess(PlayerCharacterDown param, PlayerCharacter player)
        {
            player.Controller.Mover.RepositionImmediate(new Vector3(param.position.x, 0f, param.position.z));
            player.Controller.Mover.ReangleImmediate(param.angle.Value);
            player.IsKnockedOut = param.isKnockedOut;
            // First throws if characterId is not in the deck.
            Galvezo.Character.Player.Character character = player.CharacterDeck.Characters.First(x => x.Value.Id == param.characterId).Value;
            character.Status.Hp.Value = 0;
            character.State.IsDown.Value = true;

            if (!player.IsKnockedOut)
            {
                if (player.IsExchanging)
                {
                    // While exchanging, the down is ignored in two cases: when the current
                    // character already is the replacement, or when the current character is not
                    // the downed one. This early return also skips
                    // SendCompleteAutoCharacterChanging below.
                    if (player.CharacterDeck.CurrentCharacter.Id == param.changingCharacterId ||
                        player.CharacterDeck.CurrentCharacter.Id != param.characterId)
                    {
                        return;
                    }

                    // Finishes the running exchange at once before the down swap starts.
                    player.CharacterExchanger.ExchangeImmidiate();
                }

                player.ChangeCharacter(param.changingCharacterId, true);
                float startAt = Time.time;
                // Same receipt-based elapsed clock as in OnRecvSyncOtherPlayerCharacter.
                var leavingFrame = Broadcaster.Updatable.Select(x => TimeSpan.FromSeconds(Time.time - startAt));

                player.CharacterExchanger.SetNextCharacter(param.changingCharacterId);
                player.CharacterExchanger.ExchangeDownCharacter(leavingFrame);
                // Turns enchant effects back on after the down swap.
                // OnRecvSyncOtherPlayerCharacter turns them off for an ordinary swap.
                player.State.EnabledEnchantEffect = true;
            }

            // Sent for a knockout as well as for a swap.
            session.Sender.SendCompleteAutoCharacterChanging();
            if (param.isKnockedOut && player.IsMyself)
            {
                this.sceneController.BattleUI.OpenBattleFailedWindow();
            }

            // A knocked-out player is moved to a layer that does not collide.
            // OnRecvCharacterImmune is the other handler that switches collision layers.
            if (param.isKnockedOut)
            {
                player.State.CollisionLayer.SetNonCollidedLayer();
            }
        }

        /// <summary>
        /// Marks a waiting deck member down without touching the player's position. An unknown id
        /// leaves the default pair, whose Value is null, so nothing changes.
        /// </summary>
        private void PlayerCharacterDownProcessOfWaitingCharacter(PlayerCharacterDown param, PlayerCharacter player)
        {
            KeyValuePair<int, Galvezo.Character.Player.Character> characterKeyValue = player.CharacterDeck.Characters.FirstOrDefault(c => c.Value.Id == param.characterId);
            if (characterKeyValue.Value != null)
            {
                characterKeyValue.Value.Status.Hp.Value = 0;
                characterKeyValue.Value.State.IsDown.Value = true;
            }
        }

        /// <summary>
        /// Revives the player at the sent position and facing, clears IsDown and restores HP on the
        /// player's own status, writing MaxHp before Hp.
        /// </summary>
        private void OnRecvPlayerReturnToBattle(PlayerReturnToBattle param)
        {
            PlayerCharacter player = GetPlayer(param.id);
            if (player == null)
            {
                return;
            }

            player.Controller.Mover.RepositionImmediate(new Vector3(param.position.x, 0f, param.position.z));
            player.Controller.Mover.ReangleImmediate(param.angle.Value);
            player.State.IsDown.Value = false;
            player.Status.MaxHp.Value = param.maxHP.Value;
            player.Status.Hp.Value = param.currentHP.Value;
        }

        /// <summary>
        /// Replays a participant's normal attack. Empty timeline ids and ids missing from
        /// Characters are ignored. It builds one skill character for the attacker and one for the
        /// local player, opens a skill broadcaster keyed by the skill instance id and links that id
        /// to the timeline. WazaStarter then runs the timeline from zero elapsed time at the sent
        /// angle.
        /// </summary>
        private void OnRecvSyncPlayerAttack(SyncPlayerAttack param)
        {
            if (string.IsNullOrEmpty(param.skillTimelineID.Value))
            {
                return;
            }

            if (!Characters.ContainsKey(param.id))
            {
                return;
            }

            SkillTimelineSetting skillTimelineSetting = Singleton<Locator>.Instance.Skill.GetOrDefault(param.skillTimelineID);
            PlayerCharacter character = Characters[param.id];
            // The as cast yields null when the controller is not an avatar controller.
            Galvezo.Character.Avatar.Controller avatarController = character.Controller as Galvezo.Character.Avatar.Controller;
            var elapsed = TimeSpan.Zero;
            var skillCharacter = new SkillCharacter(avatarController, character.State, character.Status, character.Identification, character == MyCharacter);
            // Treated as a Begin trigger of a normal skill with the directional-input flag set.
            var info = new SkillInformation(SkillTrigger.Begin, PlayerSkillType.NormalSkill, true);
            // Service clock that counts from the moment of receipt.
            var serviceUpdatable = new ServiceUpdatable(Broadcaster.Updatable, Time.time);
            Broadcaster skillBroadcaster = Broadcaster.SkillBroadcasterList.CreateItem(param.skillInstanceID);
            skillBroadcaster.CharacterID = character.PlayerID.Value;
            // When this skill broadcaster is disused, the entry under the same instance id is
            // removed from SkillServiceUpdatableList.
            skillBroadcaster.OnDisused += () => { Broadcaster.SkillServiceUpdatableList.Remove(param.skillInstanceID); };
            Broadcaster.SkillRelationList.Add(param.skillInstanceID, param.skillTimelineID);
            // The local player is passed as the action character whoever the attacker is, and it
            // is marked as self.
            var skillActionCharacter = new SkillCharacter(MyCharacter.Controller, MyCharacter.State, MyCharacter.Status, MyCharacter.Identification, true);

            WazaStarter.Attack(
                param.skillInstanceID,
                skillBroadcaster,
                skillCharacter,
                info,
                skillTimelineSetting,
                param.angle.Value,
                elapsed,
                serviceUpdatable,
                Broadcaster.SkillActionBroadcasterList,
                skillActionCharacter);
        }

        /// <summary>
        /// Starts a technique announced by the server. Special triggers skip the caster lookup and
        /// keep ActionCharacter.Null. Other triggers resolve the caster as a player and then as an
        /// enemy, and drop unknown ids. The service clock and the instance-to-timeline link are
        /// registered, a skill broadcaster is opened, and the skill runs either as the local
        /// player's derived skill or through StartOtherWaza with the server-reported elapsed time.
        /// </summary>
        private void OnRecvSyncPlayerWaza(SyncPlayerWaza param)
        {
            if (MyCharacter == null)
            {
                return;
            }

            ActionCharacter actionCharacter = ActionCharacter.Null;

            var vector3 = new Vector3(param.position.x, param.position.y, param.position.z);
            float angle = param.angle.Value;
            bool isMyself = false;
            if (param.skillTrigger != SkillTrigger.Special)
            {
                PlayerCharacter player = GetPlayer(new PlayerID(param.playerID));
                isMyself = player == MyCharacter;
                // The local player's own Begin triggers are dropped here. The local player's
                // Derivative triggers continue and reach StartDerivedSkill below.
                if (isMyself && param.skillTrigger == SkillTrigger.Begin)
                {
                    return;
                }

                if (player != null)
                {
                    actionCharacter = GetActionCharacter(player);
                    // A caster in the middle of an exchange has it finished at once before the
                    // technique starts.
                    if (player.IsExchanging)
                    {
                        player.CharacterExchanger.ExchangeImmidiate();
                    }
                }
                else
                {
                    if (EnemyCharacters.ContainsKey(param.playerID))
                    {
                        EnemyCharacter enemy = EnemyCharacters[param.playerID];
                        actionCharacter = GetActionCharacter(enemy);
                    }
                    else
                    {
                        return;
                    }
                }

                // Only triggers for which RequireAdjustTransform holds snap the caster to the sent
                // transform, applying the angle before the position.
                if (param.skillTrigger.RequireAdjustTransform())
                {
                    actionCharacter.Controller.Mover.ReangleImmediate(angle);
                    actionCharacter.Controller.Mover.RepositionImmediate(vector3);
                }
            }

            // Carries the sent position and angle even for Special triggers, where no caster was
            // looked up.
            var skillCharacter = new SkillCharacter(actionCharacter.Controller, actionCharacter.State, actionCharacter.Status, param.identificationFriendOrFoe, isMyself, vector3, angle);
            var info = new SkillInformation(param.skillTrigger, param.skillType, param.isDirectionalInput);
            SkillTimelineSetting skillTimelineSetting = Singleton<Locator>.Instance.Skill.GetOrDefault(param.skillTimelineID);
            // Server elapsed milliseconds converted to a TimeSpan; for example, 350 becomes 0.35
            // s.
            var elapsed = TimeSpan.FromMilliseconds(param.elapsed.Value);

            var serviceUpdatable = new ServiceUpdatable(Broadcaster.Updatable, Time.time);
            // Registered before the skill broadcaster exists, so the disuse callback below finds
            // an entry to remove under the same instance id.
            Broadcaster.SkillServiceUpdatableList.Add(param.skillInstanceID, serviceUpdatable);
            Broadcaster.SkillRelationList.Add(param.skillInstanceID, param.skillTimelineID);

            Broadcaster skillBroadcaster = Broadcaster.SkillBroadcasterList.CreateItem(param.skillInstanceID);
            skillBroadcaster.CharacterID = param.playerID;
            skillBroadcaster.OnDisused += () => { Broadcaster.SkillServiceUpdatableList.Remove(param.skillInstanceID); };

            // True only when the local player triggered a Derivative skill. That case is handed to
            // the local character's own derived-skill start.
            bool isOtherDerivedSkill = isMyself && param.skillTrigger == SkillTrigger.Derivative;
            if (isOtherDerivedSkill)
            {
                MyCharacter.StartDerivedSkill(param, Broadcaster, skillBroadcaster, skillCharacter, info, skillTimelineSetting, vector3, elapsed, serviceUpdatable);
            }
            else
            {
                // The local player is the action character here, as in OnRecvSyncPlayerAttack. The
                // two null arguments are passed through unchanged.
                var skillActionCharacter = new SkillCharacter(MyCharacter.Controller, MyCharacter.State, MyCharacter.Status, MyCharacter.Identification, true);
                WazaStarter.StartOtherWaza(
                    param.skillInstanceID,
                    skillBroadcaster,
                    skillCharacter,
                    info,
                    skillTimelineSetting,
                    elapsed,
                    serviceUpdatable,
                    Broadcaster.SkillActionBroadcasterList,
                    skillActionCharacter,
                    null,
                    null,
                    param.isStandAloneSkill);
            }
        }


        /// <summary>
        /// Forwards a straight move to the skill instance, with its start time converted from
        /// seconds to a TimeSpan and the sent position and angle.
        /// </summary>
        private void OnRecvStayStraightMoving(StayingStraightMoving param)
        {
            Broadcaster.StayStraightMoverSkill(param.skillInstanceId, TimeSpan.FromSeconds(param.startTime), new Vector3(param.position.x, param.position.y, param.position.z), param.angle);
        }

        /// <summary>
        /// Cancels the skill and its launch, each by its own instance id and with the same reason,
        /// unless checkCancelablePlayerWaza rejects the message.
        /// </summary>
        private void OnRecvCancelPlayerWaza(CancelPlayerWaza param)
        {
            if (!checkCancelablePlayerWaza(param))
            {
                return;
            }

            Broadcaster.CancelSkill(param.skillInstanceID, param.reason);
            Broadcaster.CancelLaunchSkill(param.skillLaunchInstanceID, param.reason);
        }

        /// <summary>
        /// param のスキルがキャンセルできるかを返す
        /// </summary>
        /// <param name="param">確認するスキル</param>
        /// <returns>キャンセルできるかどうか</returns>
        private bool checkCancelablePlayerWaza(CancelPlayerWaza param)
        {
            // A stand-alone skill keeps running through blows, downed characters and character
            // exchanges.
            if (param.isStandAloneSkill)
            {
                switch (param.reason)
                {
                    case SkillCancelReason.Blown:
                    case SkillCancelReason.DownedCharacter:
                    case SkillCancelReason.CharacterExchanged:
                        return false;
                    default:
                        break;
                }
            }

            // A CountRange cancel is ignored for normal attacks, stand-alone or not. For example,
            // a stand-alone normal attack with reason Blown returns false at the first check, and
            // a non-stand-alone one with reason Blown returns true.
            if (param.reason == SkillCancelReason.CountRange && param.skillType == PlayerSkillType.NormalAttack)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every cancel that comes in this way uses IncongruityWithScene as its reason, whatever
        /// the server's cause.
        /// </summary>
        private void OnRecvCancelSkillService(CancelSkillService param)
        {
            Broadcaster.CancelSkillService(param.skillServiceInstanceID, SkillCancelReason.IncongruityWithScene);
        }

        /// <summary>
        /// Shows a server-driven area indicator. ownerCha is resolved from invokerId and targetCha
        /// from ownerId, and both have to resolve. A service clock and a broadcaster are registered
        /// under the instance id, a setting is built whose shape follows the owner's transform, and
        /// the indicator is launched with a colour chosen from the invoker.
        /// </summary>
        private void OnRecvShowPredictive(ShowPredictive param)
        {
            ActionCharacter ownerCha = FindActionCharacter(param.invokerId);
            ActionCharacter targetCha = FindActionCharacter(param.ownerId);
            if (ownerCha == null || targetCha == null)
            {
                return;
            }

            var skillInstanceID = new SkillInstanceID(param.instanceId);
            var serviceUpdatable = new ServiceUpdatable(Broadcaster.Updatable, Time.time);
            Broadcaster.SkillServiceUpdatableList.Add(skillInstanceID, serviceUpdatable);

            var targetAreaBroadcaster = Broadcaster.SkillBroadcasterList.CreateItem(skillInstanceID);

            targetAreaBroadcaster.CharacterID = param.ownerId;

            // Only the start and duration come from the message. The offset is zero, the scroll
            // speed is one, the angle covers the full 360 degrees, there is no flash, and tracking
            // is on.
            var setting = new SkillPredictiveSetting
                          {
                              StartTime = param.startTime,
                              DurationTime = param.durationTime,
                              OffsetX = 0,
                              OffsetZ = 0,
                              ScrollSpeed = 1,
                              Angle = 360f,
                              UseFlash = false,
                              Tracking = true
                          };

            switch (param.hitShapeType)
            {
                // The message gives the full width and length, and the setting stores halves; for
                // example, width 4 and length 10 become 2 and 5.
                case SkillHitShapeType.RECTANGLE:
                    setting.HitShape = new SkillRectangleSetting
                                       {
                                           ID = string.Empty,
                                           HalfWidth = param.width * 0.5f,
                                           HalfLength = param.length * 0.5f
                                       };
                    break;
                case SkillHitShapeType.CIRCLE:
                    setting.HitShape = new SkillCircleSetting
                                       {
                                           ID = string.Empty,
                                           HalfAngle = 360f,
                                           Radius = param.radius
                                       };
                    break;
                // Any other shape type leaves HitShape unset.
                default:
                    break;
            }

            // Anchored to the mover transform of the character resolved from ownerId, at scale 1
            // with a countdown, as an operation-type skill.
            var predictive = new Galvezo.Battle.Skill.PredictiveIndication.PredictiveIndicator(
                targetAreaBroadcaster,
                targetCha.Controller.Mover.transform,
                setting,
                1f,
                PlayerSkillType.Operation,
                countdown: true,
                isStandAloneSkill: false);

            // The result is Self only when the local player is the invoker and RelationEvaluater
            // relates the local player to the invoker's identification. Every other case,
            // including an allied invoker, gives Danger.
            ColorType color = MyCharacter.PlayerID == new PlayerID(param.invokerId) ? ColorType.Self : ColorType.Danger;
            ColorType team = RelationEvaluater.IsRelated(MyCharacter.Identification, ownerCha.Identification) ? color : ColorType.Danger;
            predictive.OnLaunchSkill(serviceUpdatable, team);
        }

        private void OnRecvStartingEnchant(StartingEnchant param)
        {
            ActionCharacter targetCha = null;
            PlayerCharacter playerCha = GetPlayer(new PlayerID(param.id));
            if (playerCha != null)
            {
                targetCha = GetActionCharacter(playerCha);
            }
            else if (EnemyCharacters.ContainsKey(param.id))
            {
                targetCha = GetActionCharacter(EnemyCharacters[param.id]);
            }

            if (targetCha == null)
            {
                return;
            }
        }

        private void OnRecvFinishingEnchant(FinishingEnchant param)
        {
        }

        /// <summary>
        /// Starts an enchant on a player or an enemy. Instance ids already in
        /// EnchantBroadcasterList are ignored, so a repeat from the server or from
        /// OnRecvExistingEnchants does not start it twice. Blow enchants first cancel the target's
        /// launching and running skills. The launcher receives the target's controller, status and
        /// state, the server's elapsed shift and a clock starting at receipt.
        /// </summary>
        private void OnRecvActivateEnchant(ActivateEnchant param)
        {
            bool isMyself = false;
            string enemyMasterId = null;
            ActionCharacter targetCha = null;
            PlayerCharacter playerCha = GetPlayer(new PlayerID(param.id));
            if (playerCha != null)
            {
                isMyself = playerCha.IsMyself;
                targetCha = GetActionCharacter(playerCha);
            }
            else if (EnemyCharacters.ContainsKey(param.id))
            {
                EnemyCharacter enemyCha = EnemyCharacters[param.id];
                // The enemy master id reaches the launcher only for enemies; for players it stays
                // null.
                enemyMasterId = enemyCha.EnemyID;
                targetCha = GetActionCharacter(enemyCha);
            }

            if (targetCha == null)
            {
                return;
            }

            // Duplicate check on the enchant instance id before anything is created.
            if (Broadcaster.EnchantBroadcasterList.Exsists(param.enchantInstanceID))
            {
                return;
            }

            Broadcaster broadcaster = Broadcaster.EnchantBroadcasterList.CreateItem(param.enchantInstanceID);
            EnchantSetting enchantSetting = Singleton<Locator>.Instance.Enchant.GetOrDefault(param.enchantID);
            if (enchantSetting == null)
            {
                return;
            }

            if (enchantSetting.Category == EnchantCategory.Blow)
            {
                // Cancels by the target's character id with reason Blown, the launch before the
                // running skill.
                Broadcaster.CancelLaunchSkill(param.id, SkillCancelReason.Blown);
                Broadcaster.CancelSkill(param.id, SkillCancelReason.Blown);
            }

            var startedAt = Time.time;
            var leavingFrame = Broadcaster.Updatable.Select(x => TimeSpan.FromSeconds(Time.time - startedAt));
            // Server milliseconds become the Shift; for example, 1500 ms gives 1.5 s.
            var elapsed = TimeSpan.FromMilliseconds(param.elapsed.Value);
            var enchantParamater = new Launcher.Paramater
                                   {
                                       IsMySelf = isMyself,
                                       Broadcaster = broadcaster,
                                       Controller = targetCha.Controller,
                                       CharacterStatus = targetCha.Status,
                                       CharacterState = targetCha.State,
                                       Setting = enchantSetting,
                                       Shift = elapsed,
                                       Updatable = leavingFrame,
                                       EnemyMasterId = enemyMasterId,
                                       OwnerId = param.id,
                                       CharacterId = param.characterId,
                                       HasRange = param.hasRange
                                   };
            var launcher = new Launcher(enchantParamater);
        }

        /// <summary>
        /// Cancels every IEnchantService on the enchant's broadcaster if it still exists, even when
        /// the target can no longer be resolved. Then, if the message has an effect id and the
        /// target resolves, it plays that effect once.
        /// </summary>
        private void OnRecvInactivateEnchant(InactivateEnchant param)
        {
            if (Broadcaster.EnchantBroadcasterList.TryGetValue(param.enchantInstanceID, out var broadcaster))
            {
                broadcaster.Broadcast<IEnchantService>(t => t.Cancel());
            }

            ActionCharacter targetCha = null;
            string enemyMasterId = null;
            PlayerCharacter playerCha = GetPlayer(new PlayerID(param.id));
            if (playerCha != null)
            {
                targetCha = GetActionCharacter(playerCha);
            }
            else if (EnemyCharacters.ContainsKey(param.id))
            {
                EnemyCharacter enemyCha = EnemyCharacters[param.id];
                targetCha = GetActionCharacter(enemyCha);
                enemyMasterId = enemyCha.EnemyID;
            }

            if (targetCha == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(param.effectId))
            {
                var effectParamater = new EnchantEffect.Parameter
                                      {
                                          EffectId = param.effectId,
                                          Controller = targetCha.Controller,
                                          State = targetCha.State
                                      };
                var startedAt = Time.time;

                var effect = new EnchantEffect(
                    effectParamater,
                    Broadcaster.Updatable.Select(x => TimeSpan.FromSeconds(Time.time - startedAt)),
                    enemyMasterId);
                effect.Play(TimeSpan.MinValue);
                // The effect is disposed by a fixed 3 second timer whose subscription is not tied
                // to this controller's lifetime.
                Observable.Timer(TimeSpan.FromSeconds(3)).Subscribe(_ => effect.Dispose());
            }
        }

        /// <summary>
        /// Checks enemy ids first, the reverse of most handlers. For players the state comes from
        /// the deck character named by characterId, not from the player's own state. Immunity
        /// starts for the sent duration in seconds and takes the character off collisions; ending
        /// it stops immunity and restores the original layer.
        /// </summary>
        private void OnRecvCharacterImmune(CharacterImmune param)
        {
            CharacterState state = null;
            var playerId = new PlayerID(param.targetId);
            if (EnemyCharacters.ContainsKey(param.targetId))
            {
                EnemyCharacter enemy = EnemyCharacters[param.targetId];
                state = enemy.State;
            }
            else
            {
                PlayerCharacter player = GetPlayer(playerId);
                if (player != null)
                {
                    state = player.CharacterDeck.Characters
                        .FirstOrDefault(x => x.Value.Id == param.characterId).Value.State;
                }
            }

            if (state == null)
            {
                return;
            }

            if (param.isImmune)
            {
                state.StartImmune(TimeSpan.FromSeconds(param.duration));
                state.CollisionLayer.SetNonCollidedLayer();
            }
            else
            {
                state.StopImmune();
                state.CollisionLayer.SetOriginalLayer();
            }
        }

        /// <summary>
        /// Knocks a player or an enemy back. Players in the middle of an exchange are skipped. The
        /// target is snapped to the sent angle and position, a blow broadcaster keyed by character
        /// id is created, and the start time is moved back by the server's elapsed time so the blow
        /// is already partway along.
        /// </summary>
        private void OnRecvSyncBlow(SyncBlow param)
        {
            ActionCharacter target = null;
            PlayerCharacter player = GetPlayer(new PlayerID(param.characterID));
            if (player != null)
            {
                if (player.IsExchanging)
                {
                    return;
                }

                target = GetActionCharacter(player);
            }
            else if (EnemyCharacters.ContainsKey(param.characterID))
            {
                target = GetActionCharacter(EnemyCharacters[param.characterID]);
            }

            if (target == null)
            {
                return;
            }

            var distance = new Vector3(param.distance.x, param.distance.y, param.distance.z);

            float startAt = Time.time;
            // The clock is moved back by the elapsed time. With elapsed 200 ms and receipt at 10
            // s, the stream emits Time.time minus 9.8, which is 0.2 s on the first frame.
            var leavingFrame = Broadcaster.Updatable.Select(unit => TimeSpan.FromSeconds(Time.time - (startAt - param.elapsed.Value / 1000f)));

            Broadcaster blowBroadcaster = Broadcaster.BlowBroadcasterList.CreateItem(param.characterID);

            var position = new Vector3(param.position.x, param.position.y, param.position.z);
            target.Controller.Mover.ReangleImmediate(param.angle.Value);
            target.Controller.Mover.RepositionImmediate(position);
            var blowParameter = new Blow.Parameter();
            blowParameter.actionCharacter = target;
            blowParameter.duration = TimeSpan.FromMilliseconds(param.duration.Value);
            blowParameter.broadcaster = blowBroadcaster;
            blowParameter.blowType = param.blowType;
            blowParameter.startedAt = startAt - param.elapsed.Value / 1000f;
            // The start is read back from the mover after the snap, and the end is start plus the
            // sent distance; for example, start (1,0,1) and distance (0,0,3) give (1,0,4).
            blowParameter.startPosition = target.Controller.Mover.transform.position;
            blowParameter.targetPosition = blowParameter.startPosition + distance;
            blowParameter.sender = session.Sender;

            // Dead with down uses the sent down duration. Dead without down uses
            // BlowDown.DownDurationDead. Alive with down uses the sent duration with the flag
            // false. Alive without down is a plain Blow.
            if (param.dead)
            {
                if (param.down)
                {
                    var downDuration = TimeSpan.FromMilliseconds(param.downDuration.Value);
                    var blow = new BlowDown(blowParameter, downDuration, true, leavingFrame);
                }
                else
                {
                    var blow = new BlowDown(blowParameter, BlowDown.DownDurationDead, true, leavingFrame);
                }
            }
            else
            {
                if (param.down)
                {
                    var downDuration = TimeSpan.FromMilliseconds(param.downDuration.Value);
                    var blow = new BlowDown(blowParameter, downDuration, false, leavingFrame);
                }
                else
                {
                    var blow = new Blow(blowParameter, leavingFrame, false);
                }
            }
        }

        /// <summary>
        /// A blow-down that is marked asPlayDirection is left running. Otherwise the character's
        /// blow is cancelled through the broadcaster.
        /// </summary>
        private void OnRecvCancelBlow(CancelBlow param)
        {
            BlowDown blowDown = Broadcaster.GetEnchantedBlowDown(param.characterID);
            if (blowDown != null && blowDown.asPlayDirection)
            {
                return;
            }

            Broadcaster.CancelBlow(param.characterID);
        }

        /// <summary>
        /// Replaces the normal attack of the matching deck character and then reloads the player's
        /// usable normal attacks. An unknown player or character id does nothing.
        /// </summary>
        private void OnRecvChangeNormalAttack(ChangeNormalAttack param)
        {
            PlayerCharacter player = GetPlayer(param.playerId);
            if (player == null)
            {
                return;
            }

            Galvezo.Character.Player.Character character = player.CharacterDeck.Characters.Values.FirstOrDefault(x => x.Id == param.characterId);
            if (character != null)
            {
                // ToList copies the sent skills into a new list before they are stored.
                character.Skill.SetNormalAttack(param.normalAttackId, param.skills.ToList());
                player.ReloadUsableNormalAttackSkills();
            }
        }

        /// <summary>
        /// Checks with Any before First so that First cannot throw. After the special skill is set,
        /// the usable techniques and the operator display are refreshed, and this happens for other
        /// players as well.
        /// </summary>
        private void OnRecvChangeSpecialSkill(ChangeSpecialSkill param)
        {
            PlayerCharacter player = GetPlayer(param.playerId);
            if (player == null)
            {
                return;
            }

            Dictionary<int, Galvezo.Character.Player.Character> characters = player.CharacterDeck.Characters;
            if (!characters.Any(i => i.Value.Id == param.characterId))
            {
                return;
            }

            KeyValuePair<int, Galvezo.Character.Player.Character> keyValuePair = characters.First(x => x.Value.Id == param.characterId);
            Galvezo.Character.Player.Character character = keyValuePair.Value;
            character.Skill.SetSpecialSkill(param.skill.id);
            player.ReloadUsableWazaSkills();

            this.sceneController.BattleUI.UpdateOperatorDisplay();
        }

        /// <summary>
        /// Writes the attack speed multiplier to the matching deck character's status for players,
        /// or to the enemy's status otherwise. param.id goes to GetPlayer directly, and its Value
        /// is the enemy key.
        /// </summary>
        private void OnRecvCharacterNormalAttackSpeedChanged(CharacterNormalAttackSpeedChanged param)
        {
            Galvezo.Character.Status.CharacterStatus status = null;
            PlayerCharacter player = GetPlayer(param.id);
            if (player != null)
            {
                // Any makes sure the FirstOrDefault below finds a non-null character.
                if (player.CharacterDeck.Characters.Any(x => x.Value.Id == param.characterId))
                {
                    status = player.CharacterDeck.Characters.FirstOrDefault(x => x.Value.Id == param.characterId).Value.Status;
                }
            }
            else if (EnemyCharacters.ContainsKey(param.id.Value))
            {
                EnemyCharacter enemy = EnemyCharacters[param.id.Value];
                status = enemy.Status;
            }

            if (status != null)
            {
                status.NormalAttackSpeed = param.multiplier;
            }
        }

        /// <summary>
        /// Shows HP change text computed by the server above a player or an enemy; unknown ids are
        /// dropped. Minus shows damage-from-enemy text for players and damage-from-player text,
        /// with the enemy's instance id and janken superiority, for enemies. Plus shows recovery
        /// and any other sign shows nothing. Unlike OnRecvHitEnemySkill, changedHp is shown as
        /// sent, not negated.
        /// </summary>
        private void OnRecvShowDamageText(ShowDamageText param)
        {
            string instanceID = string.Empty;
            Transform cachedPlayerTransform;
            bool isPlayerCharacter = false;
            PlayerCharacter player = GetPlayer(new PlayerID(param.id));
            if (player != null)
            {
                isPlayerCharacter = true;
                cachedPlayerTransform = player.Controller.transform;
            }
            else if (EnemyCharacters.ContainsKey(param.id))
            {
                EnemyCharacter enemyCha = EnemyCharacters[param.id];
                cachedPlayerTransform = enemyCha.Controller.transform;
                instanceID = enemyCha.InstanceID;
            }
            else
            {
                return;
            }

            if (param.sign == HpChangingSign.Minus)
            {
                if (isPlayerCharacter)
                {
                    TextFactory.Instance.ShowDamageFromEnemy(cachedPlayerTransform.position, param.changedHp, false);
                }
                else
                {
                    TextFactory.Instance.ShowDamageFromPlayer(instanceID, string.Empty, cachedPlayerTransform.position, param.changedHp, param.jankenSuperiority, false);
                }
            }
            else if (param.sign == HpChangingSign.Plus)
            {
                TextFactory.Instance.ShowRecovery(cachedPlayerTransform.position, param.changedHp);
            }
        }

        /// <summary>
        /// Shows AP damage at the position of a player or an enemy. Unknown ids are dropped.
        /// </summary>
        private void OnRecvShowApDamageText(ShowApDamageText param)
        {
            string instanceID = string.Empty;
            Transform cachedPlayerTransform;
            PlayerCharacter player = GetPlayer(new PlayerID(param.id));
            if (player != null)
            {
                cachedPlayerTransform = player.Controller.transform;
            }
            else if (EnemyCharacters.ContainsKey(param.id))
            {
                EnemyCharacter enemyCha = EnemyCharacters[param.id];
                cachedPlayerTransform = enemyCha.Controller.transform;
                instanceID = enemyCha.InstanceID;
            }
            else
            {
                return;
            }

            TextFactory.Instance.ShowApDamage(cachedPlayerTransform.position, param.changedAp.Value);
        }

        /// <summary>
        /// Replays each existing enchant as a new activation. Fields that are not copied, such as
        /// hasRange, keep their default values, and instance ids that are already registered are
        /// ignored by OnRecvActivateEnchant.
        /// </summary>
        private void OnRecvExistingEnchants(ExistingEnchants param)
        {
            foreach (var enchant in param.enchants)
            {
                OnRecvActivateEnchant(new ActivateEnchant
                                      {
                                          id = enchant.id,
                                          category = enchant.category,
                                          characterId = enchant.characterId,
                                          enchantID = enchant.enchantID,
                                          enchantInstanceID = enchant.enchantInstanceID,
                                          elapsed = enchant.elapsed,
                                      });
            }
        }

        /// <summary>
        /// Plays a named hit effect on a player or an enemy, with the duration sent in
        /// milliseconds; for example, 500 becomes 0.5 s. A missing target or an empty effect id
        /// shows nothing.
        /// </summary>
        private void OnRecvSpecialHitEffect(SpecialHitEffect param)
        {
            Transform target = null;
            PlayerCharacter player = GetPlayer(new PlayerID(param.characterId));
            if (player != null)
            {
                target = player.Controller.transform;
            }
            else if (EnemyCharacters.ContainsKey(param.characterId))
            {
                EnemyCharacter enemy = EnemyCharacters[param.characterId];
                target = enemy.Controller.transform;
            }

            if (target != null && !string.IsNullOrEmpty(param.effect))
            {
                ReactionEffectGenerator.Hit(target, Vector3.up, param.effect, param.duration.Value / 1000f);
            }
        }

        /// <summary>
        /// Barriers are handled only for enemies here. Both values are cast to int before they are
        /// stored, the maximum first.
        /// </summary>
        private void OnRecvBarrierHpChanged(BarrierHpChanged param)
        {
            if (!EnemyCharacters.ContainsKey(param.id))
            {
                return;
            }

            EnemyCharacter enemy = EnemyCharacters[param.id];
            enemy.Status.Barrier.MaxHp.Value = (int)param.maxHp;
            enemy.Status.Barrier.Hp.Value = (int)param.currentHp;
        }

        /// <summary>
        /// Plays an enchant reaction effect. Players are found by character instance id and react
        /// only when that id is their current character; enemies are found under the same id.
        /// playableReaction decides whether this type may be added for the character, and the
        /// effect id comes from the reaction type alone, so an empty id plays nothing.
        /// </summary>
        private void OnRecvEnchantReactionEffect(EnchantReactionEffect param)
        {
            ActionCharacter targetCha = null;
            string enemyID = null;
            PlayerCharacter player = GetPlayerByCharacterInstanceId(new CharacterInstanceId(param.characterId));
            if (player != null)
            {
                targetCha = GetActionCharacter(player);
            }
            else if (EnemyCharacters.ContainsKey(param.characterId))
            {
                targetCha = GetActionCharacter(EnemyCharacters[param.characterId]);
                enemyID = EnemyCharacters[param.characterId].EnemyID;
            }

            if (targetCha == null)
            {
                return;
            }

            // A reaction aimed at a waiting deck member is ignored.
            if (player != null && player.CharacterDeck.CurrentCharacter.Id.Value != param.characterId)
            {
                return;
            }

            if (!playableReaction.AddableReactionEffect(param.characterId, param.type))
            {
                return;
            }

            string effectID = ReactionEffectQueue.GetReactionEffectId(param.type);
            if (!string.IsNullOrEmpty(effectID))
            {
                var effectParamater = new EnchantEffect.Parameter
                                      {
                                          EffectId = effectID,
                                          Controller = targetCha.Controller,
                                          State = targetCha.State
                                      };

                // Queued under the character id and type, with a null enemy id for players.
                reactionEffectQueue.Play(param.characterId, param.type, effectParamater, enemyID);
            }
        }

        /// <summary>
        /// Changes a cooldown only when the stored skill of that type has the same id. The entry is
        /// replaced by a new PlayerSkill that keeps the id and aura, so any other PlayerSkill field
        /// gets its default value.
        /// </summary>
        public void OnRecvChangeSkillCoolDown(ChangeSkillCoolDown param)
        {
            PlayerCharacter player = GetPlayer(param.playerId);
            if (player == null)
            {
                return;
            }

            Galvezo.Character.Player.Character character = player.CharacterDeck.Characters.Values.FirstOrDefault(x => x.Id == param.characterId);
            if (character == null)
            {
                return;
            }

            if (character.Skill.SkillParameters.ContainsKey(param.skillType))
            {
                PlayerSkill skill = character.Skill.SkillParameters[param.skillType];
                if (skill.id == param.skillId)
                {
                    character.Skill.SkillParameters[param.skillType] = new PlayerSkill
                                                                       {
                                                                           id = skill.id,
                                                                           aura = skill.aura,
                                                                           cooldown = param.cooldown
                                                                       };
                }
            }
        }

        /// <summary>
        /// Turns on the enemy's enhance display and copies the counts, cast to int, and the finish
        /// and elapsed times.
        /// </summary>
        private void OnRecvTimeLimitEnchantCount(TimeLimitEnchantCount param)
        {
            if (!EnemyCharacters.ContainsKey(param.id))
            {
                return;
            }

            EnemyCharacter enemy = EnemyCharacters[param.id];
            enemy.Status.Enhance.Enabled.Value = true;
            enemy.Status.Enhance.MaxCount.Value = (int)param.maxCount;
            enemy.Status.Enhance.CurrentCount.Value = (int)param.currentCount;
            enemy.Status.Enhance.FinishTime.Value = param.finishTime.Value;
            enemy.Status.Enhance.ElapsedTime.Value = param.elapsedTime.Value;
        }

        /// <summary>
        /// If the enemy is not present yet, the handler polls the table every frame for its id and
        /// adds the resistance once, on the first match within 5 seconds. The wait is tied to
        /// BattleUI, so destroying it ends the wait.
        /// </summary>
        private void OnRecvStartFullResistible(StartFullResistible param)
        {
            if (EnemyCharacters.ContainsKey(param.characterId))
            {
                EnemyCharacter enemy = EnemyCharacters[param.characterId];
                enemy.ResistibleIds.Add(param.resistanceId);
            }
            else
            {
                EnemyCharacters.ObserveEveryValueChanged(x => x.ContainsKey(param.characterId))
                    .Where(x => x)
                    .Select(_ => EnemyCharacters)
                    .Timeout(TimeSpan.FromSeconds(5))
                    .First()
                    .Subscribe(x =>
                               {
                                   if (x.ContainsKey(param.characterId))
                                   {
                                       EnemyCharacter enemy = x[param.characterId];
                                       enemy.ResistibleIds.Add(param.resistanceId);
                                   }
                               })
                    .AddTo(sceneController.BattleUI);
            }
        }

        /// <summary>
        /// Removes the resistance only when the enemy exists. Unlike the start handler, it does not
        /// wait for an enemy that arrives later.
        /// </summary>
        private void OnRecvEndFullResistible(EndFullResistible param)
        {
            if (EnemyCharacters.ContainsKey(param.characterId))
            {
                EnemyCharacter enemy = EnemyCharacters[param.characterId];
                enemy.ResistibleIds.Remove(param.resistanceId);
            }
        }

        /// <summary>
        /// Shakes the camera for param.time, with strength and count given as x/y pairs from the
        /// message.
        /// </summary>
        private void OnRecvImpactShake(ImpactShakeNotification param)
        {
            var force = new Vector2(param.strengthX, param.strengthY);
            var count = new Vector2(param.countX, param.countY);
            Camera.CameraController.Instance.Shake(param.time, force, count);
        }

        /// <summary>
        /// Ignored unless the message has parameters. Otherwise each follow setting is copied, and
        /// the offset is converted to a Vector3.
        /// </summary>
        private void OnRecvStageCameraSetting(StageCameraSetting param)
        {
            if (!param.cameraSetting.hasParameter)
            {
                return;
            }

            var follower = Camera.CameraController.Instance.Follow;
            StageCamera setting = param.cameraSetting;
            follower.smoothing = setting.smoothing;
            follower.fieldOfView = setting.fieldOfView;
            follower.horizontalAngle = setting.horizontalAngle;
            follower.verticalAngle = setting.verticalAngle;
            follower.distance = setting.distance;
            follower.offsetPosition = new Vector3(setting.offsetPosition.x, setting.offsetPosition.y, setting.offsetPosition.z);
        }

        /// <summary>
        /// Delegates creation of the enemy's overhead UI to the scene's world-space UI.
        /// </summary>
        public void GenerateEnemyOverhead(EnemyCharacter enemy, bool isAlly)
        {
            sceneController.WorldSpaceUI.GenerateEnemyOverhead(enemy, isAlly);
        }

        /// <summary>
        /// Builds a new ActionCharacter view on every call from the player's current controller,
        /// state, status and identification; nothing is cached.
        /// </summary>
        public ActionCharacter GetActionCharacter(PlayerCharacter player)
        {
            return new ActionCharacter(player.Controller, player.State, player.Status, player.Identification);
        }

        public ActionCharacter GetActionCharacter(EnemyCharacter enemy)
        {
            return new ActionCharacter(enemy.Controller, enemy.State, enemy.Status, enemy.Identification);
        }

        /// <summary>
        /// Resolves an id to a player first and then to an enemy, returning null when neither
        /// matches. OnRecvShowPredictive relies on that null to drop the message.
        /// </summary>
        public ActionCharacter FindActionCharacter(string id)
        {
            PlayerCharacter player = GetPlayer(new PlayerID(id));
            if (player != null)
            {
                return GetActionCharacter(player);
            }

            if (EnemyCharacters.ContainsKey(id))
            {
                return GetActionCharacter(EnemyCharacters[id]);
            }

            return null;
        }
    }
}
