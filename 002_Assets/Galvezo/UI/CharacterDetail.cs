/*
 * Fills a popup character screen from either master data alone or a player's character, showing
 * the illustration, name, icons, level and experience, awakening, computed status, special skill
 * and up to three gokui entries. Both public Setup overloads set the warning label and then call
 * the private Setup, which reads the character master and other data through Singleton<Locator>.
 * Opening and closing go through PopupOpen and PopupClose, with the base Window handlers passed as
 * callbacks, and the back key and the common close button both call CloseWindow.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Icon;
using Galvezo.Network.Rpc;
using Galvezo.Status;
using Galvezo.Utility;
using SolteRex;

namespace Galvezo.UI
{
    using Character = Galvezo.Network.Rpc.Character;
    /// <summary>
    /// キャラクター画面
    /// </summary>
    public class CharacterDetail : Window
    {
        [SerializeField, Header("イラスト")]
        private IconImage characterIlust = null;

        [SerializeField, Header("名前")]
        private SyncText nameText = null;
        [SerializeField]
        private SyncText subNameText = null;

        [SerializeField, Header("アイコン")]
        private IconImage nenIcon = null;
        [SerializeField]
        private IconImage jankenIcon = null;
        [SerializeField]
        private RarityStar rarityStar = null;

        [SerializeField, Header("Level")]
        private SyncText levelText = null;
        [SerializeField]
        private Image expGauge = null;

        [SerializeField, Header("覚醒")]
        private GameObject awakenObject = null;
        [SerializeField]
        private SyncText awakenText = null;

        [SerializeField, Header("Status")]
        private SyncText battlePower = null;
        [SerializeField]
        private SyncText hpText = null;
        [SerializeField]
        private SyncText apText = null;
        [SerializeField]
        private SyncText attackText = null;
        [SerializeField]
        private SyncText defenseText = null;
        [SerializeField]
        private SyncText criticalRateText = null;

        [SerializeField, Header("スキル")]
        private SyncText skillName = null;
        [SerializeField]
        private SyncText skillSubName = null;
        [SerializeField]
        private SyncText skillDescText = null;

        [SerializeField, Header("極意ポイント")]
        private GameObject gokui1Root = null;
        [SerializeField]
        private GameObject gokui2Root = null;
        [SerializeField]
        private GameObject gokui3Root = null;

        [SerializeField, Header("必殺技")]
        private SyncText specialText = null;

        /// <summary>
        /// Shown when the screen is built from master data and hidden for a player's character.
        /// </summary>
        [SerializeField]
        private GameObject warningLabel = null;

        /// <summary>
        /// Message format ids: the gokui format takes the point value, the level format takes the
        /// current level and the cap, and the special level format takes two values.
        /// </summary>
        private static readonly MessageId gokuiPointFormatMessage = new MessageId("Msg_Common_0100");
        private static readonly MessageId levelFormatMessage = new MessageId("Msg_Common_0110");
        private static readonly MessageId specialLevelFormatMessage = new MessageId("Msg_Common_0120");

        public override void OnOpen()
        {
            this.PopupOpen(() => base.OnOpen());

            // Finds the close button by the child name Button_Common@button; if that name changes,
            // Find returns null and this line throws.
            transform.Find("Button_Common@button").GetComponent<Button>().onClick.AddListener(CloseWindow);
        }

        public override void OnClose()
        {
            this.PopupClose(() => base.OnClose());
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();

            CloseWindow();
            return true;
        }

        /// <summary>
        /// Shared builder: limitBreakLevel only selects the level cap through GetLimitLevel, while
        /// awakenLevel feeds the status, combat power, awaken badge and special level text.
        /// </summary>
        private void Setup(
            CharacterMasterId characterMasterId,
            int level, int limitBreakLevel, int awakenLevel, int experiencePoint)
        {
            CharacterMasterSetting master = Singleton<Locator>.Instance.Character.GetOrDefaultMaster(characterMasterId.Value);

            characterIlust.Set(IconType.Character, master.iconId, false, false);
            nameText.SyncName(master.id);
            subNameText.SyncRuby(master.id);

            rarityStar.Rarity = master.rarity;
            nenIcon.SetNenIcon(master.nenType, false);
            jankenIcon.SetJankenIcon(master.jankenAttribute, false);

            skillName.SyncName(master.specialAttackSkillId.Value);
            skillSubName.SyncRuby(master.specialAttackSkillId.Value);
            skillDescText.SyncDesc(master.specialAttackSkillId.Value);

            int limitLevel = Singleton<Locator>.Instance.LimitLevel.GetLimitLevel(limitBreakLevel);
            levelText.SyncFormat(levelFormatMessage, level, limitLevel);

            // Asks for the experience needed at the next level, clamped to the cap; at the cap the
            // need is forced to 0, which empties the gauge and also avoids dividing by zero.
            // Example: level 10, cap 50, need 200 and experiencePoint 50 give fillAmount 0.25;
            // level 50 at cap 50 gives 0.
            int nextNeedExp = Singleton<Locator>.Instance.ExperiencePoint.CalculateNeedCharacterExperiencePoint(
                Mathf.Min(level + 1, limitLevel)
            );
            nextNeedExp = level == limitLevel ? 0 : nextNeedExp;
            expGauge.fillAmount = nextNeedExp == 0 ? 0f : (float)experiencePoint / (float)nextNeedExp;

            CommonStatus status = StatusCalculator.CalculateCharacterStatus(master.id, level, awakenLevel);
            // Combat power is computed with an empty skill card array, so no cards contribute to
            // it.
            long battlePowerCount = StatusCalculator.CalculateTotalCombatPower(master.id, awakenLevel, status, new SkillCard[] { });

            // The badge appears only from awaken level 1, though its text is set even at 0.
            awakenObject.SetActive(awakenLevel >= 1);
            awakenText.text = awakenLevel.ToString();

            battlePower.text = battlePowerCount.ToString();
            hpText.text = status.hp.ToString();
            apText.text = status.ap.ToString();
            attackText.text = status.atk.ToString();
            defenseText.text = status.def.ToString();
            criticalRateText.text = $"{status.criticalRate}%";

            SetGokuiLabel(gokui1Root, master.gokui1Id, master.gokuiPoint1);
            SetGokuiLabel(gokui2Root, master.gokui2Id, master.gokuiPoint2);
            SetGokuiLabel(gokui3Root, master.gokui3Id, master.gokuiPoint3);

            // The first value is one more than awakenLevel, so awaken level 0 shows 1.
            specialText.SyncFormat(specialLevelFormatMessage, (awakenLevel + 1).ToString(), "5");
        }

        /// <summary>
        /// Shows one gokui entry, or hides its root when the id is null or empty; the label must be
        /// a child named label_Gokui_Pt.
        /// </summary>
        private void SetGokuiLabel(GameObject root, GokuiId id, GokuiPoint point)
        {
            if (string.IsNullOrEmpty(id.Value))
            {
                root.SetActive(false);
                return;
            }

            root.SetActive(true);
            SyncText gokuiPointText = root.transform.Find("label_Gokui_Pt").GetComponent<SyncText>();
            gokuiPointText.SyncName(id.Value);
            // Appends the formatted point value to whatever the label holds after SyncName, so the
            // name comes first and these two steps must stay in this order.
            gokuiPointText.text += string.Format(Singleton<Locator>.Instance.Message.GetOrDefault(gokuiPointFormatMessage), point.Value.ToString());
        }

        /// <summary>
        /// マスターからの生成
        /// </summary>
        /// <param name="characterMasterId"></param>
        public void Setup(CharacterMasterId characterMasterId)
        {
            // Builds a preview from master data only, using values derived from
            // LimitLevel.MaxLevel and Awaken.MaxLevel, with zero experience.
            warningLabel.SetActive(true);

            int characterMaxLevel = Singleton<Locator>.Instance.LimitLevel.MaxLevel;
            int limitBreakLevel = Singleton<Locator>.Instance.LimitLevel.GetLimitLevel(characterMaxLevel);
            int awakenMaxLevel = Singleton<Locator>.Instance.Awaken.MaxLevel;
            Setup(characterMasterId,
                limitBreakLevel, characterMaxLevel, awakenMaxLevel,
                0);
        }

        /// <summary>
        /// プレイヤー情報からの生成
        /// </summary>
        /// <param name="character"></param>
        public void Setup(Character character)
        {
            // Builds from a player's character, passing its level, limit break level, awaken level
            // and experience straight through.
            warningLabel.SetActive(false);

            Setup(new CharacterMasterId(character.MasterId),
                character.Level, character.LimitBreakingLevel, character.AwakenLevel,
                character.ExperiencePoint);
        }
    }
}
