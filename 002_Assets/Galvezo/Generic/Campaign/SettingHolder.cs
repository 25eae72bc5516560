/*
 * Looks up a campaign's multiplier for a given moment, using 1.0 as the neutral rate when no
 * campaign applies.
 */
namespace Galvezo.Generic.Campaign
{
    public class SettingHolder : AbstractKeyValueSettingHolder<CampaignType, CampaignSetting>
    {
        public SettingHolder(string key) : base(key, new Deserializer())
        {
        }

        /// <summary>
        /// 指定日時のキャンペーン情報を返す
        /// </summary>
        /// <returns>キャンペーン設定がない場合は100%の効果を返す</returns>
        public float GetRate(CampaignType type, global::System.DateTime date) 
        {
            // TryGetValue avoids a second lookup; a type with no campaign gets the neutral rate.
            if (!this.Cache.TryGetValue(type, out var campaign))
            {
                // 設定がない場合は、100％の効果を与える
                return 1.0f;
            }

            // 現在が有効期間内かを調べる
            if (campaign.startAt < date && date < campaign.endAt)
            {
                // Reached only when date lies strictly inside the period; e.g. with rate 1.5, a
                // date equal to startAt or endAt still returns 1.0.
                return campaign.rate;
            }

            // キャンペーンの有効期間外は効果を反映しない
            return 1.0f;
        }
    }
}
