/*
 * Window holding a PurchaseHistoryItem row prefab and a scroll view for listing past purchases.
 */
using Galvezo.UI.Purchase;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Purchase
{
	public class PurchaseHistory : Window
	{
		[SerializeField]
		private PurchaseHistoryItem historyItemPrefab;
		[SerializeField]
		private ScrollRect scrollView;

		public override void OnOpen()
		{
		}
	}
}
