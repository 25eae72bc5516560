/*
 * Collects a user password and registers a password backup with the link service. Input is checked
 * locally first: it must not be empty and must have at least 4 characters. On success the service
 * returns the user password and a generated password, and these are passed to a
 * RegisteredAccountBackup window. On failure an error dialog is shown and this window stays open
 * for another attempt.
 */
using QuateMex;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.AccountBackup
{
public class InputAccountPassword : Window
{
	[SerializeField]
	private Text passwordText;

	public override bool OnBackKey()
	{
		PlayBackKeySe();
		CloseWindow();
		return true;
	}

	public void OnDecided()
	{
		string text = passwordText.text;
		// The empty check comes first so that empty input gets its own message rather than the
		// too-short one.
		if (text.Length == 0)
		{
			SingletonMonoBehaviour<Controller>.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_2710"), null);
			return;
		}
		// For example, "abc" (3 characters) is rejected here, while "abcd" passes on to
		// registration.
		if (text.Length < 4)
		{
			SingletonMonoBehaviour<Controller>.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_2720"), null);
			return;
		}
		Darken.Instance.Push();
		global::QuateMex.LinkAuth.RegisterPasswordBackup(text, delegate(global::QuateMex.LinkPasswordBackupResult result, string userPassword, string generatedPassword)
		{
			// The darken is popped before any branch runs, so it is released on success and on
			// failure alike.
			Darken.Instance.Pop();
			if (result.IsSuccess)
			{
				CloseWindow();
				// This window closes first, then the result window is added and filled with the
				// two passwords the service returned.
				RegisteredAccountBackup registeredAccountBackup = SingletonMonoBehaviour<Controller>.Instance.AddWindow<RegisteredAccountBackup>(WindowType.AccountBackupRegistered, Layer.FrontBack, true);
				registeredAccountBackup.Setup(userPassword, generatedPassword);
			}
			else
			{
				switch (result.Code)
				{
				case global::QuateMex.LinkPasswordBackupResultCode.InvalidUserPasswordFormat:
					SingletonMonoBehaviour<Controller>.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_2730"), null);
					break;
				default:
					SingletonMonoBehaviour<Controller>.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_2740"), null);
					break;
				}
			}
		});
	}
}
}
