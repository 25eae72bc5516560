/*
 * Keeps a list of target ID strings. SetTarget replaces the list, Release removes an ID, and the
 * dictionary overload of ChangeTarget passes each enemy's key and game object to the per-object
 * overload.
 */
using System.Collections.Generic;

using UnityEngine;

using Galvezo.Scene.Action;

namespace Galvezo.Character.Enemy {
    public class TargetHolder {
        private List<string> targets = new List<string>();

        public TargetHolder() {
        }

        public void SetTarget(List<string> targets) {
            // The caller's list is stored by reference, so later changes the caller makes show up
            // here, and Release also changes the caller's list.
            this.targets = targets;
        }

        /// <summary>
        /// ターゲットを変える
        /// </summary>
        /// <param name="enemyCharacters">ターゲットにする敵キャラクター</param>
        public void ChangeTarget(Dictionary<string, EnemyCharacter> enemyCharacters) {
            foreach (var enemyPair in enemyCharacters) {
                var enemy = enemyPair.Value;
                // Each enemy is reached through its Controller's game object, so every entry needs
                // a non-null Controller.
                ChangeTarget(enemyPair.Key, enemy.Controller.gameObject);
            }
        }

        /// <summary>
        /// ターゲットを変える
        /// </summary>
        /// <param name="id">ターゲットにするオブジェクトのID</param>
        /// <param name="target">ターゲットにするゲームオブジェクト</param>
        public void ChangeTarget(string id, GameObject target) {

        }

        /// <summary>
        /// ターゲットを解除する
        /// </summary>
        /// <param name="id">ターゲットにしているオブジェクトのID</param>
        /// <param name="target">ターゲットにしているゲームオブジェクト</param>
        public void Release(string id, GameObject target) {
            // List.Remove drops only the first match and does nothing if the ID is absent; the
            // game object argument is not used.
            targets.Remove(id);
        }
    }
}
