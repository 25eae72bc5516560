/*
 * Fills a scroll grid with one skill card icon per obtained card reward, each wired to the
 * long-tap callback. The grid is then scaled to the available width: the content is hidden, and
 * one frame later the column count, item scale and cell size are computed before it is shown
 * again.
 */
using System;
using System.Collections.Generic;
using Galvezo.Icon;
using Galvezo.Network.Rpc;
using SolteRex;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Gasha
{
	public class GashaObtainedCardView : MonoBehaviour
	{
		[SerializeField] SkillCardIcon cardPrefab;
		[SerializeField] ScrollRect scrollRect;
		[SerializeField] GridLayoutGroup layoutGroup;

		[SerializeField] float itemScaleMax = 1;
		[SerializeField] float itemScaleMin = 1;

		Vector2 defaultCellSize = Vector2.zero;

		public void SetUp(List<Reward> obtainedCards,Action<string> onLongTap)
		{
			defaultCellSize = layoutGroup.cellSize;

			foreach (var card in obtainedCards)
			{
				var skillCard = Instantiate(cardPrefab);
				skillCard.transform.SetParent(scrollRect.content, false);
				var setting = Locator.Instance.SkillCard.GetOrDefault(new SkillCardId(card.Id));
				skillCard.Set(card.Id, setting.icon, setting.rarity, 1);
				skillCard.onLongTap += onLongTap;
			}

			scrollRect.content.gameObject.SetActive(false);

			Observable.TimerFrame(1)
				.Subscribe(_ =>
				{
					//　アイテム数と列数、スペースから、アイテムの最大スケールを求める
					int col = Mathf.Clamp(scrollRect.content.childCount, 1, layoutGroup.constraintCount);
					float width = scrollRect.transform.GetComponent<RectTransform>().rect.width;
					float viewWidth = width - layoutGroup.padding.left - layoutGroup.padding.right - (layoutGroup.spacing.x * (col - 1));
					float itemScale = viewWidth / col;

					//　アイテムのサイズに制限を掛ける
					float changeRatio = Mathf.Clamp(itemScale / defaultCellSize.x, itemScaleMin, itemScaleMax);

					//　アイテムのスケールを設定する
					foreach (Transform content in scrollRect.content)
					{
						content.localScale = Vector3.one * changeRatio;
					}
					//　レイアウトグループのスケールを変更する
					layoutGroup.cellSize = defaultCellSize * changeRatio;

					scrollRect.content.gameObject.SetActive(true);
				})
				.AddTo(gameObject);
		}
	}
}
