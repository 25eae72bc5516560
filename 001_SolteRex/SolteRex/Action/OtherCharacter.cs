using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class CharacterModelParts {
        public PlayerModelType type;
        public string modelName;

        public CharacterModelParts() { clear(); }

        public void clear() {
            type = PlayerModelType.Weapon;
            modelName = string.Empty;
        }
    }

    public class OtherCharacter {
        public PlayerID playerID;
        public uint networkID;
        public string playerName;
        public PlayerClass playerClass;
        public CharacterModelParts[] modelParts;
        public Movement movement;
        public HitPoint maxHP;
        public HitPoint currentHP;
        public bool down;
        public bool immune;
        public SyncCharacterStatus[] status;
        public int teamNumber;
        public IdentificationFriendOrFoe identification;
        public int characterNumber;

        public OtherCharacter() { clear(); }

        public void clear() {
            playerID = new PlayerID();
            networkID = 0;
            playerName = string.Empty;
            playerClass = PlayerClass.Warrior;
            modelParts = new CharacterModelParts[0];
            movement = new Movement();
            maxHP = new HitPoint();
            currentHP = new HitPoint();
            down = false;
            immune = false;
            status = new SyncCharacterStatus[0];
            teamNumber = 0;
            identification = IdentificationFriendOrFoe.NotClassified;
            characterNumber = 0;
        }
    }
}
