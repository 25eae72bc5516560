/*
 * Fills a skill card's level panel, stat rows and skill level row from the card's master setting
 * and the experience tables in Locator. Initialize must run first, since it finds the
 * LevelVariation and skill level StatusVariation children and stores them for both UpdateStatus
 * overloads. One overload previews the result of adding material experience. The other compares
 * two card states after strengthening. Both hand the before and after stats to the base class.
 */
namespace Galvezo.UI.Strengthening.SkillCard
{
    using Network.Rpc;
    using Status;

    public class CardStatusVariationBundle : StatusVariationBundle
    {
        protected StatusVariation skillLvVariation;
        protected LevelVariation levelVariation;

        public void Initialize(SkillCard card)
        {
            var setting = Locator.Instance.SkillCard.GetOrDefault(new SolteRex.SkillCardId(card.MasterSkillCardId));

            var limitLevel = setting.classification.GetLimitLevel();
            // At the limit level no further experience is needed, so needExp is 0 for the gauge
            // and the next label.
            var needExp = (card.CurrentLevel == limitLevel) ? 0 : Locator.Instance.ExperiencePoint.CalculateNeedSkillCardExperiencePoint(card.CurrentLevel);

            var status = MockStatusCalculator.CalculateStatus(setting, card.CurrentLevel);
            levelVariation = transform.Find("Level").GetComponent<LevelVariation>();
            // A null after level hides the after text and the arrow, since nothing is being
            // previewed yet.
            levelVariation.Setup(limitLevel, card.CurrentLevel, null, card.ExperiencePoint, needExp);
            InitializeInternal(status.hp, status.ap, status.atk, status.def);

            skillLvVariation = transform.Find("SkillLv").GetComponent<StatusVariation>();
            skillLvVariation.Setup(card.SkillCurrentLevel, null);
        }

        /// <summary>
        /// プレビュー用の更新
        /// </summary>
        /// <param name="card">ベースカード</param>
        /// <param name="obtainExp">強化に使用するカードから得られる経験値の総和</param>
        public void UpdateStatus(SkillCard card, int obtainExp)
        {
            var exp = Locator.Instance.ExperiencePoint;

            var setting = Locator.Instance.SkillCard.GetOrDefault(new SolteRex.SkillCardId(card.MasterSkillCardId));

            var limitLevel = setting.classification.GetLimitLevel();

            // Experience is made cumulative: the total needed to reach the current level, plus the
            // experience within it, plus the materials' gain.
            var totalExp = exp.CalculateTotalSkillCardExperiencePoint(card.CurrentLevel) + card.ExperiencePoint + obtainExp;
            // The level is capped at the limit; if reaching level 5 takes 400 in total, the card
            // holds 30 and the materials give 100, then totalExp is 530, and if that gives level 6
            // with a total of 500, then 30 is carried into level 6.
            var gainLevel = UnityEngine.Mathf.Min(exp.CalculateGiveExpSkillCardLevel(totalExp), limitLevel);

            // 上限レベルなら、0
            var currentExp = (gainLevel >= limitLevel) ? 0 : totalExp - exp.CalculateTotalSkillCardExperiencePoint(gainLevel);
            var needExp = (gainLevel >= limitLevel) ? 0 : exp.CalculateNeedSkillCardExperiencePoint(gainLevel);

            var beforeStatus = MockStatusCalculator.CalculateStatus(setting, card.CurrentLevel);
            var afterStatus = MockStatusCalculator.CalculateStatus(setting, gainLevel);

            levelVariation.Setup(limitLevel, card.CurrentLevel, gainLevel, currentExp, needExp);
            UpdateStatusInternal(beforeStatus, afterStatus);
        }

        /// <summary>
        /// 強化前と強化後の状態を比較して表示する
        /// </summary>
        public void UpdateStatus(SkillCard before, SkillCard after)
        {
            var setting = Locator.Instance.SkillCard.GetOrDefault(new SolteRex.SkillCardId(after.MasterSkillCardId));
            var limitLevel = setting.classification.GetLimitLevel();
            var beforeStatus = MockStatusCalculator.CalculateStatus(setting, before.CurrentLevel);
            var afterStatus = MockStatusCalculator.CalculateStatus(setting, after.CurrentLevel);
            var needExp = Locator.Instance.ExperiencePoint.CalculateNeedSkillCardExperiencePoint(after.CurrentLevel);
            levelVariation.Setup(limitLevel, before.CurrentLevel, after.CurrentLevel, after.ExperiencePoint, needExp);
            UpdateStatusInternal(beforeStatus, afterStatus);

            // スキルレベルアップチェック
            skillLvVariation.Setup(before.SkillCurrentLevel, after.SkillCurrentLevel);
        }
    }
}
