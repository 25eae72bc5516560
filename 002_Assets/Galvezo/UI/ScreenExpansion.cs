/*
 * Covers the screen strips above and below Screen.safeArea with sprite images. The constructor
 * creates both images under the canvas and anchors one to the top centre and one to the bottom
 * centre. It sizes them once to the current safe-area gaps. SetImages then chooses the sprite pair
 * by key, and SetActive shows or hides both together.
 */
using Galvezo.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI
{
	/// <summary>
	/// 縦長端末対応
	/// 画面の広さをSafeAreaに合わせ、Safeエリア外の隙間を埋める画像を作成し、Safeエリア外に配置する
	/// </summary>
	internal class ScreenExpansion
	{
		[Serializable]
		public struct ExpansionImages
		{
			public Sprite top;
			public Sprite bottom;
		}
		private Image topImage;
		private Image bottomImage;
		/// <summary>
		/// 埋める隙間の画像セット（Key: 2356 , 2556 , none）
		/// </summary>
		private Dictionary<string, ExpansionImages> images;

		/// <summary>
		/// Safeエリア外を埋める画像を作る
		/// </summary>
		/// <param name="parent">隙間を埋める画像のparent</param>
		/// <param name="images">隙間を埋める画像のセット</param>
		public ScreenExpansion(LayerCanvas parent, Dictionary<string, ExpansionImages> images)
		{
			topImage = new GameObject("ExpantionTop", new[] { typeof(Image) }).GetComponent<Image>();
			bottomImage = new GameObject("ExpantionBottom", new[] { typeof(Image) }).GetComponent<Image>();
			topImage.transform.SetParent(parent.transform, true);
			bottomImage.transform.SetParent(parent.transform, true);
			// Placing both images right after parent.Content in sibling order makes them draw on
			// top of it.
			topImage.transform.SetSiblingIndex(parent.Content.GetSiblingIndex() + 1);
			bottomImage.transform.SetSiblingIndex(topImage.transform.GetSiblingIndex() + 1);

			// アンカーを変える（上　左右中央揃え）
			topImage.rectTransform.anchorMin = new Vector2(0.5f, 1);
			topImage.rectTransform.anchorMax = new Vector2(0.5f, 1);
			topImage.rectTransform.pivot = new Vector2(0.5f, 1);
			// アンカーを変える（下　左右中央揃え）
			bottomImage.rectTransform.anchorMin = new Vector2(0.5f, 0);
			bottomImage.rectTransform.anchorMax = new Vector2(0.5f, 0);
			bottomImage.rectTransform.pivot = new Vector2(0.5f, 0);

			this.images = images;

			var safeArea = Screen.safeArea;
			// 画像をずらさないと隙間が生まれるので、ずらした分を埋める
			var road = Screen.height - (safeArea.height + safeArea.y);
			topImage.rectTransform.sizeDelta = new Vector2(Screen.width, road);
			topImage.rectTransform.anchoredPosition = Vector2.zero;
			bottomImage.rectTransform.sizeDelta = new Vector2(Screen.width, safeArea.y);
			bottomImage.rectTransform.anchoredPosition = Vector2.zero;
		}

		/// <summary>
		/// Safeエリア外を埋める画像を表示する
		/// </summary>
		/// <param name="key">指定する画像のkey</param>
		public void SetImages(string key)
		{
			// The key must exist in the dictionary, otherwise the indexer throws
			// KeyNotFoundException.
			topImage.sprite = images[key].top;
			bottomImage.sprite = images[key].bottom;
		}

		/// <summary>
		/// Safeエリア外を埋める画像の有効化
		/// </summary>
		/// <param name="active">有効化 , 無効化</param>
		public void SetActive(bool active)
		{
			topImage.gameObject.SetActive(active);
			bottomImage.gameObject.SetActive(active);
		}
	}
}
