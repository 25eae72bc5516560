namespace Galvezo
{
    /// <summary>
    /// Built by Awaken.Deserializer from one master row. awakeLevel is also the row's key in
    /// Awaken.SettingHolder.
    /// </summary>
    public class CharacterAwakenSetting
    {
        /// <summary>
        /// 覚醒レベル
        /// </summary>
        public int awakeLevel;
        
        /// <summary>
        /// 素材となる、キャラクターのかけらの必要数
        /// </summary>
        public int needPieceNum;
        
        /// <summary>
        /// HP増加倍率
        /// </summary>
        public float hpRatio;

        /// <summary>
        /// AP増加倍率
        /// </summary>
        public float apRatio;

        /// <summary>
        /// 攻撃力増加倍率
        /// </summary>
        public float atkRatio;

        /// <summary>
        /// 防御力増加倍率
        /// </summary>
        public float defRatio;
    }
}
