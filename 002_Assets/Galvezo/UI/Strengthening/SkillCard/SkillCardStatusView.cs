/*
 * Shows one skill card's icon, name, level, exp gauge and status figures, and previews how they
 * change when some experience and a skill level-up chance are added. UpdateBaseCard must run
 * first. It stores the card, its master setting, the baseline status and the baseline gauge fill,
 * and UpdateBaseStatus and CalculateGaugeAmount then read these. Callers call UpdateBaseStatus
 * again with new amounts to refresh the preview; passing zeros shows the plain values with no
 * arrows. Taps on the icon are passed on through OnSelectCard and OnLongTapCard.
 */
using System;
using Galvezo.Generic.ExperiencePoint;
using Galvezo.Icon;
using Galvezo.Network.Rpc;
using Galvezo.Status;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Strengthening.SkillCard
{
    using SkillCard = Galvezo.Network.Rpc.SkillCard;

    /// <summary>
    /// カード強化画面のステータスビュー
    /// </summary>
    public class SkillCardStatusView : MonoBehaviour
    {
        /// <summary>
        /// 文字色
        /// </summary>
        static readonly string levelTextColorDefault = "FFFFFFFF";

        /// <summary>
        /// 文字色
        /// </summary>
        static readonly string levelTextColorRising = "00FF48FF";

        /// <summary>
        /// 文字装飾
        /// </summary>
        static readonly string levelTextFormat =
                $"Lv.<size=150%><#{{0}}>{{1}}</color></size>/{{2}}";

        /// <summary>
        /// スキルレベルの最大値
        /// </summary>
        static readonly int cardSkillLevelMax = 5;

        /// <summary>
        /// CardIconを生成するためのアイコンプレハブ
        /// </summary>
        [SerializeField]
        SkillCardIcon cardIconPrefab = default;

        /// <summary>
        /// カードアイコンの親
        /// </summary>
        [SerializeField]
        Transform cardIconRoot = default;

        /// <summary>
        /// 情報の親
        /// </summary>
        [SerializeField]
        GameObject informationParent = default;

        [Header("Name")]

        /// <summary>
        /// カード名テキスト
        /// </summary>
        [SerializeField]
        SyncText nameText = default;

        /// <summary>
        /// カード名テキスト
        /// </summary>
        [SerializeField]
        SyncText nameRubyText = default;

        [Header("EXP")]

        /// <summary>
        /// 経験値ゲージ
        /// </summary>
        [SerializeField]
        Image expGauge = default;

        /// <summary>
        /// 上昇する経験値ゲージ
        /// </summary>
        [SerializeField]
        Image expGaugeIncrease = default;

        [Header("Level")]

        /// <summary>
        /// レベルテキスト
        /// </summary>
        [SerializeField]
        SyncText levelText = default;

        [Header("BaseStatus")]

        /// <summary>
        /// HP
        /// </summary>
        [SerializeField]
        StatusVariation hpVariation = default;

        /// <summary>
        /// AP
        /// </summary>
        [SerializeField]
        StatusVariation apVariation = default;

        /// <summary>
        /// アタック
        /// </summary>
        [SerializeField]
        StatusVariation attackVariation = default;

        /// <summary>
        /// ディフェンス
        /// </summary>
        [SerializeField]
        StatusVariation defenceVariation = default;

        /// <summary>
        /// スキル
        /// </summary>
        [SerializeField]
        SkillLevelVariation skillLevelVariation = default;

        /// <summary>
        /// カードアイコン
        /// </summary>
        SkillCardIcon cardIcon = default;
        /// <summary>
        /// Status at the card's real level, captured in UpdateBaseCard. Every preview compares
        /// against it, not against the previous preview.
        /// </summary>
        CommonStatus beforeStatus = default;
        /// <summary>
        /// Exp gauge fill for the card's own exp with nothing added. The base gauge keeps this
        /// value until the preview crosses into a higher level.
        /// </summary>
        float beforeGaugeFillAmount = default;
        SkillCard currentCard = null;
        SkillCardSetting currentSetting = null;

        /// <summary>
        /// カードを選択した通知
        /// </summary>
        public event Action OnSelectCard = () => { };

        /// <summary>
        /// カードを長押しした通知
        /// </summary>
        public event Action OnLongTapCard = () => { };

        /// <summary>
        /// The icon is created once here and reused for every card. The id the icon passes is
        /// dropped, so subscribers get the notification with no argument.
        /// </summary>
        void Awake()
        {
            cardIcon = Instantiate(cardIconPrefab, cardIconRoot, false);
            cardIcon.onSelect += _ => OnSelectCard.Invoke();
            cardIcon.onLongTap += _ => OnLongTapCard.Invoke();
        }

        /// <summary>
        /// 最初にやる作業
        /// カードを設定する
        /// </summary>
        /// <param name="baseCard"></param>
        public void UpdateBaseCard(SkillCard baseCard)
        {
            // A null card hides the whole information area and clears the stored card and setting,
            // so UpdateBaseStatus returns early until a new card is set.
            if (baseCard == null)
            {
                currentCard = null;
                currentSetting = null;
                informationParent.SetActive(false);
                return;
            }
            informationParent.SetActive(true);
            currentSetting = Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(baseCard.MasterSkillCardId));
            // Without a master setting the method stops after showing the area. currentSetting is
            // then null, so UpdateBaseStatus returns early.
            if (currentSetting == null)
                return;

            nameText.SyncName(baseCard.MasterSkillCardId);
            nameRubyText.SyncRuby(baseCard.MasterSkillCardId);
            cardIcon.Set(baseCard.Id, currentSetting.icon, currentSetting.rarity, baseCard.CurrentLevel);

            // レベルを設定
            levelText.text = string.Format(levelTextFormat, levelTextColorDefault, baseCard.CurrentLevel, currentSetting.classification.GetLimitLevel());

            // currentCard must be set before CalculateGaugeAmount runs, because that method reads
            // the card's level and exp.
            currentCard = baseCard;
            beforeStatus = Status.MockStatusCalculator.CalculateStatus(currentSetting, baseCard.CurrentLevel);
            beforeGaugeFillAmount = CalculateGaugeAmount(0);// 予想獲得経験値を考慮しない元データの割合を保存しておく
            // Zero exp and zero chance make updated false in UpdateBaseStatus, so the status rows
            // show only the base values and the skill chance is hidden.
            UpdateBaseStatus(0, 0);
        }

        /// <summary>
        /// ゲージのフィルボリューム計算
        /// </summary>
        /// <param name="obtainExp"></param>
        /// <returns></returns>
        float CalculateGaugeAmount(int obtainExp)
        {
            // Adds the total exp needed to reach the card's level, the exp the card holds and
            // obtainExp, then maps that sum back to a level capped at the class limit. It returns
            // the progress within that level as a value from 0 to 1, and a full gauge at the
            // limit. Example: suppose reaching level 3 takes 100 in total, the card holds 20 and
            // obtainExp is 50, giving 170. If 170 maps to level 4, whose total is 150 and which
            // needs 40 more, the result is 20/40 = 0.5.
            var limit = currentSetting.classification.GetLimitLevel();
            var exp = Singleton<Locator>.Instance.ExperiencePoint;
            var currentExp = exp.CalculateTotalSkillCardExperiencePoint(currentCard.CurrentLevel) + currentCard.ExperiencePoint + obtainExp;
            var currentLevel = Mathf.Min(exp.CalculateGiveExpSkillCardLevel(currentExp), limit);
            if (currentLevel >= limit) return 1.0f;
            var gaugeExp = currentExp - exp.CalculateTotalSkillCardExperiencePoint(currentLevel);
            var gaugeMax = exp.CalculateNeedSkillCardExperiencePoint(currentLevel);
            return gaugeExp / (float)gaugeMax;
        }

        /// <summary>
        /// カードのステータスを更新
        /// </summary>
        public void UpdateBaseStatus(int obtainExp, int skillLevelUpChance)
        {
            // Does nothing until UpdateBaseCard has stored both a card and its setting.
            if (currentCard == null || currentSetting == null) return;

            // レベルを更新
            var limit = currentSetting.classification.GetLimitLevel();
            var exp = Singleton<Locator>.Instance.ExperiencePoint;
            var currentExp = exp.CalculateTotalSkillCardExperiencePoint(currentCard.CurrentLevel) + currentCard.ExperiencePoint + obtainExp;
            // Predicted level, worked out from the same cumulative exp as CalculateGaugeAmount. It
            // is capped at the class limit, so a large exp amount never shows a level past it.
            var currentLevel = Mathf.Min(exp.CalculateGiveExpSkillCardLevel(currentExp), limit);

            // レベルの文字色
            string color = levelTextColorDefault;
            if (currentLevel > currentCard.CurrentLevel)
            {
                // 予想上昇レベルが現在レベルを上回っるなら、文字色を変える
                color = levelTextColorRising;
            }

            // 予想上昇レベルを設定
            levelText.text = string.Format(levelTextFormat, color, currentLevel, currentSetting.classification.GetLimitLevel());

            // ステータスを計算
            var updated = obtainExp > 0 || skillLevelUpChance > 0;
            // When neither exp nor chance is added, the after values are null and each row shows
            // only its base value. Otherwise every row shows both base and predicted values, even
            // when the two are equal.
            var afterStatus = Status.MockStatusCalculator.CalculateStatus(currentSetting, currentLevel);
            hpVariation.Setup(beforeStatus.hp, updated ? afterStatus.hp : default(int?));
            apVariation.Setup(beforeStatus.ap, updated ? afterStatus.ap : default(int?));
            attackVariation.Setup(beforeStatus.atk, updated ? afterStatus.atk : default(long?));
            defenceVariation.Setup(beforeStatus.def, updated ? afterStatus.def : default(long?));
            // The chance is shown only while the skill level is below cardSkillLevelMax (5). At 5
            // the row gets 0, and its rising text and triangle are hidden.
            skillLevelVariation.Setup(currentCard.SkillCurrentLevel, updated && currentCard.SkillCurrentLevel < cardSkillLevelMax ? skillLevelUpChance : 0);
            // Once the preview passes the card's level, the base gauge drops to empty and only the
            // increase gauge is left, filled within the new level.
            expGauge.fillAmount = currentLevel <= currentCard.CurrentLevel ? beforeGaugeFillAmount : 0f;
            expGaugeIncrease.fillAmount = CalculateGaugeAmount(obtainExp);
        }
    }
}
