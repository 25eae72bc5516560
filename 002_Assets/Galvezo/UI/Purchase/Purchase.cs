/*
 * Lists the products on sale in a scroll view when the window opens and runs the buy flow for
 * them. OnOpen asks Galvezo.Purchase.System for products, and its callback either shows a dialog
 * that closes the window or creates one PurchaseProduct row per product. Each row's buy action
 * starts a purchase that reports to BuyProductCallback. On success, the player model is refreshed
 * before the completion dialog appears, and failures pick a message by result code.
 */
using System;
using System.Collections.Generic;
using QuateMex;
using Galvezo.Purchase;
using Galvezo.Utility;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using WindowType = Galvezo.UI.WindowType;

namespace Galvezo.UI.Purchase
{
	public class Purchase : Window
	{
		[SerializeField]
		private PurchaseProduct productPrefab;
		[SerializeField]
		private ScrollRect scrollView;

		public override void OnOpen()
		{
			Galvezo.Purchase.System.FetchProducts(FetchProductsCallback);
		}

		public void OpenPurchaseHistory()
		{
			SingletonMonoBehaviour<Controller>.Instance.AddWindow(WindowType.PurchaseHistory, CurrentLayer);
		}

		public void OpenSpecifiedCommercialTranscationsLaw()
		{
		}

		private void FetchProductsCallback(bool isSuccess, IEnumerable<ProductInfo> products)
		{
			if (!isSuccess)
			{
				SingletonMonoBehaviour<Controller>.Instance.ShowTextDialog(CurrentLayer, "Gストーン購入が利用できない状態です", () => { CloseWindow(); });
				return;
			}

			foreach (var product in products)
			{
				var purchaseProduct = Instantiate(productPrefab);
				// The row hands its own productId back to this lambda, which starts the purchase
				// with an empty string as the second argument.
				purchaseProduct.Setup(product.ProductId, product.Title, product.Description, product.LocalizedPrice, productId => { Galvezo.Purchase.System.BuyProduct(productId, String.Empty, BuyProductCallback); });
				// Passing false keeps the prefab's local position, rotation and scale relative to
				// the scroll content instead of preserving its world transform.
				purchaseProduct.transform.SetParent(scrollView.content, false);
			}
		}

		private void BuyProductCallback(LinkPurchaseResult result, string productId, string gameInfo, string worldName, int purchasedPoints, Balance balance,
			bool isAlreadyDelivered, PurchaseRestriction restrictions)
		{
			if (result.IsSuccess)
			{
				// The dialog waits on the Update observable, so it appears only after refreshed
				// player data arrives; if nothing is emitted, no dialog is shown.
				Galvezo.Models.Player.Player.Instance.Update().Subscribe(_ =>
				{
					SingletonMonoBehaviour<Controller>.Instance.ShowTextDialog("購入が完了しました");
				});
				return;
			}

			// Only PurchaseLimitExceeded gets its own message, and every other code falls to the
			// generic failure dialog.
			switch (result.Code)
			{
			case LinkPurchaseResultCode.PurchaseLimitExceeded:
				SingletonMonoBehaviour<Controller>.Instance.ShowTextDialog("今月の購入金額が上限に達しているため、アイテムを購入することができません");
				break;
			default:
				SingletonMonoBehaviour<Controller>.Instance.ShowTextDialog("購入を完了することができません");
				break;
			}
		}
	}
}
