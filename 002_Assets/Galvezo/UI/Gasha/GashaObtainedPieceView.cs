/*
 * Fills a scroll grid with one piece icon per obtained piece reward and marks pieces of released
 * characters. One frame later it scales the grid to the available width, in the same way as the
 * obtained card view. The created icons are kept in creation order and exposed through
 * GeneratedObjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Network.Rpc;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Gasha
{
	public class GashaObtainedPieceView : MonoBehaviour
	{
		[SerializeField] GashaResultPieceIcon piecePrefab;
		[SerializeField] ScrollRect scrollRect;
		[SerializeField] GridLayoutGroup layoutGroup;

		[SerializeField] float itemScaleMax = 1;
		[SerializeField] float itemScaleMin = 1;

		Vector2 defaultCellSize = Vector2.zero;

		List<GashaResultPieceIcon> generatedObjects = new List<GashaResultPieceIcon>();
		public List<GashaResultPieceIcon> GeneratedObjects
		{
			get { return generatedObjects; }
		}

		public void SetUp(List<Reward> obtainedPieces,List<string> releaseCharacterIds)
		{
			defaultCellSize = layoutGroup.cellSize;

			foreach (var piece in obtainedPieces)
			{
				var gashaPiece = Instantiate(piecePrefab);
				gashaPiece.transform.SetParent(scrollRect.content, false);

				// Only the first icon for a given id can carry the released mark: for pieces A, A,
				// B with A released, the first A is marked and the second is not.
				var sameCharacter = generatedObjects
					.Any(x => piece.Id == x.Id);

				var isReleased = releaseCharacterIds.Any(x => piece.Id == x);

				gashaPiece.SetUp(piece.Id, piece.Count, !sameCharacter && isReleased);
				generatedObjects.Add(gashaPiece);
			}

			scrollRect.content.gameObject.SetActive(false);

			Observable.TimerFrame(1)
				.Subscribe(_ =>
				{
					//　アイテム数と列数、スペースから、アイテムの最大スケールを求める
					int col = Mathf.Clamp(scrollRect.content.childCount,1,layoutGroup.constraintCount);
					float width = scrollRect.transform.GetComponent<RectTransform>().rect.width;
					float viewWidth = width - layoutGroup.padding.left - layoutGroup.padding.right - (layoutGroup.spacing.x * (col - 1));
					float itemScale = viewWidth / col;
					
					//　アイテムのサイズに制限を掛ける
					float changeRatio = Mathf.Clamp(itemScale / defaultCellSize.x,itemScaleMin, itemScaleMax);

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
