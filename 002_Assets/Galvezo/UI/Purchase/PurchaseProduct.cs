/*
 * One product row in the purchase list. Setup fills the name, details and price labels, stores the
 * id and buy callback, and sets the icon to the premium gstone reward type. BuyProduct then passes
 * the stored id back to that callback.
 */
using System;
using Galvezo.Icon;
using SolteRex;
using UnityEngine;

namespace Galvezo.UI.Purchase
{
	public class PurchaseProduct : MonoBehaviour
	{
		[SerializeField]
		private SyncText productName;
		[SerializeField]
		private SyncText productDetails;
		[SerializeField]
		private SyncText price;
		[SerializeField]
		private ItemIcon gstoneIcon;
		
		private string productId;
		private Action<string> onBuyProduct;
		/// <summary>
		/// A single default-constructed id is shared by every row instead of being created per
		/// Setup call.
		/// </summary>
		private static readonly RewardID emptyRewardId = new RewardID();

		public void Setup(string productId, string productName, string productDetails, string price, Action<string> onBuyProduct)
		{
			this.productName.text = productName;
			this.productDetails.text = productDetails;
			this.price.text = price;
			this.productId = productId;
			this.onBuyProduct = onBuyProduct;
			gstoneIcon.Set(emptyRewardId, RewardType.premium_gstone);
		}

		public void BuyProduct()
		{
			// If Setup was never called, nothing happens.
			if (onBuyProduct != null)
			{
				onBuyProduct.Invoke(productId);
			}
		}
	}
}
