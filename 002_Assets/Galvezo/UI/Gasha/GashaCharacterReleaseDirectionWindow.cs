/*
 * Plays the character-release cut-in for each released character, one at a time. SetUp stores the
 * item list and the completion action, then shows the first item. Each item loads the release
 * prefab and opens a CharacterReleaseDirection window, and that window's finish callback moves on
 * to the next item. A failed load also moves on; once the index passes the end, the window closes,
 * and OnClose runs onComplete and destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galvezo.Asset;
using Galvezo.Asset.AssetBundle;
using Galvezo.UI.Piece;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;

namespace Galvezo.UI.Gasha
{
	public class GashaCharacterReleaseDirectionWindow : Window
	{
		Action onComplete;
		CharacterReleaseDirectionData directionData;
		int currentShowIndex;

		public void SetUp(CharacterReleaseDirectionData directionData, Action onComplete)
		{
			this.onComplete = onComplete;
			this.directionData = directionData;
			ToNextShowItem(isFirst: true);
		}

		void ToNextShowItem(bool isFirst = false)
		{
			if(!isFirst)
			{
				// The first call keeps the index at 0; every later call moves forward by one item.
				currentShowIndex++;
			}

			// An empty item list closes the window at once, so onComplete still runs.
			if(currentShowIndex >= directionData.items.Count)
			{
				CloseWindow();
				return;
			}

			ShowItem(directionData.items[currentShowIndex]);
		}

		void ShowItem(CharacterReleaseItem item)
		{
			// This Push is matched by exactly one Pop, on both the success path and the error path
			// of the load.
			Darken.Instance.Push();

			var assetPath = new AssetBundlePath("cutin/release");
			// AddTo ties the subscription to this GameObject, so the load callbacks are disposed
			// of if the window is destroyed first.
			Galvezo.Asset.AssetBundle.Loader.LoadAsync<UnityEngine.GameObject>(assetPath, new AssetPath("Kaihou.prefab", true), null, null).Subscribe(prefab => 
			{
				Darken.Instance.Pop();
				var directionWindow = SingletonMonoBehaviour<Controller>.Instance.AddWindow<Galvezo.UI.Piece.CharacterReleaseDirection>(
					Galvezo.UI.WindowType.PieceCharacterReleaseDirection, Layer.FrontBack, false);
				directionWindow.Play(prefab, item.characterName, item.characterIcon, item.characterRarity, item.characterId, (() =>
				{
					ToNextShowItem();
				}));

			}, ex =>
			{
				Darken.Instance.Pop();
				ToNextShowItem();
			}).AddTo(gameObject);
		}

		public override void OnClose()
		{
			onComplete?.Invoke();
			Destroy(gameObject);
		}

		public override bool OnBackKey()
		{
			// The back key is consumed without closing, so the sequence can only end by running
			// through all the items.
			return true;
		}

		IEnumerator TransferPositionAndScale(Transform source, Transform dest)
		{
			while (true)
			{
				dest.transform.position = source.position;
				dest.transform.localScale = source.localScale;
				yield return null;
			}
		}

	}
}
