/*
 * Shows one character's equipped skill cards alongside combat power, base status and the gokui
 * summary. Awake builds one card icon per slot plus the character icon and turns their taps into
 * the OnRemoveCard, OnLongTapCard and OnLongTapCharacterIcon events, passing the slot index for
 * cards. SetBaseCharacter must come before UpdateEquip, since it sets CurrentCharacter and
 * initializes the power and status displays; each UpdateEquip then refreshes the icons, combat
 * power, status, gokui summary and detail button.
 */
namespace Galvezo.UI.Deck
{
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    using SolteRex;

    using Galvezo.Icon;
    using Galvezo.Network.Rpc;
    using Galvezo.Status;
    using Galvezo.Utility;

    public class SkillCardEquipmentView : MonoBehaviour
    {
        /// <summary>
        /// カードアイコン選択
        /// </summary>
        public event System.Action<int> OnRemoveCard = _ => { };

        /// <summary>
        /// カードアイコン長押し
        /// </summary>
        public event System.Action<int> OnLongTapCard = _ => { };

        /// <summary>
        /// キャラクターアイコン長押し
        /// </summary>
        public event System.Action<string> OnLongTapCharacterIcon = _ => { };

        public Character CurrentCharacter { get; private set; }

        [SerializeField]
        private CharacterIcon characterIconPrefab = null;

        [SerializeField]
        private SkillCardIcon cardIconPrefab = null;

        [SerializeField]
        private Transform characterIconRoot = null;

        [SerializeField]
        private Transform[] cardIconSlots = null;

        [SerializeField]
        private Button[] equipmentCardButtons = null;

        [SerializeField]
        private StatusComparison battlePowerValue = null;

        [SerializeField]
        private BaseStatusOverview baseStatusOverview = null;

        [SerializeField]
        private GokuiOverview gokuiOverview = null;

        [SerializeField]
        private Button replaceButton = null;

        [SerializeField]
        private Button detailButton = null;

        private List<SkillCardIcon> equipmentCardIcons = new List<SkillCardIcon>();

        private CharacterIcon characterIcon;

        private void Awake()
        {
            for (int i = 0; i < this.cardIconSlots.Length; i++)
            {
                // カードを編成するアイコン作成
                var inst = Instantiate(this.cardIconPrefab, this.cardIconSlots[i], false);
                inst.SetActiveLevelText(false);

                // アイコン選択でカードを外す
                int index = i;
                // A for loop shares one variable across all iterations, so each closure needs its
                // own copy; otherwise every icon would report the final index.
                inst.onSelect += _ => this.OnRemoveCard(index);

                // アイコン長押しでカード詳細
                inst.onLongTap += _ => this.OnLongTapCard(index);

                // Icons stay hidden until UpdateEquip has a card for their slot.
                inst.gameObject.SetActive(false);
                this.equipmentCardIcons.Add(inst);
            }

            this.replaceButton.onClick.AddListener(() =>
            {
                // Each click shows the gokui overview exactly when base status was visible, so
                // afterward one panel is shown and the other hidden.
                var isBaseStatus = this.baseStatusOverview.gameObject.activeSelf;
                this.baseStatusOverview.gameObject.SetActive(!isBaseStatus);
                this.gokuiOverview.gameObject.SetActive(isBaseStatus);
            });

            // キャラアイコン
            this.characterIcon = Instantiate(this.characterIconPrefab, this.characterIconRoot, false);

            // ロングタップイベントにつなげる
            this.characterIcon.onLongTap += this.OnLongTapEquippedCharacterIcon;
        }

        private void OnDestroy()
        {
            this.characterIcon.onLongTap -= this.OnLongTapEquippedCharacterIcon;
        }

        public void SetBaseCharacter(Character character, List<SkillCard> equipCards)
        {
            // Set first because UpdateStatus, reached through UpdateEquip, reads CurrentCharacter.
            this.CurrentCharacter = character;

            // キャラクターのアイコン
            this.characterIcon.Set(character);

            //戦闘力の初期化
            var power = StatusCalculator.CalculateTotalCombatPower(character, equipCards);
            // Initialize receives the power for the cards passed here; later changes go through
            // Set in UpdateStatus.
            this.battlePowerValue.Initialize(power);

            //ステータスの初期化
            var status = StatusCalculator.CalculateCharacterStatus(this.CurrentCharacter, equipCards);
            this.baseStatusOverview.SetInitializeValue(status);

            //カードの表示
            this.UpdateEquip(equipCards);
        }

        /// <summary>
        /// 装備カードの表示を更新する
        /// </summary>
        /// <param name="equipCards"></param>
        public void UpdateEquip(List<SkillCard> equipCards)
        {
            // カードの表示
            for (int i = 0; i < this.equipmentCardIcons.Count; i++)
            {
                // For example, three slots and two cards show icons 0 and 1 and hide icon 2; cards
                // beyond the slot count get no icon but still count in the status below.
                if (equipCards.Count > i)
                {
                    this.equipmentCardIcons[i].gameObject.SetActive(true);
                    var setting = Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(equipCards[i].MasterSkillCardId));
                    // Equipped icons use the overload without a level, matching
                    // SetActiveLevelText(false) in Awake.
                    this.equipmentCardIcons[i].Set(equipCards[i].Id, setting.icon, setting.rarity);
                }
                else
                {
                    this.equipmentCardIcons[i].gameObject.SetActive(false);
                }
            }

            this.UpdateStatus(equipCards);
        }

        /// <summary>
        /// ステータスを更新する
        /// </summary>
        /// <param name="equipCards"></param>
        private void UpdateStatus(List<SkillCard> equipCards)
        {
            var battlePower = StatusCalculator.CalculateTotalCombatPower(this.CurrentCharacter, equipCards);
            this.battlePowerValue.Set(battlePower);

            //ステータス
            var status = StatusCalculator.CalculateCharacterStatus(this.CurrentCharacter, equipCards);
            this.baseStatusOverview.UpdateValue(status);

            // Master data for the character and each card feeds both the gokui summary and the
            // detail window.
            var characterMaster = Singleton<Locator>.Instance.Character.GetOrDefaultMaster(this.CurrentCharacter.MasterId);
            var cardMaster = equipCards.Select(x => Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(x.MasterSkillCardId))).ToArray();
            // Listeners are cleared first so one click opens one window, using the masters
            // captured by this call rather than those of an earlier update.
            this.detailButton.onClick.RemoveAllListeners();
            this.detailButton.onClick.AddListener(() =>
            {
                // The gokui points are computed at click time from the captured masters and passed
                // to the new window's SetUp.
                SingletonMonoBehaviour<Controller>.Instance
                    .AddWindow<GokuiDetailWindow>(WindowType.GokuiDetailWindow, Layer.FrontBack, true)
                    .SetUp(GokuiCalculator.CalculatePoint(characterMaster, cardMaster));
            });
            this.gokuiOverview.UpdateValue(characterMaster, cardMaster);
        }

        private void OnLongTapEquippedCharacterIcon(string id)
        {
            this.OnLongTapCharacterIcon(id);
        }
    }
}
