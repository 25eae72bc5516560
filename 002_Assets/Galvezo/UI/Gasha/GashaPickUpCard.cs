/*
 * A pickup card that creates its large skill card icon once and reuses it on later setups. It
 * moves and scales between two arrangements as its focus ratio changes, and forwards a press with
 * its card id only when nearly focused.
 */
using System;
using Galvezo.Icon;
using SolteRex;
using UnityEngine;

namespace Galvezo.UI.Gasha
{
	public class GashaPickUpCard : MonoBehaviour
	{
		[SerializeField] SkillCardIconLarge largeIconPrefab;
		[SerializeField] RectTransform iconRoot;
		[SerializeField] Transform content;
		[SerializeField] Transform defaultArrangement;
		[SerializeField] Transform focusedArrangement;

		private SkillCardIconLarge skillCardIcon;
		private Action<string> onPressed = _ => { };

		string relationData;
		float focusRatio;

		/// <summary>
		/// 初期化を行う。
		/// </summary>
		/// <param name="cardId"></param>
		/// <param name="onPressed"></param>
		public void SetUp(string cardId,Action<string> onPressed)
		{
			this.relationData = cardId;
			this.onPressed = onPressed;

			if (skillCardIcon == null)
			{
				skillCardIcon = Instantiate(largeIconPrefab, iconRoot, false);
			}

			// Both icon callbacks go to OnPressed, so either kind of press passes the same focus
			// check.
			skillCardIcon.SetUp(new SkillCardId(cardId),OnPressed,OnPressed);
		}

		public void UpdateFocusRatio(float focusRatio)
		{
			// A ratio of 0 gives the default arrangement, 1 the focused one and 0.5 the midpoint;
			// Vector3.Lerp clamps the ratio to the range 0 to 1.
			content.localPosition = Vector3.Lerp(defaultArrangement.localPosition, focusedArrangement.localPosition, focusRatio);
			content.localScale = Vector3.Lerp(defaultArrangement.localScale, focusedArrangement.localScale, focusRatio);

			this.focusRatio = focusRatio;
		}

		private void OnPressed()
		{
			// 現状、ピックアップカードは常に前方にあるもの(拡大されているカード)だけ押下できる。
			if (focusRatio < 0.9f) return;

			onPressed(relationData);
		}
	}
}
