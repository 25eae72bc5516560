/*
 * Plays the awakening effect window. Play instantiates the effect prefab, fills the character
 * icons and before/after stats, and starts the front and back Spine animations with a sound. The
 * back key and close button advance in stages: while the animation runs they skip it; after
 * completion the first press swaps the stats for the level-up panel, and the next press closes.
 * OnClose then runs the caller's onClose callback.
 */
using System;
using Galvezo.Sound;
using Galvezo.Utility;
using SolteRex;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Piece
{
	internal class CharacterAwakenDirection : Window
	{
		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private SyncText closeButtonLabel;

		/// <summary>
		/// Instance of the effect prefab created by AddDirectionObject; every Spine and icon lookup
		/// goes through it.
		/// </summary>
		private GameObject root;
		private SpineUIController backSpine;
		private SpineUIController frontSpine;
		/// <summary>
		/// Null until Play runs, which OnBackKey checks before using it.
		/// </summary>
		private GameObject levelUpRoot;
		private Button backButton;

		private string characterId;
		
		private uint awakenSePlayId;

		private Action onClose;

		public override void OnOpen()
		{
			base.OnOpen();
			
			// Hidden until the front animation finishes; OnBackKey uses its visibility to tell
			// whether the animation is still playing.
			this.closeButton.gameObject.SetActive(false);

			this.closeButton.onClick.AddListener(() =>
				{
					this.OnBackKey();
				}
			);
		}

		public override void OnClose()
		{
			base.OnClose();
			this.onClose?.Invoke();
		}

		public override bool OnBackKey()
		{
			if (!this.closeButton.gameObject.activeSelf)
			{
				this.OnSkip();
			}
			else if (this.levelUpRoot != null && !this.levelUpRoot.activeSelf)
			{
				// Second stage: the stat diff texts are replaced by the level-up panel and the
				// button is relabeled, so the next press closes.
				this.transform.Find("TextRoot").gameObject.SetActive(false);
				this.levelUpRoot.SetActive(true);
				this.closeButtonLabel.Sync(new MessageId("Msg_Common_1010"));
			}
			else
			{
				this.CloseWindow();
			}
			
			return true;
		}

		public void Play(GameObject prefab, IconID iconId, Status.CommonStatus before, Status.CommonStatus after, int awakenLevel, string characterId, Action onClose)
		{
			this.onClose = onClose;
			
			this.AddDirectionObject(prefab);

			var image = this.root.transform.Find("Image").GetComponent<IconImage>();
			image.Set(IconType.Character, iconId);
			var image2 = this.root.transform.Find("Image2").GetComponent<IconImage>();
			image2.Set(IconType.Character, iconId);

			// The stat text follows the slot color of the front skeleton.
			var statusText = this.transform.Find("TextRoot").GetComponent<SpineSlotColorFollower>();
			statusText.SkeletonGraphic = this.frontSpine.Skeleton;
			statusText.slotName = "STATUSTXT1";

			this.SetStatusDiffSingle("TextRoot/TextHPRoot", before.hp, after.hp);
			this.SetStatusDiffSingle("TextRoot/TextAPRoot", before.ap, after.ap);
			this.SetStatusDiffSingle("TextRoot/TextAKRoot", before.atk, after.atk);
			this.SetStatusDiffSingle("TextRoot/TextDFRoot", before.def, after.def);

			this.levelUpRoot = this.transform.Find("LevelUpRoot").gameObject;
			// Example: awakenLevel 3 shows 3 as Before and 4 as After.
			this.SetStatusDiffSingle("LevelUpRoot", awakenLevel, awakenLevel + 1);
			this.levelUpRoot.SetActive(false);

			this.closeButtonLabel.text = "次へ";
            
			this.Play("spi_kakusei_front", "spi_kakusei_back");
			this.characterId = characterId;
			
			this.awakenSePlayId = SoundManager.Instance.PlaySystemSe("se_sys_powerup_kakusei");
		}

		/// <summary>
		/// 演出オブジェクトをInstantiate
		/// </summary>
		/// <param name="prefab">演出プレファブ</param>
		private void AddDirectionObject(GameObject prefab)
		{
			// SetAsFirstSibling then draws the effect behind the window's other children, such as
			// the texts and close button.
			this.root = Instantiate(prefab, this.transform, false);
			this.root.transform.SetAsFirstSibling();
			this.backSpine = this.root.transform.Find("Back").GetComponent<SpineUIController>();
			this.frontSpine = this.root.transform.Find("Front").GetComponent<SpineUIController>();
			this.backButton = this.backSpine.GetComponent<Button>();
			this.backButton.onClick.AddListener(this.OnSkip);
		}

		/// <summary>
		/// Expects rootKey to have Before and After children holding SyncText.
		/// </summary>
		private void SetStatusDiffSingle(string rootKey, long before, long after)
		{
			var root = this.transform.Find(rootKey);
			root.Find("Before").GetComponent<SyncText>().text = before.ToString();
			root.Find("After").GetComponent<SyncText>().text = after.ToString();
		}

		private void Play(string frontAnimationName, string backAnimationName)
		{
			this.backSpine.Skeleton.timeScale = 1f;
			this.frontSpine.Skeleton.timeScale = 1f;
			this.frontSpine.Play(frontAnimationName, () =>
			{
				// Resets the speed after a skip set it to 100, so the loop animation in OnComplete
				// plays at normal speed.
				this.backSpine.Skeleton.timeScale = 1f;
				this.frontSpine.Skeleton.timeScale = 1f;
				// Once the animation has finished, tapping the back skeleton no longer skips.
				this.backButton.onClick.RemoveAllListeners();
				
				this.OnComplete();
			});
			this.backSpine.Play(backAnimationName);

			this.backButton.onClick.AddListener(this.OnSkip);
		}

		private void OnSkip()
		{
			// Skipping runs both animations 100 times faster to reach the completion callback
			// rather than jumping there, and stops the sound started in Play.
			this.backSpine.Skeleton.timeScale = 100f;
			this.frontSpine.Skeleton.timeScale = 100f;
			SoundManager.Instance.Stop(this.awakenSePlayId);
		}

		private void OnComplete()
		{
			this.closeButton.gameObject.SetActive(true);

			CharacterVoicePlayer.PlayCharacterCommonVoiceWithMasterId(this.characterId, CharacterVoicePlayer.CommonCharacterVoiceCategory.PowerUpAwaken);
			
			// The icons stop following the animation's bones and slot colors so they stay where
			// the animation left them.
			this.root.transform.Find("Image").GetComponent<BoneFollowerGraphic>().enabled = false;
			this.root.transform.Find("Image").GetComponent<SpineSlotColorFollower>().enabled = false;
			this.root.transform.Find("Image2").GetComponent<BoneFollowerGraphic>().enabled = false;
			this.root.transform.Find("Image2").GetComponent<SpineSlotColorFollower>().enabled = false;

			// After completion the back skeleton switches to a looping animation.
			this.backSpine.Loop = true;
			this.backSpine.Play("spi_kakusei_back_loop");
		}
	}
}
