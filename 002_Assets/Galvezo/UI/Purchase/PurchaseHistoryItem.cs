/*
 * One purchase history row that writes a product name, price and date to synced text, with the
 * date as two-digit year, month and day joined by the culture's date separator.
 */
using System;
using UnityEngine;

namespace Galvezo.UI.Purchase
{
	public class PurchaseHistoryItem : MonoBehaviour
	{
		[SerializeField]
		private SyncText productNameText;
		[SerializeField]
		private SyncText priceText;
		[SerializeField]
		private SyncText dateText;

		public void Setup(string productName, string price, DateTime date)
		{
			productNameText.text = productName;
			priceText.text = price;
			dateText.text = date.ToString("yy/MM/dd");
		}
	}
}
