/*
 * Fills three labels with the player's paid, free and total GStone when the window opens. The
 * values are read once and not updated while the window stays open.
 */
namespace Galvezo.UI.Purchase
{
	using UnityEngine;

	using Galvezo.Models.Player;

	public class GStoneDetail : Window
	{
		[SerializeField]
		private SyncText paidGStoneText;
		[SerializeField]
		private SyncText freeGStoneText;
		[SerializeField]
		private SyncText totalGStoneText;

		public override void OnOpen()
		{
			var gStone = Player.Instance.BagInformation.GStone;
			paidGStoneText.text = gStone.Paid.ToString();
			freeGStoneText.text = gStone.Free.ToString();
			totalGStoneText.text = gStone.Total.Value.ToString();
		}

		public override bool OnBackKey()
		{
			PlayBackKeySe();
			CloseWindow();
			return true;
		}
	}
}
