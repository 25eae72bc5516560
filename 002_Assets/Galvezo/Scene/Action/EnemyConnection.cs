/*
 * Mirrors the server's enemies on the client by reacting to session receiver events. Spawns,
 * kills, player hits, HP changes, moves, skill cancels and target changes each look up an enemy by
 * instance ID in EnemyCharacters, and an unknown ID is ignored. Until IsReady becomes true, spawn
 * messages are buffered by instance ID and a kill message deletes the buffered spawn; setting
 * IsReady to true creates every buffered enemy. Bosses are registered with the boss status
 * display, which follows the boss the local player last hit and switches to a remaining boss after
 * a kill. Dispose unhooks the handlers and destroys the tracked enemies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolteRex;
using SolteRex.Action;
using UniRx;
using UnityEngine;
using Galvezo.Battle.Skill;
using Galvezo.Character;
using Galvezo.Character.Animation;
using Galvezo.Character.Effect;
using Galvezo.Character.Enemy;
using Galvezo.Character.Moving;
using Galvezo.Effect;
using Galvezo.Effect.Damage;
using Galvezo.Generic.Enemy;
using Galvezo.UI.Battle;
using Galvezo.Utility;

namespace Galvezo.Scene.Action
{
    public class EnemyConnection : IDisposable
    {
        private IHandset session;

        private BattleController battleController;

        private BattleBroadcaster battleBroadcaster;

        private BossStatusDisplay bossStatusDisplay;

        /// <summary>
        /// Per enemy ID, extra AI groups whose motions are added to that enemy's motion set when it
        /// is generated.
        /// </summary>
        private Dictionary<string, List<AiGroupId>> extraEnemyResources;

        private bool isReady;

        /// <summary>
        /// 敵情報の一覧
        /// Key：インスタンスID、Value：EnemyCharacter
        /// </summary>
        public readonly Dictionary<string, EnemyCharacter> EnemyCharacters = new Dictionary<string, EnemyCharacter>();
        
        /// <summary>
        /// Tracks targeting for enemy GameObjects. It is fed when a model finishes loading,
        /// released on a kill, and reset on target-change messages.
        /// </summary>
        private TargetHolder targetHolder = new TargetHolder();

        /// <summary>
        /// Spawn messages received before IsReady, keyed by instance ID, so a repeated spawn
        /// overwrites the earlier one.
        /// </summary>
        private Dictionary<string, EnemySpawned> spawnedStack = new Dictionary<string, EnemySpawned>();

        public EnemyConnection(BattleController battleController,
                               IHandset session,
                               BossStatusDisplay bossStatusDisplay,
                               Dictionary<string, List<AiGroupId>> extraEnemyResources)
        {
            this.session = session;

            // Every handler hooked here is unhooked in Dispose, so a new event needs lines in both
            // places.
            this.session.Receiver.OnRecvEnemySpawned += SpawnEnemy;
            this.session.Receiver.OnRecvEnemyKilled += KillEnemy;
            this.session.Receiver.OnRecvHitPlayerSkill += HitSkillFromPlayer;
            this.session.Receiver.OnRecvChangeEnemyHitPoint += ChangeEnemyHitPoint;
            this.session.Receiver.OnRecvEnemyMoved += MoveEnemy;
            this.session.Receiver.OnRecvCancelEnemySkill += Receiver_OnRecvCancelEnemySkill;
            this.session.Receiver.OnRecvChangeEnemyTargets += ChangeEnemyTargets;
            this.battleController = battleController;
            battleBroadcaster = battleController.Broadcaster;
            this.bossStatusDisplay = bossStatusDisplay;
            this.extraEnemyResources = extraEnemyResources;
        }

        public bool IsReady
        {
            get { return isReady; }
            set
            {
                isReady = value;
                // Only a switch to true flushes the buffer. Setting it back to false resumes
                // buffering for later spawns.
                if (isReady)
                {
                    foreach (var spawned in spawnedStack.Values)
                    {
                        GenerateEnemy(spawned);
                    }

                    spawnedStack.Clear();
                }
            }
        }

        public void Dispose()
        {
            if (session != null)
            {
                session.Receiver.OnRecvEnemySpawned -= SpawnEnemy;
                session.Receiver.OnRecvEnemyKilled -= KillEnemy;
                session.Receiver.OnRecvHitPlayerSkill -= HitSkillFromPlayer;
                session.Receiver.OnRecvChangeEnemyHitPoint -= ChangeEnemyHitPoint;
                session.Receiver.OnRecvEnemyMoved -= MoveEnemy;
                session.Receiver.OnRecvCancelEnemySkill -= Receiver_OnRecvCancelEnemySkill;
                session.Receiver.OnRecvChangeEnemyTargets -= ChangeEnemyTargets;
            }

            // Killed enemies were already removed from the map in KillEnemy, so only living
            // tracked enemies are disposed here.
            foreach (var enemy in EnemyCharacters)
            {
                enemy.Value.Dispose();
            }
            EnemyCharacters.Clear();
        }

        /// <summary>
        /// 敵を生成
        /// </summary>
        private void SpawnEnemy(EnemySpawned param)
        {
            if (!IsReady)
            {
                spawnedStack[param.instanceID] = param;
                return;
            }

            // Once ready, a repeated spawn for an instance ID that already exists is ignored.
            if (EnemyCharacters.ContainsKey(param.instanceID))
            {
                return;
            }

            GenerateEnemy(param);
        }

        private void GenerateEnemy(EnemySpawned param)
        {
            var enemySetting = Singleton<Locator>.Instance.Enemy;
            // The message's transform is copied field by field into Unity types, and only the
            // rotation's yaw (euler y) is passed on.
            var posotion = new Vector3(param.transform.position.x, param.transform.position.y, param.transform.position.z);
            var rotation = new Quaternion(param.transform.rotation.x,
                                          param.transform.rotation.y,
                                          param.transform.rotation.z,
                                          param.transform.rotation.w);
            var angle = rotation.eulerAngles.y;
            var master = enemySetting.GetOrDefaultMaster(param.enemyID);
            var appearance = enemySetting.GetOrDefaultAppearance(param.enemyID);
            // The hit shape comes from the appearance data and the push-out from the master data.
            var shape = new EnemyShapeSetting
            {
                hitShapeBottom = appearance.hitShapeBottom,
                hitShapeTop = appearance.hitShapeTop,
                hitShapeDiameter = appearance.hitShapeDiameter,
                pushOut = master.pushOut,
            };
            var enemy = new EnemyCharacter(param.instanceID, param.enemyID, posotion, angle, master.identification, shape);

            // A spawned boss becomes the displayed target at once whenever a display exists.
            if (param.isBoss && bossStatusDisplay != null)
            {
                bossStatusDisplay.gameObject.SetActive(true);
                bossStatusDisplay.Register(enemy);
                bossStatusDisplay.ChangeTarget(enemy);
            }

            // 最大体力、現在の体力設定
            enemy.Status.MaxHp.Value = param.maxHP.Value;
            enemy.Status.Hp.Value = param.currentHP.Value;

            if (!string.IsNullOrEmpty(appearance.effectAppear))
            {
                Generator.Generate(appearance.effectAppear, enemy.Controller.transform, Vector3.zero, Quaternion.identity, 2f);
            }

            var motions = enemySetting.GetAllMotion(param.enemyID);
            // 追加モーション情報
            if (extraEnemyResources.ContainsKey(param.enemyID))
            {
                var extras = extraEnemyResources[param.enemyID];
                for (int j = 0; j < extras.Count; j++)
                {
                    var extraMotions = Locator.GetEnemyExtraMotions(extras[j]);
                    foreach (var extra in extraMotions)
                    {
                        motions[extra] = extra;
                    }
                }
            }

            // Targeting and the overhead UI wait for the loaded GameObject. The enemy itself is
            // added to EnemyCharacters right away, so later messages can find it while its model
            // loads.
            enemy.LoadModel(appearance.model, motions, (id, obj) =>
            {
                targetHolder.ChangeTarget(id, obj);
                GenerateOverHeadUi(master.identification, enemy);
            });
            EnemyCharacters.Add(param.instanceID, enemy);
        }

        /// <summary>
        /// 敵の死亡通知
        /// </summary>
        private void KillEnemy(EnemyKilled param)
        {
            // A kill before ready cancels the buffered spawn, so that enemy is never created.
            if (!IsReady)
            {
                spawnedStack.Remove(param.killedEnemyID);
                return;
            }

            EnemyCharacter enemy;
            if (!EnemyCharacters.TryGetValue(param.killedEnemyID, out enemy))
            {
                return;
            }

            // The enemy leaves targeting, and IsDown is set so that Die's callback will dispose
            // it; the lights are stopped before the death sequence begins.
            targetHolder.Release(enemy.InstanceID, enemy.Controller.gameObject);

            enemy.State.IsDown.Value = true;

            ModelLightEmitter.StopAll(enemy.Controller.Model);

            // When the attacking player is known, the turn rotation is set from the flattened,
            // normalised vector from that player to the enemy and applied at once.
            if (battleController.Characters.ContainsKey(param.attackedPlayerID))
            {
                var mover = enemy.Controller.Mover;
                var position = mover.transform.position - battleController.Characters[param.attackedPlayerID].Controller.Mover.transform.position;
                position.y = 0;
                mover.TurnRotation = Quaternion.Euler(position.normalized);
                mover.ReangleImmediate();
            }

            enemy.Die(battleBroadcaster);
            // Removed from the map right after Die; the dying GameObject then remains only until
            // its death callback disposes it.
            EnemyCharacters.Remove(param.killedEnemyID);

            if (bossStatusDisplay != null)
            {
                bossStatusDisplay.Unregister(param.killedEnemyID);
            }
            // After unregistering, the display switches to the first boss it still knows of, but
            // only if that boss is still tracked here.
            if (bossStatusDisplay != null && bossStatusDisplay.KnownBossEnemies.Any())
            {
                var key = bossStatusDisplay.KnownBossEnemies.First();
                if (EnemyCharacters.ContainsKey(key))
                {
                    bossStatusDisplay.ChangeTarget(EnemyCharacters[key]);
                }
            }
        }

        /// <summary>
        /// オーバーヘッドUIを生成
        /// </summary>
        private void GenerateOverHeadUi(IdentificationFriendOrFoe group, EnemyCharacter enemy)
        {
            var isAlly = group == IdentificationFriendOrFoe.Ally;
            battleController.GenerateEnemyOverhead(enemy, isAlly);
        }

        private void HitSkillFromPlayer(HitPlayerSkill param)
        {
            EnemyCharacter enemy;
            if (EnemyCharacters.TryGetValue(param.receiverID, out enemy))
            {
                // The damage number appears at the top of the enemy's height, while hit effects
                // use half the height.
                var position = enemy.Controller.transform.position + Vector3.up * enemy.Controller.Mover.Height;
                
                // A negative changedHp is damage and is shown as a positive amount; for example,
                // -35 shows 35. Zero or a positive value goes to the recovery popup.
                if (param.changedHp < 0)
                {
                    TextFactory.Instance.ShowDamageFromPlayer(enemy.InstanceID,
                                                              param.skillCooperativeId.Value,
                                                              position,
                                                              -param.changedHp,
                                                              param.jankenSuperiority,
                                                              param.isCritical);
                    // The counter-stun hit effect is used only for a normal attack that has
                    // counter stun.
                    if (param.isNormalAttack && param.hasCounterStun)
                    {
                        ReactionEffectGenerator.HitInCounterStun(enemy.Controller.transform, new Vector3(0, enemy.Controller.Mover.Height / 2, 0),
                                                                 param.hitEffectID, 1f);
                    }
                    else
                    {
                        ReactionEffectGenerator.Hit(enemy.Controller.transform, new Vector3(0, enemy.Controller.Mover.Height / 2, 0),
                                                    param.hitEffectID, 1f);
                    }

                    // ダメージの瞬間白く光る
                    ModelLightEmitter.EmitCharacterModel(enemy.Controller.Model, TimeSpan.FromSeconds(0.1), Color.white);

                    // Without a local character, only the boss display update is skipped, because
                    // the popup, effect and flash have already run.
                    if (battleController.MyCharacter == null)
                    {
                        return;
                    }
                    if (bossStatusDisplay != null && bossStatusDisplay.gameObject.activeSelf)
                    {
                        // The boss display follows only enemies that the local player hit.
                        if (battleController.MyCharacter.PlayerID.Value == param.invokerID)
                        {
                            bossStatusDisplay.ChangeTarget(enemy);
                        }
                    }
                }
                else
                {
                    TextFactory.Instance.ShowRecovery(position, param.changedHp);
                }
            }
        }

        private void ChangeEnemyHitPoint(ChangeEnemyHitPoint param)
        {
            EnemyCharacter enemy;
            if (EnemyCharacters.TryGetValue(param.id, out enemy))
            {
                // Max HP is written before current HP, so a subscriber reacting to Hp already sees
                // the new maximum.
                enemy.Status.MaxHp.Value = param.maxHP.Value;
                enemy.Status.Hp.Value = param.currentHP.Value;

                if (param.sign == HpChangingSign.Positive)
                {
                    ReactionEffectGenerator.Heal(enemy.Controller.transform, string.Empty);
                }
            }
        }

        private void ChangeEnemyTargets(ChangeEnemyTargets param)
        {
            // Replaces the target list, then reapplies it to every enemy tracked now.
            targetHolder.SetTarget(param.targets.ToList());
            targetHolder.ChangeTarget(EnemyCharacters);
        }

        /// <summary>
        /// 敵の移動通知を受け取る
        /// </summary>
        private void MoveEnemy(EnemyMoved param)
        {
            EnemyCharacter enemy;
            if (EnemyCharacters.TryGetValue(param.id, out enemy))
            {
                // Enemies marked down ignore movement messages.
                if (enemy.State.IsDown.Value)
                {
                    return;
                }

                // Read before any movement is applied; it chooses which mover call is used below.
                var wasMoveBinding = enemy.State.IsMoveBinding;

                var movement = param.movement;
                var from = new Vector3(movement.fromX, 0, movement.fromZ);
                var angle = movement.angle;
                var speed = 0f;
                var direction = Vector3.zero;

                // The enemy snaps to the message's start point on the ground plane (y is 0), so
                // earlier drift is discarded before the new movement is applied.
                enemy.Controller.Mover.Reposition(from);

                switch(movement.type)
                {
                    case MovementType.Move:
                        var to = new Vector3(movement.toX, 0, movement.toZ);
                        speed = movement.speed;
                        // Example: moving from (0,0,0) to (3,0,4) gives a direction of
                        // (0.6,0,0.8), and identical points give a zero vector. Movement types
                        // other than Move and Rotation keep a speed of 0 and a zero direction.
                        direction = (to - from).normalized;
                        break;

                    case MovementType.Rotation:
                        speed = 0;
                        direction = Vector3.zero;
                        break;
                }

                if (!wasMoveBinding)
                {
                    enemy.Controller.Mover.Move(direction, angle.Value, speed);
                }
                else
                {
                    // 移動封印中はアニメーション方向は変更しない
                    // （急旋回しているように見えるので）
                    enemy.Controller.Mover.MoveWithSkill(direction, angle.Value, speed);
                    enemy.Controller.Mover.ReangleImmediate();
                }
            }
        }

        private void Receiver_OnRecvCancelEnemySkill(CancelEnemySkill param)
        {
            EnemyCharacter enemy;
            if (EnemyCharacters.TryGetValue(param.enemyID, out enemy))
            {
                // Passing the enemy's own lists targets every skill it has recorded.
                CancelEnemySkills(enemy, enemy.SkillLaunchInstances, enemy.SkillInstances, SkillCancelReason.ResistForEnemy);
            }
        }

        /// <summary>
        /// 対象のスキルを全てキャンセルさせる
        /// </summary>
        /// <param name="enemy">キャンセル対象</param>
        private void CancelEnemySkills(EnemyCharacter enemy, List<SkillLaunchInstanceID> skillLaunchInstances, List<SkillInstanceID> skillInstances, SkillCancelReason reason)
        {
            // Intersect yields the distinct IDs found in both lists, and ToArray takes a snapshot
            // so the loop can remove entries from the enemy's list.
            var cancelSkillLaunchIDs = enemy.SkillLaunchInstances.Intersect(skillLaunchInstances).ToArray();
            for (int i = 0; i < cancelSkillLaunchIDs.Length; i++)
            {
                // An ID leaves the enemy's list only if the broadcaster list still reports it
                // after the cancel call; the same rule applies to skill instances below.
                battleBroadcaster.CancelLaunchSkill(cancelSkillLaunchIDs[i], reason);
                if (enemy != null
                    && battleBroadcaster.SkillLaunchBroadcasterList.Exsists(cancelSkillLaunchIDs[i]))
                {
                    enemy.SkillLaunchInstances.Remove(cancelSkillLaunchIDs[i]);
                }
            }
            var cancelSkillIDs = enemy.SkillInstances.Intersect(skillInstances).ToArray();
            for (int i = 0; i < cancelSkillIDs.Length; i++)
            {
                battleBroadcaster.CancelSkill(cancelSkillIDs[i], reason);
                if (enemy != null
                    && battleBroadcaster.SkillBroadcasterList.Exsists(cancelSkillIDs[i]))
                {
                    enemy.SkillInstances.Remove(cancelSkillIDs[i]);
                }
            }
        }
    }
}
