namespace Galvezo
{
    // 強化素材
    public class StrengtheningMaterialSetting
    {
        // 素材ID
        public string id;
        // メッセージID
        public string messageId;
        // 必要ゴールド
        public int needsGold;
        // 提供経験値
        public int obtainableExperiencePoint;
    }
}
