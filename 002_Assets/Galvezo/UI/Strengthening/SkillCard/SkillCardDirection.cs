/*
 * Shows the strengthening result in a window. Play instantiates the loaded prefab, picks animation
 * variant 1 to 3 from the result type, and plays the front and back Spine animations together.
 * When they finish, the window shows the status result, or, if the skill level rose, plays a
 * second animation and then shows a Next button that leads to the status result. Tapping the back
 * layer or pressing the back key speeds the animations 100-fold to skip them, and the caller's
 * onClose runs when the window closes.
 */
using Galvezo.Sound;
using System;
using System.Collections.Generic;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using Spine.Unity;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using SolteRex;
using Galvezo.Asset.AssetBundle;
using Galvezo.Icon;

namespace Galvezo.UI.Strengthening.SkillCard {
	public class SkillCardDirection : Window {
		[SerializeField]
		private SkillCardIconLarge largeIconPrefab;

		[SerializeField]
		private GameObject statusResultRoot; // ステータスの演出

		[SerializeField]
		private GameObject skillLevelUpResultRoot; // スキルレベルアップの演出

		[SerializeField]
		private CardStatusVariationBundle statusResultVariation;

		[SerializeField]
		private StatusVariation skillLevelUpResultVariation;

		[SerializeField]
		private Button nextButton;

		[SerializeField]
		private Button closeButton;

		private SkeletonDataAsset skillLevelUpSkeletonData;

		/// <summary>
		/// Set when the skill level rose; it decides whether the skill level-up animation follows
		/// the first one.
		/// </summary>
		private bool levelUpped;

		private int afterLevel;

		private GameObject root;

		private SkillCardIconLarge largeIcon;

		private SpineUIController back;

		private SpineUIController front;

		private uint jinglePlayId;

		private System.Action onClose;

		/// <summary>
		/// Keyed by the animation variant id chosen in Play.
		/// </summary>
		private static readonly Dictionary<int, string> jingleNameList = new Dictionary<int, string> {
			{ 1, "se_sys_card_powerup_01" },
			{ 2, "se_sys_card_powerup_02" },
			{ 3, "se_sys_card_powerup_03" },
		};

		public override void OnOpen() {
			base.OnOpen();
			statusResultRoot.SetActive(false);
			skillLevelUpResultRoot.SetActive(false);

			nextButton.onClick.AddListener(OnNext);
			nextButton.gameObject.SetActive(false);
			closeButton.onClick.AddListener(CloseWindow);
			closeButton.gameObject.SetActive(false);
		}

		public override void OnClose() {
			// Set in Play; it runs before the base close logic.
			onClose();
			base.OnClose();
		}

		public override bool OnBackKey() {
			// The back key first acts as Next, then as Close, and otherwise skips a front
			// animation that is still running; it is always consumed.
			if (nextButton.gameObject.activeSelf) {
				OnNext();
				return true;
			}

			if (closeButton.gameObject.activeSelf) {
				CloseWindow();
				return true;
			}

			if (!front.Skeleton.AnimationState.GetCurrent(0).IsComplete) {
				OnSkip();
			}
			return true;
		}

		private void AddDirectionObject(GameObject prefab) {
			root = Instantiate(prefab, transform);
			// Moved to the first sibling so the window's own buttons and result panels draw above
			// the cut-in.
			root.transform.SetAsFirstSibling();
			var iconRoot = root.transform.Find("Content/IconRoot");
			largeIcon = Instantiate(largeIconPrefab, iconRoot, false);

			back = root.transform.Find("Back").GetComponent<SpineUIController>();
			front = root.transform.Find("Front").GetComponent<SpineUIController>();
		}

		public void Play(GameObject prefab, SkeletonDataAsset skillLevelUpSkeletonData, Network.Rpc.SkillCard before, Network.Rpc.SkillCard after, int obtainExp, string type, bool mayMasteryLevelUp, Action onClose) {
			// スキルレベルアップ演出用のデータを保持して、後で使えるようにしておく
			this.skillLevelUpSkeletonData = skillLevelUpSkeletonData;
			// A null callback is replaced with a no-op so OnClose can call it unconditionally.
			this.onClose = onClose ?? (() => { });

			afterLevel = after.CurrentLevel;
			levelUpped = before.SkillCurrentLevel < after.SkillCurrentLevel;

			statusResultVariation.Initialize(before);
			statusResultVariation.UpdateStatus(before, after);
			skillLevelUpResultVariation.Setup(before.SkillCurrentLevel, after.SkillCurrentLevel);

			AddDirectionObject(prefab);

			// 表示処理の実行
			largeIcon.SetUp(new SkillCardId(before.MasterSkillCardId), before.CurrentLevel);
			// The variant defaults to 1, becomes 2 for "大成功" and 3 for "超成功"; any other type
			// string keeps 1.
			var id = 1;
			if (type == "大成功") {
				id = 2;
			}
			if (type == "超成功") {
				id = 3;
			}
			// The first animation uses the skeleton data already on the back layer of the prefab.
			Play(back.Skeleton.SkeletonDataAsset, $"spi_strngth_scard_front_{id}", $"spi_strngth_scard_back_{id}", OnCompleteStrength);
			if (jingleNameList.ContainsKey(id)) {
				jinglePlayId = SoundManager.Instance.PlaySystemSe(jingleNameList[id]);
			}

			// The icon shows the new level two seconds into the animation; OnCompletedStatusUp
			// sets it again later.
			Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(_ => {
				largeIcon.UpdateLevelDisplay(after.CurrentLevel);
			}).AddTo(gameObject);
		}

        private void Play(SkeletonDataAsset dataAsset, string frontAnimationName, string backAnimationName, System.Action onCompleted) {
			front.Skeleton.timeScale = 1;
			back.Skeleton.timeScale = 1;
			// Completion is driven only by the front animation. It restores normal speed after a
			// skip and removes the back layer's skip listener.
			front.Play(dataAsset, frontAnimationName, () => {
				front.Skeleton.timeScale = 1;
				back.Skeleton.timeScale = 1;
				back.GetComponent<Button>().onClick.RemoveAllListeners();
				onCompleted();
			});
			back.Play(dataAsset, backAnimationName);
			// A skip listener is added for each animation and removed when that animation
			// completes, so the skill level-up animation gets a fresh one.
			back.GetComponent<Button>().onClick.AddListener(OnSkip);
		}

		private void OnSkip() {
			SoundManager.Instance.Stop(jinglePlayId);
			// Skipping plays the animations out at 100x speed rather than cutting them, so
			// completion callbacks still fire.
			back.Skeleton.timeScale = 100;
			front.Skeleton.timeScale = 100;
		}

		private void OnCompleteStrength() {
			if (levelUpped) {
				// スキルレベルが上昇したかどうか
				OnCompletedSkillLevlUp();
			} else {
				OnCompletedStatusUp();
			}
		}

		private void OnNext() {
			OnCompletedStatusUp();
		}

		private void OnCompletedStatusUp() {
			ClearInformations();
			statusResultRoot.SetActive(true);
			largeIcon.UpdateLevelDisplay(afterLevel);
			closeButton.gameObject.SetActive(true);
		}

		private void OnCompletedSkillLevlUp() {
			ClearInformations();
			Play(skillLevelUpSkeletonData, "spi_scard_special_front_1", "spi_scard_special_back_1", () => {
				skillLevelUpResultRoot.SetActive(true);
				nextButton.gameObject.SetActive(true);
			});

			// Overwrites the stored play id, so a later skip stops this jingle.
			jinglePlayId = SoundManager.Instance.PlaySystemSe("jingle_result_levelup_skill");

			var largeIconRoot = root.transform.Find("Content");
			// Points the icon's bone and slot-color followers at the back skeleton, which now
			// plays the skill level-up animation.
			largeIconRoot.GetComponent<BoneFollowerGraphic>().SkeletonGraphic = back.Skeleton;
			largeIconRoot.GetComponent<SpineSlotColorFollower>().SkeletonGraphic = back.Skeleton;
		}

		private void ClearInformations() {
			statusResultRoot.SetActive(false);
			nextButton.gameObject.SetActive(false);
			skillLevelUpResultRoot.SetActive(false);
			closeButton.gameObject.SetActive(false);
		}
	}
}
