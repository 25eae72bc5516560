/*
 * Maps each SortType to the message id of its display name, and looks up the localized text.
 * ToName uses the dictionary indexer, so a SortType without an entry throws KeyNotFoundException.
 */
using Galvezo.Utility;
using SolteRex;
using System.Collections.Generic;

namespace Galvezo.UI
{
	internal static class SortTypeExtension
	{
		public static string ToName(this SortType type)
		{
			return Locator.Instance.Message.GetOrDefault(SortTypeMessage[type]);
		}

		public static readonly Dictionary<SortType, MessageId> SortTypeMessage = new Dictionary<SortType, MessageId>()
		{
			{SortType.Rarity,		new MessageId("Msg_Common_0330")},
			{SortType.Obtain,		new MessageId("Msg_Common_0320")},
			{SortType.Level,		new MessageId("Msg_Common_0340")},
			{SortType.Hp,			new MessageId("Msg_Common_0350")},
			{SortType.Ap,			new MessageId("Msg_Common_0360")},
			{SortType.Attack,		new MessageId("Msg_Common_0370")},
			{SortType.Defense,		new MessageId("Msg_Common_0380")},
		};
	}
}
