/*
 * Base window for chapter lists. Subclasses fill a scroll view through AddItem and
 * AddComingSoonItem, and both selection and back actions are forwarded to handlers set with
 * RegisterEvent. OnOpen wires the back button found by name and creates the background behind the
 * other children, so SetBackgroundColor works only after OnOpen. Activation toggles the GameObject
 * itself, and the back key is always consumed.
 */
using System;
using System.Collections;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect.Chapter
{
	internal abstract class AbstractChapterSelectWindow : Window
	{
		// 「駅開通待ち」を表示するPrefab
		[SerializeField]
		private GameObject comingSoonPrefab;

		// 下位ウィンドウの背景情報
		[SerializeField]
		private QuestWindowBackground backgroundPrefab;

		[SerializeField]
		private ScrollRect scrollRect;

		// 背景インスタンス
		private QuestWindowBackground background;

		// 戻るボタン押下時のイベント
		private Action onBack = () => { };

		// チャプター選択時のイベント
		private Action<int, QuestChapterID> onSelectItem = (a, b) => { };

		protected AbstractChapterSelectWindow()
		{
		}

		public override void OnOpen()
		{
			base.OnOpen();

			// 戻るボタン押下時のイベントを登録
			transform.Find("BackButton@button").GetComponent<Button>().onClick.AddListener(() => onBack());

			// 下位ウィンドウの背景を作成
			background = Instantiate(backgroundPrefab, transform, false);
			// As the first sibling, the background draws under every other child of the window.
			background.transform.SetAsFirstSibling();
		}

		public override void OnClose()
		{
			base.OnClose();
		}

		public override void OnActivate()
		{
			base.OnActivate();

			gameObject.SetActive(true);
		}

		public override void OnInactivate()
		{
			base.OnInactivate();

			gameObject.SetActive(false);
		}

		public override bool OnBackKey()
		{
			onBack();
			// Returning true reports the key as handled once onBack has run.
			return true;
		}

		/// <summary>
		/// Replaces both handlers, which until then do nothing.
		/// </summary>
		public void RegisterEvent(Action onBack, Action<int, QuestChapterID> onSelectItem)
		{
			this.onBack = onBack;
			this.onSelectItem = onSelectItem;
		}

		protected void SetBackgroundColor(Color color)
		{
			background.SetColor(color);
		}

		// スクロールビューにアイテムを生成
		protected T AddItem<T>(T prefab) where T : MonoBehaviour
		{
			return Instantiate(prefab, scrollRect.content, false);
		}

		// 「駅開通待ち」を生成
		protected GameObject AddComingSoonItem()
		{
			return Instantiate(comingSoonPrefab, scrollRect.content, false);
		}

		// アイテムが選択された時の処理
		protected void OnSelectItem(int chapterNumber, QuestChapterID chapterId)
		{
			onSelectItem(chapterNumber, chapterId);
		}

		protected IEnumerator AdjustScrollPosition(int index, float singleHeight)
		{
			// Waits one frame so layout has sized the content before its height is read.
			yield return null;

			var layout = scrollRect.content.GetComponent<VerticalLayoutGroup>();
			var rootHeight = scrollRect.GetComponent<RectTransform>().sizeDelta.y;
			var contentHeight = scrollRect.content.GetComponent<RectTransform>().sizeDelta.y;
			// This acts as max(0, content minus viewport): content of 1000 with a viewport of 600
			// gives 400, and content shorter than the viewport gives 0.
			var max = Mathf.Clamp(contentHeight - rootHeight, 0f, contentHeight - rootHeight);
			var pos = scrollRect.content.anchoredPosition;
			// The offset of an item is index heights plus index spacings; for example, index 3
			// with height 120 and spacing 10 gives 390, capped at max so the list never scrolls
			// past its end.
			var scrollPos = Mathf.Clamp(index * singleHeight + index * layout.spacing, 0f, max);
			scrollRect.content.anchoredPosition = new Vector2(pos.x, scrollPos);
		}
	}
}
