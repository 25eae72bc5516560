/*
 * Turns appearance master data, given as JSON text, into dictionaries of character and enemy
 * appearance settings keyed by AppearanceId, and holds them for lookup. Each deserializer reads an
 * array of flat records through JsonHelper. It copies every field into the matching setting type
 * and stores the result by id. The holders bind a key to their deserializer and expose all loaded
 * settings. They also return one setting by id, logging an error when a non-empty id is unknown.
 */
namespace Galvezo.Generic.Appearance
{
    using System.Collections.Generic;
    using SolteRex;
    using UnityEngine;

    /// <summary>
    /// Builds CharacterAppearanceSetting objects; the victory performance fields are copied into
    /// victoryMotionId and victoryEffectId.
    /// </summary>
    internal class CharacterDeserializer : IDeserializer<Dictionary<AppearanceId, CharacterAppearanceSetting>>
    {

        /// <summary>
        /// Appearance マスタからデータを作成します
        /// </summary>
        [System.Serializable]
        struct Appearance
        {
            /// <summary>
            /// Fields of this struct are filled by JsonHelper.FromJson for each element of the
            /// array in the text.
            /// </summary>
            public string id;
            public string model;
            public string motionWait;
            public string motionMove;
            public string motionDamage;
            public string motionBlow;
            public string motionChangingIn;
            public string motionChangingOut;
            public string victoryPerformanceMotion;
            public string victoryPerformanceEffect;
        }

        public Dictionary<AppearanceId, CharacterAppearanceSetting> Deserialize(string text)
        {
            Appearance[] appearances = JsonHelper.FromJson<Appearance>(text);

            // Capacity is the record count, since each record adds at most one entry.
            Dictionary<AppearanceId, CharacterAppearanceSetting> cache =
                new Dictionary<AppearanceId, CharacterAppearanceSetting>(appearances.Length);

            for (int i = 0; i < appearances.Length; i++)
            {
                AppearanceId cachedId = new AppearanceId(appearances[i].id);

                // Indexer assignment means a repeated id keeps the last record instead of
                // throwing.
                cache[cachedId] = new CharacterAppearanceSetting
                {
                    id = cachedId,
                    model = appearances[i].model,
                    motionWait = appearances[i].motionWait,
                    motionMove = appearances[i].motionMove,
                    motionDamage = appearances[i].motionDamage,
                    motionBlow = appearances[i].motionBlow,
                    motionChangingIn = appearances[i].motionChangingIn,
                    motionChangingOut = appearances[i].motionChangingOut,
                    victoryMotionId = appearances[i].victoryPerformanceMotion,
                    victoryEffectId = appearances[i].victoryPerformanceEffect,
                };
            }

            return cache;
        }
    }

    /// <summary>
    /// Builds EnemyAppearanceSetting objects, which carry effect ids, hit-shape sizes, a
    /// dead-motion play time and an effect position.
    /// </summary>
    internal class EnemyDeserializer : IDeserializer<Dictionary<AppearanceId, EnemyAppearanceSetting>>
    {

        /// <summary>
        /// Appearance マスタからデータを作成します
        /// </summary>
        [System.Serializable]
        struct Appearance
        {
            public string id;
            public string model;
            public string motionWait;
            public string motionMove;
            public string motionDamage;
            public string motionBlow;
            public string motionAppear;
            public string effectAppear;
            public string effectDead;
            public string effectDisappear;
            public float hitShapeBottom;
            public float hitShapeTop;
            public float hitShapeDiameter;
            public float motionDeadPlayTime;
            /// <summary>
            /// The effect position arrives as three separate numbers, which are combined into one
            /// Vector3 below.
            /// </summary>
            public float enchantEffectPositionX;
            public float enchantEffectPositionY;
            public float enchantEffectPositionZ;
        }

        public Dictionary<AppearanceId, EnemyAppearanceSetting> Deserialize(string text)
        {
            Appearance[] appearances = JsonHelper.FromJson<Appearance>(text);

            Dictionary<AppearanceId, EnemyAppearanceSetting> cache =
                new Dictionary<AppearanceId, EnemyAppearanceSetting>(appearances.Length);

            for (int i = 0; i < appearances.Length; i++)
            {
                AppearanceId cachedId = new AppearanceId(appearances[i].id);

                // As for characters, a repeated id is overwritten by the later record.
                cache[cachedId] = new EnemyAppearanceSetting
                {
                    id = cachedId,
                    model = appearances[i].model,
                    motionWait = appearances[i].motionWait,
                    motionMove = appearances[i].motionMove,
                    motionDamage = appearances[i].motionDamage,
                    motionBlow = appearances[i].motionBlow,
                    motionAppear = appearances[i].motionAppear,
                    effectAppear = appearances[i].effectAppear,
                    effectDead = appearances[i].effectDead,
                    effectDisappear = appearances[i].effectDisappear,
                    hitShapeBottom = appearances[i].hitShapeBottom,
                    hitShapeTop = appearances[i].hitShapeTop,
                    hitShapeDiameter = appearances[i].hitShapeDiameter,
                    motionDeadPlayTime = appearances[i].motionDeadPlayTime,
                    enchantEffectPosition = new Vector3(appearances[i].enchantEffectPositionX, appearances[i].enchantEffectPositionY, appearances[i].enchantEffectPositionZ)
                };
            }

            return cache;
        }
    }

    /// <summary>
    /// キャラクターのアピアランスの設定を保持する
    /// </summary>
    public class CharacterSettingHolder :
        AbstractKeyValueSettingHolder<AppearanceId, CharacterAppearanceSetting>
    {
        /// <summary>
        /// Binds the holder's key to a CharacterDeserializer; the generic base's Add then stores
        /// the resulting dictionary as the cache.
        /// </summary>
        public CharacterSettingHolder(string key) : base(key, new CharacterDeserializer())
        {
        }

        /// <summary>
        /// 設定されたアピアランス設定の一覧
        /// </summary>
        public IEnumerable<CharacterAppearanceSetting> Settings => this.Cache.Values;

        /// <summary>
        /// AppearanceIdに対応する設定を取得する
        /// 設定がない場合は、nullを返す
        /// </summary>
        public CharacterAppearanceSetting GetOrDefault(AppearanceId appearanceId)
        {
            // A missing id returns null; the error is logged only for a non-empty id, so an empty
            // id misses silently.
            if (!this.Cache.ContainsKey(appearanceId))
            {
                if (!string.IsNullOrEmpty(appearanceId.Value))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないCharacterAppearanceIdです。", appearanceId.Value);
                }

                return null;
            }

            return this.Cache[appearanceId];
        }
    }

    /// <summary>
    /// 敵アピアランスの設定を保持する
    /// </summary>
    public class EnemySettingHolder :
        AbstractKeyValueSettingHolder<AppearanceId, EnemyAppearanceSetting>
    {
        /// <summary>
        /// Binds the key to an EnemyDeserializer, in the same way as the character holder.
        /// </summary>
        public EnemySettingHolder(string key) : base(key, new EnemyDeserializer())
        {
        }

        /// <summary>
        /// 設定されたアピアランス設定の一覧
        /// </summary>
        public IEnumerable<EnemyAppearanceSetting> Settings => this.Cache.Values;

        /// <summary>
        /// AppearanceIdに対応する設定を取得する
        /// 設定がない場合は、nullを返す
        /// </summary>
        public EnemyAppearanceSetting GetOrDefault(AppearanceId appearanceId)
        {
            // Same null-return rule as the character lookup, with an enemy-specific log message.
            if (!this.Cache.ContainsKey(appearanceId))
            {
                if (!string.IsNullOrEmpty(appearanceId.Value))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないEnemyAppearanceIdです。", appearanceId.Value);
                }
                return null;
            }

            return this.Cache[appearanceId];
        }
    }
}
