using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class EnchantData {
        public string id;
        public CharacterInstanceId characterId;
        public EnchantInstanceID enchantInstanceID;
        public EnchantID enchantID;
        public EnchantCategory category;
        public Milliseconds elapsed;

        public EnchantData() {
            clear();
        }

        public void clear() {
            id = string.Empty;
            characterId = new CharacterInstanceId();
            enchantInstanceID = new EnchantInstanceID();
            enchantID = new EnchantID();
            category = EnchantCategory.DefenseUp;
            elapsed = new Milliseconds();
        }
    }
}
