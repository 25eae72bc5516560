/*
 * Chapter list entries. The abstract base stores the chapter number, id and selection handler, and
 * in Awake makes the attached Button report them when clicked, so SetupInternal can change them
 * later without registering again. QuestChapterItem fills its optional labels and images, skipping
 * any unassigned field, and loads the banner sprite asynchronously.
 */
using System;
using Galvezo.Asset;
using Galvezo.Utility;
using SolteRex;
using UniRx;

namespace Galvezo.UI.QuestSelect.Chapter
{
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(Button))]
	internal abstract class AbstractQuestChapterItem : MonoBehaviour
	{
		// チャプター番号
		private int chapterNumber;
		// チャプターID
		private QuestChapterID chapterId;
		
		// アイテム選択時のイベント 
		private Action<int, QuestChapterID> onSelectItem = (a, b) => { };

		protected AbstractQuestChapterItem()
		{
		}

		/// <summary>
		/// Looked up on each access, and RequireComponent makes sure a Button exists.
		/// </summary>
		protected Button Button { get { return GetComponent<Button>(); } }

		private void Awake()
		{
			Button.onClick.AddListener(() =>
			{
				onSelectItem(chapterNumber, chapterId);
			});
		}

		protected void SetupInternal(int number, QuestChapterID chapterId, Action<int, QuestChapterID> onSelectItem)
		{
			chapterNumber = number;
			this.chapterId = chapterId;
			this.onSelectItem = onSelectItem;
		}
	}

	internal class QuestChapterItem : AbstractQuestChapterItem
	{
		// チャプター番号を表すラベル
		[SerializeField]
		private SyncText numberLabel;
		// チャプター名を表すラベル
		[SerializeField]
		private SyncText nameLabel;
		// 新規開放
		[SerializeField]
		private GameObject newImage;

		// クリアの状態
		[SerializeField]
		private MultiSpriteImage clearImage;

		// 超高難度
		[SerializeField]
		private GameObject hardImage;

		// バナー
		[SerializeField]
		private IconImage banner;

		private static readonly MessageId numberFormat = new MessageId("Msg_QuestSelect_0020");
		private static readonly MessageId nameFormat = new MessageId("Msg_QuestSelect_0030");

		public QuestChapterItem()
		{
		}

		public void Setup(int number, QuestChapterID chapterId, IconID bannerId, QuestDifficulty difficulty, bool isNew, bool isClear, bool isComplete, Action<int, QuestChapterID> onSelectItem)
		{
			this.SetupInternal(number, chapterId, onSelectItem);
			SetBannerIcon(bannerId);
			
			if (hardImage != null)
			{
				hardImage.SetActive(difficulty == QuestDifficulty.hard);
			}
			
			// チャプター番号
			if (numberLabel != null)
			{
				numberLabel.SyncFormat(numberFormat, number);
			}

			if (nameLabel != null)
			{
				var chapterName = Singleton<Locator>.Instance.Message.GetNameOrDefault(chapterId.Value);
				if (!string.IsNullOrEmpty(chapterName))
				{
					// The name is split into its first character and the rest as two format
					// arguments; a five-character name gives 1 and 4 characters, while a
					// one-character name yields two empty strings.
					var first = chapterName.Length > 1 ? chapterName[0].ToString() : string.Empty;
					var last = chapterName.Length > 1 ? chapterName.Substring(1) : string.Empty;
					nameLabel.SyncFormat(nameFormat, first, last);
				}
			}

			// 新規
			if (newImage != null)
			{
				newImage.SetActive(isNew);
			}

			// クリア状態
			if (clearImage != null)
			{
				// Cleared only shows sprite 0, and cleared plus complete shows sprite 1; complete
				// without cleared is hidden again by the else branch.
				clearImage.enabled = (isClear || isComplete);
				if (isClear && (isComplete == false))
				{
					clearImage.ChangeSprite(0);
				}
				else if (isClear && isComplete)
				{
					clearImage.ChangeSprite(1);
				}
				else
				{
					clearImage.enabled = false;
				}
			}
		}

		private void SetBannerIcon(IconID bannerId)
		{
			// バナーを表示しない設定の時
			if (banner == null)
			{
				// With no banner assigned, the id is ignored.
				return;
			}

			// A null id hides the banner; otherwise the banner stays hidden until its sprite
			// arrives.
			if (bannerId == null)
			{
				banner.enabled = false;
				return;
			}

			// 読み込みが終わるまでバナーを非表示に
			banner.enabled = false;

			// AddTo ties the subscription to this GameObject, so destroying the item disposes it
			// and a late sprite is not applied.
			SkitLoader.LoadSceneAsync(bannerId.Value)
				.Subscribe(sprite =>
				{
					banner.sprite = sprite;
					banner.enabled = true;
				})
				.AddTo(gameObject);
		}
	}
}
