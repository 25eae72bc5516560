/*
 * Confirmation dialog shown before a cast. Setup composes a message from the currency icon text,
 * the price, the cast count and an optional remaining-count line, shows the player's current stock
 * and wires up the cast and cancel buttons. The cast button runs the caller's action first and
 * then closes the dialog; cancel and the back key only close it.
 */
using System;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Gasha
{
	public class GashaCastDialog : Window
	{
		static readonly MessageId messageFormatMessage = new MessageId("Msg_Gasha_0040");
		static readonly MessageId castLimitFormatMessage = new MessageId("Msg_Gasha_0050");
		static readonly MessageId gStoneIconString = new MessageId("Msg_Gasha_0060");
		static readonly MessageId gStonePaidIconString = new MessageId("Msg_Gasha_0070");
		static readonly MessageId jennyIconString = new MessageId("Msg_Gasha_0080");
		static readonly MessageId ticketIconString = new MessageId("Msg_Gasha_0090");

		[SerializeField]  Button castButton = default;
		[SerializeField]  Button cancelButton = default;
		[SerializeField]  SyncText castGashaMessage = default;
		[SerializeField]  SyncText currencyAmountLabel = default;
		[SerializeField]  SyncText currencyIconLabel = default;
		public override void OnOpen()
		{
			// base.OnOpen is handed to PopupOpen as a callback rather than called directly, and
			// OnClose follows the same pattern with PopupClose.
			this.PopupOpen(base.OnOpen);
		}

		public override void OnClose()
		{
			this.PopupClose(base.OnClose);
		}

		public override bool OnBackKey()
		{
			PlayBackKeySe();
			CloseWindow();
			// Returning true reports the back key as handled once the window has been asked to
			// close.
			return true;
		}

		
		public void Setup(CastDialogData data, Action onClick )
		{
			// テキストダイヤログ表示
			string message = Locator.Instance.Message.GetOrDefault(messageFormatMessage);
			string currencyIcon = GetCurrencyIconLabel(data.useCurrencyType);
			// The format receives the icon text as {0}, the price as {1} and the cast count as
			// {2}.
			string castGashaMessageString = string.Format(message, currencyIcon, data.price.ToString(), data.castCount);
			if(data.remainingCount.HasValue)
			{
				var castLimit = Locator.Instance.Message.GetOrDefault(castLimitFormatMessage);
				// The limit text is appended on its own line below the main message.
				castGashaMessageString += "\n" +  string.Format(castLimit, data.remainingCount);
			}

			castGashaMessage.text = castGashaMessageString;
			currencyIconLabel.text = currencyIcon; 
			// myStock is filled in by GashaDatabase.GetCurrencyStock for the same currency type.
			currencyAmountLabel.text = data.myStock.ToString();
			castButton.onClick.AddListener(()=>
				{
					onClick();
					CloseWindow();
				});
			cancelButton.onClick.AddListener(()=>{CloseWindow();});
		}

		string GetCurrencyIconLabel(string currentyType)
		{
			MessageId messageId = null;
			switch(currentyType)
			{
				case "Gストーン":
					messageId = gStoneIconString;
					break;
				case "Gストーン【有償】":
					messageId = gStonePaidIconString;
					break;
				case "ジェニー":
					messageId = jennyIconString;
					break;
				case "チケット":
					messageId = ticketIconString;
					break;
			}
			if(messageId != null)
				return Locator.Instance.Message.GetOrDefault(messageId);
			// An unmatched currency string yields an empty icon label, which also leaves {0} empty
			// in the dialog message.
			return string.Empty;
		}

	}
}
