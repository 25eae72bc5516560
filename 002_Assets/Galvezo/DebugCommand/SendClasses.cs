/*
 * Defines the argument objects for server debug commands. Each one is a serializable subclass
 * whose public fields, together with the command name, become the JSON that Requester sends.
 */
using UnityEngine;
using System;
using SolteRex.Action;
using Galvezo.Character.Player;

namespace Galvezo.DebugCommand {

    [Serializable]
    public abstract class BaseParameter {
        public string command;

        protected BaseParameter() {
        }

        /// <summary>
        /// JsonUtility writes the public fields of the runtime type. For example, a BoolParam for
        /// infiniteHp set to true becomes {"command":"infiniteHp","boolean":true}.
        /// </summary>
        public string ToJson() {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class PlayerWazaParam : BaseParameter {
        public string skillInstanceID;
        public float angle;
    }

    [Serializable]
    public class BoolParam : BaseParameter {
        public bool boolean;
    }

    [Serializable]
    public class NullParam : BaseParameter {
    }

    [Serializable]
    public class EnchantParam : BaseParameter {
        public string enchantId;
    }

    [Serializable]
    public class SpawnEnemyParam : BaseParameter {
        public string enemyId;
    }

}
