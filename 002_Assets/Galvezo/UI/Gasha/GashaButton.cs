/*
 * Renders one gasha button from a GashaButtonData: the tap handler, the daily-only sprites, the
 * cast-count and remaining-count texts, the price row for the currency spent and an optional
 * popup. SetUp does all of this in one pass. ParseCurrencyType turns the currency type string into
 * the enum that picks which serialized currency row is shown, and GetMessageIdPrefix supplies the
 * first part of the popup's message id.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Gasha
{
	public class GashaButton : MonoBehaviour
	{
		/// <summary>
		/// Unknown is what ParseCurrencyType returns for any currency string it does not match.
		/// </summary>
		public enum GashaCurrencyType
		{
			Unknown,
			GStone,
			GStonePaid,
			Gold,
			Ticket,
		}

		/// <summary>
		/// One price row per currency type: root is shown only when type matches the button's
		/// currency, and labelFormat receives the price as {0}.
		/// </summary>
		[Serializable]
		class CurrencyDisplayData
		{
			public GashaCurrencyType type;
			public SyncText label;
			public string labelFormat;
			public Transform root;
		}

		static readonly SolteRex.MessageId totalCastCountFormat = new SolteRex.MessageId("Msg_Gasha_0010");
		static readonly SolteRex.MessageId remainingCountFormat = new SolteRex.MessageId("Msg_Gasha_0020");

		[SerializeField] Button tapField = default;
		[SerializeField] Image buttonImage = default;
		[SerializeField] Sprite[] dailyOnceOnlySprite = default;
		[SerializeField] SyncText totalCastCountText = default;
		[SerializeField] SyncText remainingCountText = default;
		[SerializeField] GameObject popUpRoot = default;
		[SerializeField] SyncText popUpTextUpper = default;
		[SerializeField] SyncText popUpTextLower = default;
		[SerializeField] List<CurrencyDisplayData> currencyDisplayList;

		GashaButtonData relationData;

		public void SetUp(GashaButtonData gashaButtonData, Action<GashaButtonData> onPressed)
		{
			relationData = gashaButtonData;
			// The listener passes the stored relationData, so the callback receives the data
			// object given to SetUp.
			tapField.onClick.AddListener(() => onPressed(relationData));

			// 日替わりボタンの見た目を差し替える
			if (gashaButtonData.isDailyOnceOnly)
			{
				// dailyOnceOnlySprite needs at least two entries: index 0 is the normal sprite and
				// index 1 the pressed sprite.
				buttonImage.sprite = dailyOnceOnlySprite[0];
				// SpriteState is a struct, so it is copied, edited and assigned back; editing a
				// field of tapField.spriteState in place would not reach the button.
				var state = tapField.spriteState;
				state.pressedSprite = dailyOnceOnlySprite[1];
				tapField.spriteState = state;
			}

			// ×回引くテキスト
			totalCastCountText.SyncFormat(totalCastCountFormat, gashaButtonData.castCount);

			// 残り回数テキスト
			if(gashaButtonData.remainingCount.HasValue)
			{
				remainingCountText.SyncFormat(remainingCountFormat, gashaButtonData.remainingCount.Value);
			}
			else
			{
				remainingCountText.text = string.Empty;
				// With no limit, the whole parent of the remaining-count text is hidden, not just
				// the text.
				remainingCountText.transform.parent.gameObject.SetActive(false);
			}

			// ボタンの消費リソースと消費量表示
			tapField.interactable = !gashaButtonData.isDisable;
			var useCurrencyType = ParseCurrencyType(gashaButtonData.currencyType);
			currencyDisplayList.ForEach((displayData) => 
			{
				// Only rows whose type matches are shown; an Unknown currency hides every row
				// unless a row is itself typed Unknown.
				displayData.root.gameObject.SetActive(useCurrencyType == displayData.type);
				if(useCurrencyType == displayData.type)
				{
					displayData.label.text = string.Format(displayData.labelFormat, gashaButtonData.price);
				}
			});

			// バーゲンポップアップの内容
			if(gashaButtonData.buttonType != GashaButtonType.Unknown)
			{
				// For example, a UsualButtonSecond button for gasha "X" looks up "ButtonBPoP_X";
				// the Unknown type, used for retry buttons, skips the popup entirely.
				var messageId = GetMessageIdPrefix(gashaButtonData.buttonType) + gashaButtonData.gashaId;
				var message = Locator.Instance.Message.GetOrDefault(new SolteRex.MessageId(messageId));
				// The popup appears only when the message exists and is non-empty.
				popUpRoot.SetActive(!string.IsNullOrEmpty(message));
				if(!string.IsNullOrEmpty(message))
				{
					// Only the first two lines are used: the first goes to the upper text and the
					// second to the lower; any further lines are ignored.
					var split = message.Split('\n');
					popUpTextUpper.text = split.Length > 0 ? split[0] : string.Empty;
					popUpTextLower.text = split.Length > 1 ? split[1] : string.Empty;
				}
			}
		}

		string GetMessageIdPrefix(GashaButtonType buttonType)
		{
			switch(buttonType)
			{
				case GashaButtonType.UsualButtonFirst:
					return "ButtonAPoP_";
				case GashaButtonType.UsualButtonSecond:
					return "ButtonBPoP_";
				case GashaButtonType.DailyOnceOnly:
					return "Button1d1PoP_";
			}
			// A type without a prefix gives an empty prefix, so the message id is just the gasha
			// id.
			return String.Empty;
		}

		GashaCurrencyType ParseCurrencyType(string source)
		{
			switch(source)
			{
				case "Gストーン":
					return GashaCurrencyType.GStone;
				case "Gストーン【有償】":
					return GashaCurrencyType.GStonePaid;
				case "ジェニー":
					return GashaCurrencyType.Gold;
				case "チケット":
					return GashaCurrencyType.Ticket;
				default:
					return GashaCurrencyType.Unknown;
			}
		}
	}
}
