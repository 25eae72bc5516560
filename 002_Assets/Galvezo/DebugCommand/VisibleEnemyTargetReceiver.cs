/*
 * Keeps the latest visible-target message for each enemy, received through an IReceiver event, and
 * draws an arrow from each living enemy to its target. The constructor subscribes and Dispose
 * unsubscribes. The class is not a MonoBehaviour, so Unity does not call its OnRenderObject; its
 * owner has to. Both positions are looked up again on every draw, so the arrows follow moving
 * characters.
 */
using SolteRex.Action;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.DebugCommand
{

    public class VisibleEnemyTargetReceiver : IDisposable
    {
        private IReceiver receiver;
        private Scene.Action.Controller actionController;
        /// <summary>
        /// Holds at most one entry per enemyID. Entries are replaced but never removed, and dead or
        /// missing enemies are skipped at draw time instead.
        /// </summary>
        List<VisibleEnemyTarget> enemyTargets;

        public VisibleEnemyTargetReceiver(IReceiver receiver, Scene.Action.Controller actionController)
        {
            this.receiver = receiver;
            this.actionController = actionController;
            this.receiver.OnRecvVisibleEnemyTarget += this.OnRecvVisibleEnemyTarget;
            this.enemyTargets = new List<VisibleEnemyTarget>();
        }

        public void Dispose()
        {
            if (this.receiver != null)
            {
                this.receiver.OnRecvVisibleEnemyTarget -= this.OnRecvVisibleEnemyTarget;
            }
            this.receiver = null;
        }

        private void OnRecvVisibleEnemyTarget(VisibleEnemyTarget param)
        {
            // Messages about enemies that are missing or dead are dropped before they are stored.
            if (!this.checkValidEnemyCharacter(param.enemyID))
            {
                // 対象の敵が存在しないか死亡している
                return;
            }
            // A newer message replaces the old one in place. Two messages for the same enemy
            // therefore leave one entry holding the second.
            if (this.enemyTargets.Any(x => x.enemyID == param.enemyID))
            {
                int index = this.enemyTargets.FindIndex(x => x.enemyID == param.enemyID);
                this.enemyTargets[index] = param;
            }
            else
            {
                this.enemyTargets.Add(param);
            }
        }

        public void OnRenderObject()
        {
            foreach (VisibleEnemyTarget enemyTarget in this.enemyTargets)
            {
                if (!this.checkValidEnemyCharacter(enemyTarget.enemyID))
                {
                    // 対象の敵が存在しないか死亡している
                    continue;
                }
                Vector3 source = this.actionController.EnemyCharacters[enemyTarget.enemyID].Controller.transform.position;
                string targetID = enemyTarget.targetID;
                Vector3 target = Vector3.zero;
                switch (enemyTarget.targetType)
                {
                    case TargetType.Player:
                        Scene.Action.PlayerCharacter playerchara = this.actionController.GetPlayerCharacter(new SolteRex.PlayerID(targetID));
                        if (playerchara == null)
                        {
                            // Inside the switch, continue moves on to the next enemy and skips
                            // drawing for this one.
                            continue;
                        }
                        target = playerchara.Controller.transform.position;
                        break;
                    case TargetType.MonsterPosition:
                        // Only the target enemy's presence is checked, not whether it is dead.
                        if (!this.actionController.EnemyCharacters.ContainsKey(targetID))
                        {
                            continue;
                        }
                        target = this.actionController.EnemyCharacters[targetID].Controller.transform.position;
                        break;
                    case TargetType.TargetAbsolute:
                        SolteRex.SerializedVector3 serializedTarget = enemyTarget.targetPosition;
                        // Absolute targets come as a serialized vector and are used as a world
                        // position as they are.
                        target = new Vector3(serializedTarget.x, serializedTarget.y, serializedTarget.z);
                        break;
                    default:
                        Debug.LogWarningFormat("未対応のTargetTypeです：{0}", enemyTarget.targetType);
                        // This returns rather than continues, so the remaining enemies get no
                        // arrow this frame.
                        return;
                }
                WireFrameDrawer.DrawArrow(source, target, true);
            }
        }

        private bool checkValidEnemyCharacter(string enemyId)
        {
            // The && stops before the indexer when the key is absent, so a missing ID returns
            // false instead of throwing.
            return this.actionController.EnemyCharacters.ContainsKey(enemyId) && !this.actionController.EnemyCharacters[enemyId].IsDead;
        }
    }
}
