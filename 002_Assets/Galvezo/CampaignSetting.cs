namespace Galvezo
{
    /// <summary>
    /// キャンペーン情報を保持する
    /// </summary>
    public class CampaignSetting
    {
        /// <summary>
        /// キャンペーンの種類
        /// </summary>
        public CampaignType type;

        /// <summary>
        /// 倍率
        /// </summary>
        public float rate;

        /// <summary>
        /// 有効期間 (開始)
        /// </summary>
        public global::System.DateTime startAt;

        /// <summary>
        /// 有効期間 (終了)
        /// </summary>
        public global::System.DateTime endAt;
    }
}
