/*
 * Turns one skill-card JSON record into a SkillCardSetting and keeps the results in a cache keyed
 * by card id. Deserializer parses the text into a private struct that mirrors the record, then
 * wraps each raw value in its typed id or stat type and builds a grant condition from the
 * equipment-condition fields. SettingHolder passes each body given to Add through that
 * deserializer and stores the result in the inherited Cache, which IsLoaded and GetOrDefault then
 * read.
 */
using System;
using System.Linq;
using UnityEngine;
using SolteRex;

namespace Galvezo.Generic.SkillCard
{
    public class Deserializer : IDeserializer<SkillCardSetting>
    {
        /// <summary>
        /// Flat mirror of one JSON record; Deserialize copies it field by field, so a field added
        /// here does nothing until it is also mapped there.
        /// </summary>
        [Serializable]
        private struct SkillCard
        {
            public string id;
            public string icon;
            public string rarity;
            public string classification;
            public string categoryId;
            public int baseHp;
            public int baseAuraPoint;
            public int baseAttack;
            public int baseDefense;
            public int maxHp;
            public int maxAuraPoint;
            public int maxAttack;
            public int maxDefense;
            public string skillId;
            public string gokui1Id;
            public int gokui1Point;
            public string gokui2Id;
            public int gokui2Point;
            public string gokui3Id;
            public int gokui3Point;
            /// <summary>
            /// These three fields are read only by ToGrantCondition, where a non-empty character id
            /// wins over the two A fields.
            /// </summary>
            public string equipmentConditionANen;
            public string equipmentConditionAJanken;
            public string equipmentConditionCCharacterId;
        }

        public SkillCardSetting Deserialize(string text)
        {
            // Only the first parsed record is used; any further records in the same text are
            // ignored, and an empty result fails on the index.
            var setting = JsonHelper.FromJson<SkillCard>(text)[0];
            // Generic.Deserializer must be qualified because, inside this namespace, a bare
            // Deserializer would resolve to this class.
            return new SkillCardSetting
            {
                id = new SkillCardId(setting.id),
                icon = new IconID(setting.icon),
                rarity = Generic.Deserializer.ToSkillCardRarity(setting.rarity),
                classification = Generic.Deserializer.ToSkillCardClassification(setting.classification),
                categoryId = Generic.Deserializer.ToSkillCardCategoryId(setting.categoryId),
                baseHp = new HitPoint(setting.baseHp),
                baseAuraPoint = new Ap(setting.baseAuraPoint),
                baseAttack = new Atk(setting.baseAttack),
                baseDefense = new Def(setting.baseDefense),
                maxHp = new HitPoint(setting.maxHp),
                maxAuraPoint = new Ap(setting.maxAuraPoint),
                maxAttack = new Atk(setting.maxAttack),
                maxDefense = new Def(setting.maxDefense),
                skillId = new SkillID(setting.skillId),
                gokui1Id = new GokuiId(setting.gokui1Id),
                gokui1Point = new GokuiPoint(setting.gokui1Point),
                gokui2Id = new GokuiId(setting.gokui2Id),
                gokui2Point = new GokuiPoint(setting.gokui2Point),
                gokui3Id = new GokuiId(setting.gokui3Id),
                gokui3Point = new GokuiPoint(setting.gokui3Point),
                grantCondition = ToGrantCondition(setting),
            };
        }

        /// <summary>
        /// Picks group C when equipmentConditionCCharacterId is non-empty, and group A otherwise;
        /// for example "chr01" yields a C condition holding "chr01", while null or "" yields an A
        /// condition.
        /// </summary>
        private GrantCondition ToGrantCondition(SkillCard setting)
        {
            var characterId = setting.equipmentConditionCCharacterId;
            if (!string.IsNullOrEmpty(characterId))
            {
                return new GrantConditionGroupC()
                {
                    Type = GrantType.C,
                    characterId = characterId
                };
            }

            // In group A the rarity and affiliate lists are always empty. The nen and janken
            // strings are converted even when blank, so each of those lists holds exactly one
            // entry.
            return new GrantConditionGroupA()
            {
                Type = GrantType.A,
                rarityCondition = Enumerable.Empty<CharacterRarity>().ToList(),
                nenCondition = new[] { Generic.Deserializer.ToNen(setting.equipmentConditionANen) }.ToList(),
                jankenCondition = new[] { Generic.Deserializer.ToJanken(setting.equipmentConditionAJanken) }.ToList(),
                affiliateGroupCondition = Enumerable.Empty<AffiliatedGroupId>().ToList(),
            };
        }
    }

    public class SettingHolder : AbstractKeyValueSettingHolder<SkillCardId, SkillCardSetting, SkillCardSetting>
    {
        public SettingHolder(string key) : base(key, new Deserializer())
        {
        }

        /// <summary>
        /// Compares the raw string of every cached key one by one, so the cost grows with the cache
        /// size instead of being a direct key lookup.
        /// </summary>
        public override bool IsLoaded(string id)
        {
            return Cache.Any(x => x.Key.Value == id);
        }

        /// <summary>
        /// The first argument is ignored and the key comes from the parsed card id, so a second
        /// body with the same id replaces the earlier entry.
        /// </summary>
        public override void Add(string none, string body)
        {
            var setting = deserializer.Deserialize(body);
            Cache[setting.id] = setting;
        }

        /// <summary>
        /// Unknown ids give null. An error is logged only when the id is non-empty, so an empty id
        /// is a silent way to ask for no card.
        /// </summary>
        public SkillCardSetting GetOrDefault(SkillCardId id)
        {
            if (!Cache.ContainsKey(id))
            {
                if (!string.IsNullOrEmpty(id.Value))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないSceneCardIdです。", id);
                }
                return null;
            }

            return Cache[id];
        }
    }
}
