/*
 * Fills a chat confirmation dialog with a name, a message and two button labels. The departure
 * button is wired to close the window and then run the join callback, while the cancel button only
 * closes it.
 */
namespace Galvezo.Chat
{
    using Galvezo.UI;
    using SolteRex;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Button = UnityEngine.UI.Button;

    public class ChatCommonConfirm : ChatDialogWindowBase
	{
		[SerializeField]
		private Text nameText;

		[SerializeField]
		private SyncText comfirmText;

		public void SetDialog(string name, MessageId text, MessageId agreeText, MessageId degreeText, Action onJoin)
		{
			this.nameText.text = name;
			this.comfirmText.Sync(text);

			// Buttons are found by child name, so the prefab needs button_departure and
			// button_cancel children, each with a label child holding a SyncText.
			var btnDepart = transform.Find("button_departure").GetComponent<Button>();
			btnDepart.onClick.AddListener(() =>
			{
				// The window closes before onJoin runs.
				CloseWindow();
				onJoin();
			});
            btnDepart.transform.Find("label").GetComponent<SyncText>().Sync(agreeText);

            var btnCancel = transform.Find("button_cancel").GetComponent<Button>();
			btnCancel.onClick.AddListener(() =>
			{
				CloseWindow();
			});
            btnCancel.transform.Find("label").GetComponent<SyncText>().Sync(degreeText);
		}
	}
}
