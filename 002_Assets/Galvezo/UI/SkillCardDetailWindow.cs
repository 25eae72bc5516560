/*
 * Shows one skill card in a popup: a large icon, level, experience gauge, four stats, up to three
 * gokui entries and the skill's name, ruby, description and level. OnOpen has to run before any
 * setup call, because it creates the large icon and records the icon root's starting position and
 * scale. SetupInitial, SetupFinal and Setup each look up the master card and close the window if
 * it is missing. Otherwise they work out a level, gauge fill, status and skill level and pass them
 * to SetupInternal, which fills every label. Tapping the icon, the agree button or the back key
 * enlarges or restores the card through ToggleCardDisplay.
 */
using Galvezo.Icon;
using Galvezo.Network;
using Galvezo.Network.Rpc;
using Galvezo.Status;
using Galvezo.Utility;
using SolteRex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Asset;

namespace Galvezo.UI
{
	public class SkillCardDetailWindow : Window
	{
		// Prefab.
		[SerializeField] SkillCardIconLarge largeIconPrefab;

		// Root.
		[SerializeField] RectTransform iconRoot;

		// Status.
		[SerializeField] SyncText levelText;
		[SerializeField] SyncText maxLevelText;
		[SerializeField] Image expGauge;
		[SerializeField] SyncText hpText;
		[SerializeField] SyncText apText;
		[SerializeField] SyncText attackText;
		[SerializeField] SyncText defenseText;
		[SerializeField] SyncText[] gokuiLabels;

		[SerializeField] SyncText skillNameLabel;
		[SerializeField] SyncText skillRubyNameLabel;
		[SerializeField] SyncText skillLevelLabel;
		[SerializeField] SyncText skillDescLabel;
		[SerializeField] GameObject cautionLabel;

		SkillCardIconLarge largeIcon;

		bool fullScreen;
		Vector2 initialPosition;
		Vector2 initialScale;

		/// <summary>
		/// Formatted with a gokui name and its point value; the skill level format below takes only
		/// the level.
		/// </summary>
		static readonly MessageId gokuiFormatMessage = new MessageId("Msg_Common_0140");
		static readonly MessageId skillLevelFormatMessage = new MessageId("Msg_Common_0150");

		public override void OnOpen()
		{
			this.PopupOpen(base.OnOpen);

			// The agree button goes through clk to OnBackKey, so in full screen it first restores
			// the card and otherwise closes the window.
			if (base.transform.Find("Button_Agree@button").GetComponent<Button>()) {
				base.transform.Find("Button_Agree@button").GetComponent<Button>().onClick.AddListener(delegate (){clk();});
			}


			// Recorded before any toggle so ToggleCardDisplay can tween back to the layout's own
			// position and scale.
			this.initialPosition = this.iconRoot.anchoredPosition;
			this.initialScale = this.iconRoot.localScale;


			// The icon exists only from here on, so a Setup call made before OnOpen would reach
			// SetupInternal with a null largeIcon.
			this.largeIcon = Instantiate(largeIconPrefab, iconRoot, false);
		}

		public override void OnClose()
		{
			this.PopupClose(base.OnClose);
		}

		public override bool OnBackKey()
		{
			// In full screen the first back press only restores the card, and a second press
			// closes the window; true is returned either way.
			if (fullScreen)
			{
				ToggleCardDisplay();
			}
			else
			{
				PlayBackKeySe();
				CloseWindow();
			}

			return true;
		}

		/// <summary>
		/// For Store product hit modal.
		/// </summary>
		/// <param name="id"> Skill card id. </param>
		public void SetupInitial(SkillCardId id)
		{
			var masterSkillCard = Locator.Instance.SkillCard.GetOrDefault(id);
			if (masterSkillCard == null)
			{
				CloseWindow();
				return;
			}

			cautionLabel.SetActive(false);

			// Previews a new card: level 1 status, a full gauge (1) and skill level 1.
			var status = MockStatusCalculator.CalculateStatus(masterSkillCard, 1);

			SetupInternal(masterSkillCard, 1, 1, status, 1);
		}


		/// <summary>
		/// For Store product hit modal.
		/// </summary>
		/// <param name="id"> Skill card id. </param>
		public void SetupFinal(SkillCardId id)
		{
			var masterSkillCard = Locator.Instance.SkillCard.GetOrDefault(id);
			if (masterSkillCard == null)
			{
				CloseWindow();
				return;
			}

			// Unlike the other entry points, the caution label is shown for the fully levelled
			// preview.
			cautionLabel.SetActive(true);
			// The level cap comes from the card's classification; the card is shown at that level
			// with a full gauge and skill level 5.
			var maxLevel = Locator.Instance.SkillCard.GetOrDefault(id).classification.GetLimitLevel();

			var status = MockStatusCalculator.CalculateStatus(masterSkillCard, maxLevel);

			SetupInternal(masterSkillCard, maxLevel ,1, status, 5);
		}

		/// <summary>
		/// Visual Novel等から表示する場合のセットアップ
		/// </summary>
		/// <param name="skillCard"> Skill card. </param>
		public void Setup(Network.Rpc.SkillCard skillCard)
		{
			var master = Locator.Instance.SkillCard.GetOrDefault(new SkillCardId(skillCard.MasterSkillCardId));
			if (master == null)
			{
				CloseWindow();
				return;
			}

			cautionLabel.SetActive(false);


			//経験値のゲージ
			var expAmount = 0f;

			// Experience needed to reach the next level. For example, 30 points toward a total of
			// 120 gives a fill of 0.25.
			var totalExp = Locator.Instance.ExperiencePoint.CalculateNeedSkillCardExperiencePoint(skillCard.CurrentLevel+1);
			// When both values are zero, the gauge is shown full instead of dividing zero by zero.
			if (skillCard.ExperiencePoint == 0 && totalExp == 0) {
				expAmount = 1f;
			} else {
				expAmount = (float)skillCard.ExperiencePoint / (float)totalExp;
			}

			// Uses the stats the server sent rather than recalculating them from the master data.
			var status = new CommonStatus
			{
				hp = skillCard.Status.Hp,
				ap = skillCard.Status.AuraPoint,
				atk = skillCard.Status.Attack,
				def = skillCard.Status.Defense
			};


			SetupInternal(master, skillCard.CurrentLevel, expAmount, status, skillCard.SkillCurrentLevel);
		}


		/// <summary>
		/// 内部のシステムを立ち上げます
		/// </summary>
		/// <param name="master"></param>
		/// <param name="level"></param>
		/// <param name="expAmount"></param>
		/// <param name="status"></param>
		private void SetupInternal(SkillCardSetting master, int level, float expAmount, CommonStatus status, int skillLevel)
		{
			// Passing ToggleCardDisplay lets a tap on the large icon switch between normal and
			// full-screen display.
			this.largeIcon.SetUp(master.id, level, ToggleCardDisplay);
			levelText.text = level.ToString();
			maxLevelText.text = master.classification.GetLimitLevel().ToString();

			expGauge.fillAmount = expAmount;
			hpText.text = status.hp.ToString();
			apText.text = status.ap.ToString();
			attackText.text = status.atk.ToString();
			defenseText.text = status.def.ToString();

			//ごくい
			var gokuis = master.GetGokuiValues();
			// Walks exactly three slots, so GetGokuiValues and gokuiLabels must each hold at least
			// three entries.
			for (var i = 0; i < 3; ++i) {
				if (!string.IsNullOrEmpty(gokuis[i].id.Value)) {
					var gokui = Locator.Instance.Message.GetNameOrDefault(gokuis[i].id.Value);
					gokuiLabels[i].SyncFormat(gokuiFormatMessage, gokui, gokuis[i].point);
				}
				else {
					// An empty gokui id hides the label's parent row; nothing here turns it back
					// on.
					gokuiLabels[i].transform.parent.gameObject.SetActive(false);
				}
			}

			skillNameLabel.text = Locator.Instance.Message.GetNameOrDefault(master.id.Value);
			skillRubyNameLabel.text = Locator.Instance.Message.GetRubyOrDefault(master.id.Value);
			skillDescLabel.text = Locator.Instance.Message.GetDescOrDefault(master.skillId.Value);
			skillLevelLabel.SyncFormat(skillLevelFormatMessage,skillLevel); 
		}

		/// <summary>
		/// カードの表示を切り替える
		/// </summary>
		private void ToggleCardDisplay()
		{
			// The flag flips first, so the branch below tweens toward the new state.
			this.fullScreen = !this.fullScreen;
			// Stops a tween that is still running, so quick repeated taps don't leave two tweens
			// pulling the root in different directions.
			if (LeanTween.isTweening(this.iconRoot))
			{
				LeanTween.cancel(this.iconRoot);
			}

			if (this.fullScreen)
			{
				// Full screen centres the root at anchored zero and sets its scale to 0.5, over
				// 0.05 seconds.
				LeanTween.move(this.iconRoot, Vector2.zero, 0.05f);
				LeanTween.scale(this.iconRoot, Vector2.one * 0.5f, 0.05f);
			}
			else
			{
				LeanTween.move(this.iconRoot, this.initialPosition, 0.05f);
				LeanTween.scale(this.iconRoot, this.initialScale, 0.05f);
			}
		}

		private void clk() {
			OnBackKey();
		}
	}
}
