/*
 * Converts awaken master JSON into a dictionary of CharacterAwakenSetting keyed by awaken level,
 * renaming each record's fields to the setting's shorter names.
 */
namespace Galvezo.Generic.Awaken
{
    using System.Collections.Generic;

    public class Deserializer : IDeserializer<Dictionary<int, CharacterAwakenSetting>>
    {
        /// <summary>
        /// マスタからデータを作成します
        /// </summary>
        [System.Serializable]
        struct Awaken
        {
            /// <summary>
            /// Fields of this struct are filled by JsonHelper.FromJson for each element of the JSON
            /// array.
            /// </summary>
            public int level;
            public int needsCharacterPieceCount;
            public float hpUpRate;
            public float auraPointUpRate;
            public float attackUpRate;
            public float defenseUpRate;
        }

        public Dictionary<int, CharacterAwakenSetting> Deserialize(string text)
        {
            Awaken[] awakens = JsonHelper.FromJson<Awaken>(text);
            Dictionary<int, CharacterAwakenSetting> cache = new Dictionary<int, CharacterAwakenSetting>(awakens.Length);

            for (int i = 0; i < awakens.Length; i++)
            {
                // Add is used, so two records with the same level throw ArgumentException rather
                // than one replacing the other; the level serves as both the key and awakeLevel.
                cache.Add(awakens[i].level
                        , new CharacterAwakenSetting
                        {
                                awakeLevel = awakens[i].level,
                                needPieceNum = awakens[i].needsCharacterPieceCount,
                                hpRatio = awakens[i].hpUpRate,
                                apRatio = awakens[i].auraPointUpRate,
                                atkRatio = awakens[i].attackUpRate,
                                defRatio = awakens[i].defenseUpRate,
                        });
            }

            return cache;
        }
    }
}
