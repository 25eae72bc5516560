/*
 * Loads a skit background sprite by name asynchronously, then assigns it, optionally resizes to
 * native size, keeps aspect, disables raycasts and activates itself.
 */
using Galvezo.Asset;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Skit
{
	public class BackgroundImage : Image
	{
		public void Set(string name, bool resize = true)
		{
			SkitLoader.LoadBackgroundAsync(name).Subscribe(sprite =>
			{
				if (sprite == null)
				{
					Debug.LogWarning($"指定された画像が見つかりませんでした。\nファイル名：{name}");
				}

				this.sprite = sprite;

				if (resize)
				{
					SetNativeSize();
				}

				preserveAspect = true;
				raycastTarget = false;
				gameObject.SetActive(true);
			});
		}
	}
}
