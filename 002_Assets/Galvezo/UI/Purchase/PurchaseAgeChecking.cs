/*
 * Reads a birth date from three text fields, checks that each is filled and that the date parses
 * and is not in the future, then registers it through QuateMex.LinkPurchase.InputAge. On success
 * the window routes minors to the parental consent window and everyone else straight to the
 * purchase window.
 */
using System;
using QuateMex;
using Galvezo.UI;
using Galvezo.Utility;
using UnityEngine;
using UnityEngine.UI;
using WindowType = Galvezo.UI.WindowType;

namespace Galvezo.UI.Purchase
{
	public class PurchaseAgeChecking : Window
	{
		[SerializeField]
		private Text yearText;
		[SerializeField]
		private Text monthText;
		[SerializeField]
		private Text dayText;

		public void CompleteAgeInputting()
		{
			if (string.IsNullOrEmpty(yearText.text) || string.IsNullOrEmpty(monthText.text) || string.IsNullOrEmpty(dayText.text))
			{
				SingletonMonoBehaviour<Controller>.Instance.ShowTextErrorDialog("生年月日を入力してください");
				return;
			}

			DateTime birthday = DateTime.MinValue;
			// The fields are joined as year/month/day and parsed with the current culture, so an
			// impossible date such as 2010/2/30 fails; any date from tomorrow onward is rejected,
			// while today passes.
			if (!DateTime.TryParse(string.Format("{0}/{1}/{2}", yearText.text, monthText.text, dayText.text), out birthday) || birthday >= DateTime.Today.AddDays(1))
			{
				SingletonMonoBehaviour<Controller>.Instance.ShowTextErrorDialog("生年月日が有効ではありません");
				return;
			}

			// Only the year and month are sent, and the day is used for validation alone.
			QuateMex.LinkPurchase.InputAge(birthday.Year, birthday.Month, (result, isChild) =>
			{
				// 入力に失敗してしまった場合: ダイアログ
				if (result.IsSuccess == false)
				{
					SingletonMonoBehaviour<Controller>.Instance.ShowTextErrorDialog("生年月日の登録に失敗しました");
					return;
				}

				// 成功した場合: 未成年判定
				CloseWindow();
				// Minors must pass the parental consent window before reaching the product list.
				if (isChild)
				{
					SingletonMonoBehaviour<Controller>.Instance.AddWindow(WindowType.PurchaseParentalConsenting, CurrentLayer);
				}
				else
				{
					SingletonMonoBehaviour<Controller>.Instance.AddWindow(WindowType.Purchase, CurrentLayer);
				}
			});
		}
	}
}
