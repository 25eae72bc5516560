/*
 * Shows one hair variant by activating only the direct children of the hair root whose name ends
 * with a numbered suffix and hiding all the others.
 */
using System;

using UnityEngine;

namespace Galvezo.Character.Model {
    public class HairSwitcher {
        private GameObject hairRoot;


        /// <summary>
        /// ヘアースイッチャーを初期化する
        /// </summary>
        /// <param name="hairRoot">髪になるゲームオブジェクト</param>
        public HairSwitcher(GameObject hairRoot) {
            this.hairRoot = hairRoot;
        }

        public void Switch(int no) {
            // The format always puts 0 before the number, so 2 gives "_hair_02_mesh" and 12 gives
            // "_hair_012_mesh"; if no child matches, every hair child is hidden.
            var postPool = string.Format("_hair_0{0}_mesh", no);
            foreach (Transform hair in hairRoot.transform) {
                if (hair.name.EndsWith(postPool)) {
                    hair.gameObject.SetActive(true);
                }
                else {
                    hair.gameObject.SetActive(false);
                }

            }
        }
    }
}
