/*
 * Fills one search-result row from a ChatGroup: the name, the id formatted through message
 * Msg_Chat_0090, and the participant count. When a button is assigned, each click raises onClick
 * with that group.
 */
using System;
using Galvezo.Network.Rpc;
using Galvezo.UI;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Chat
{
	public class ChatRoomSearchItem : MonoBehaviour
	{
		[SerializeField]
		private Text roomText;

		[SerializeField]
		private SyncText idText;

		[SerializeField]
		private SyncText numberText;

		[SerializeField]
		private UnityEngine.UI.Button button;

		public event Action<ChatGroup> onClick = delegate
		{
		};

		public void Set(ChatGroup group)
		{
			roomText.text = group.Name;
			idText.SyncFormat(new MessageId("Msg_Chat_0090"), group.Id);
			numberText.text = group.NumberOfParticipants.ToString();
			if (button != null)
			{
				button.onClick.AddListener(delegate
				{
					onClick(group);
				});
			}
		}
	}
}
