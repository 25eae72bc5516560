using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class PlayerSkill {
        public SkillID id;
        public Ap aura;
        public SkillCoolDownId cooldownId;
        public Milliseconds cooldown;

        public PlayerSkill() { clear(); }

        public void clear() {
            id = new SkillID();
            aura = new Ap();
            cooldownId = new SkillCoolDownId();
            cooldown = new Milliseconds();
        }
    }

    public class PlayerUsableSkill {
        public NormalAttackID normalAttackId;
        public SkillID[] normalAttack;

        public PlayerSkill special;
        public PlayerSkill change;
        public PlayerSkill flick;
        public SyncSkillCard[] skillCards;

        public PlayerUsableSkill() {
            clear();
        }

        public void clear() {
            normalAttackId = new NormalAttackID();
            normalAttack = new SkillID[0];
            special = new PlayerSkill();
            change = new PlayerSkill();
            flick = new PlayerSkill();
            skillCards = new SyncSkillCard[0];
        }
    }

    public class SyncCharacterStatus {
        public int order;
        public CharacterStatus characterStatus;

        public SyncCharacterStatus() { clear(); }

        public void clear() {
            order = 0;
            characterStatus = new CharacterStatus();
        }
    }

    public class CharacterStatus {
        public string masterId;
        public CharacterInstanceId id;
        public uint level;
        public uint limitBreakLevel;
        public string name;
        public HitPoint currentHP;
        public HitPoint maxHP;
        public uint maxAura;
        public float waitingHpRecovery;
        public float changingCooldownTime;
        public float defaultSpeed;
        public PlayerUsableSkill usableSkill;

        public CharacterStatus() { clear(); }

        public void clear() {
            masterId = string.Empty;
            id = new CharacterInstanceId();
            level = 0;
            limitBreakLevel = 0;
            name = string.Empty;
            currentHP = new HitPoint();
            maxHP = new HitPoint();
            maxAura = 0;
            waitingHpRecovery = 0.0f;
            changingCooldownTime = 0.0f;
            defaultSpeed = 0.0f;
            usableSkill = new PlayerUsableSkill();
        }
    }

    public class SyncSkillCard {
        public PlayerSkillType skillType;
        public PlayerSkill skill;
        public IconID icon;
        public SkillCardRarity rarity;

        public SyncSkillCard() { clear(); }

        public void clear() {
            skillType = PlayerSkillType.NormalAttack;
            skill = new PlayerSkill();
            icon = new IconID();
            rarity = SkillCardRarity.B;
        }
    }

    public class KilledEnemy {
        public string killedEnemyId;
        public string killedEnemyMasterId;
        public PlayerID attackedPlayerId;

        public KilledEnemy() { clear(); }

        public void clear() {
            killedEnemyId = string.Empty;
            killedEnemyMasterId = string.Empty;
            attackedPlayerId = new PlayerID();
        }
    }
}
