/*
 * Portrait in a battle skit. Appear sets the sprite and fades the CanvasGroup in from zero over
 * 0.3 s. Crossfade loads from IconLoader when isIllust is true, otherwise from SkitLoader, and
 * hands the sprite over with a 0.2 s crossfade. Leave fades out over 0.15 s and destroys.
 */
using Galvezo.Asset;
using SolteRex;
using UnityEngine;

namespace Galvezo.UI.Skit.Battle
{
	public class BattleSkitCharacter : MonoBehaviour
	{
		[SerializeField]
		private CrossfadeIconImage iconImage;

		public void Appear(IconID id, bool isIllust, Vector2 position, Vector2 scale)
		{
			Crossfade(id, isIllust, position, scale);

			var canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0;
			LeanTween.alphaCanvas(canvasGroup, 1, 0.3f).setEaseOutQuint();
		}

		public void Crossfade(IconID id, bool isIllust, Vector2 position, Vector2 scale)
		{
			// スキットは立ち絵とアイコンの2種類からの再生のため、例外的に分岐させる
			var sprite = isIllust ?
				IconLoader.GetSpriteAsync(IconType.Character, id) :
				SkitLoader.LoadCharacterAsync(id.Value);

			iconImage.SetSpriteObservable(id, position, scale, 0.2f, true, sprite);
		}

		public void Leave()
		{
			LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.15f).setOnComplete(() =>
			{
				Destroy(gameObject);
			});
		}
	}
}
