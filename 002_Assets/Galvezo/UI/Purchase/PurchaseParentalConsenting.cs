/*
 * Window shown to minors after age entry, where confirming consent closes it and opens the
 * purchase window on the same layer.
 */
using Galvezo.Utility;
using UnityEngine;
using WindowType = Galvezo.UI.WindowType;

namespace Galvezo.UI.Purchase
{
	public class PurchaseParentalConsenting : Window
	{
		public void ConsentWithParent()
		{
			CloseWindow();
			SingletonMonoBehaviour<Controller>.Instance.AddWindow(WindowType.Purchase, CurrentLayer);
		}

		public void OpenTermsOfServiceDialog()
		{
		}
	}
}
