/*
 * Parses campaign master JSON into one CampaignSetting per campaign type. Each record's label is
 * mapped to a CampaignType, and its start and end text are converted to DateTime through
 * Generic.Deserializer.ToDateTime. The rate is copied as is, and the result is keyed by the mapped
 * type.
 */
namespace Galvezo.Generic.Campaign
{
    using System.Collections.Generic;

    /// <summary>
    /// キャンペーンの設定情報を返す
    /// </summary>
    internal class Deserializer : IDeserializer<Dictionary<CampaignType, CampaignSetting>>
    {
        /// <summary>
        /// マスタからデータを作成します
        /// </summary>
        [System.Serializable]
        struct Campaign
        {
            public string campaignType;
            public string startAt;
            public string endAt;
            public float rate;
        }

        public Dictionary<CampaignType, CampaignSetting> Deserialize(string text)
        {
            Campaign[] campaigns = JsonHelper.FromJson<Campaign>(text);
            Dictionary<CampaignType, CampaignSetting> cache =
                    new Dictionary<CampaignType, CampaignSetting>(campaigns.Length);

            for (int i = 0; i < campaigns.Length; i++)
            {
                var type = ToCampaignType(campaigns[i].campaignType);

                // Stored by indexer, so when two records map to the same type the later one wins.
                cache[type] = new CampaignSetting
                {
                    type = type,
                    startAt = Generic.Deserializer.ToDateTime(campaigns[i].startAt),
                    endAt = Generic.Deserializer.ToDateTime(campaigns[i].endAt),
                    rate = campaigns[i].rate,
                };
            }

            return cache;
        }

        /// <summary>
        /// Maps each of the six known labels to its type by exact string match.
        /// </summary>
        private CampaignType ToCampaignType(string type)
        {
            switch (type)
            {
                case "キャラ強化/獲得経験値":
                    return CampaignType.CharacterStregtheningExp;
                case "キャラ強化/消費ジェニー":
                    return CampaignType.CharacterStregtheningGold;
                case "キャラ強化/成功確率":
                    return CampaignType.CharacterStregtheningProbability;
                case "シーン強化/獲得経験値":
                    return CampaignType.SceneCartStregtheningExp;
                case "シーン強化/消費ジェニー":
                    return CampaignType.SceneCartStregtheningGold;
                case "シーン強化/成功確率":
                    return CampaignType.SceneCartStregtheningProbability;
                // Any other label, including null, falls back to CharacterStregtheningExp and so
                // competes for that key with a record that really has that type.
                default:
                    return CampaignType.CharacterStregtheningExp;
            }
        }
    }
}
