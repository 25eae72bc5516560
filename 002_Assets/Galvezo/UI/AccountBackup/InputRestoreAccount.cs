/*
 * Input form where the user enters a user password and a generated password to restore an account.
 * Setup can prefill both fields. OnDecided checks that neither field is empty and then opens
 * AccountBackupConfirmation, which does the actual restore and can later close this form.
 */
using QuateMex;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.AccountBackup
{
public class InputRestoreAccount : Window
{
	[SerializeField]
	private Text userPasswordText;

	[SerializeField]
	private Text generatedPasswordText;

	public override bool OnBackKey()
	{
		PlayBackKeySe();
		CloseWindow();
		return true;
	}

	public void Setup(string userPassword, string generatedPassword)
	{
		userPasswordText.text = userPassword;
		generatedPasswordText.text = generatedPassword;
	}

	public void OnDecided()
	{
		string text = userPasswordText.text;
		string text2 = generatedPasswordText.text;
		// The generated password is checked before the user password, so when both are empty only
		// the generated-password error is shown.
		if (text2.Length == 0)
		{
			SingletonMonoBehaviour<Controller>.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_2750"), null);
		}
		else if (text.Length == 0)
		{
			SingletonMonoBehaviour<Controller>.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_2710"), null);
		}
		else
		{
			AccountBackupConfirmation accountBackupConfirmation = SingletonMonoBehaviour<Controller>.Instance.AddWindow<AccountBackupConfirmation>(WindowType.AccountBackupConfirmation, Layer.FrontBack, true);
			// Passing this window lets the confirmation dialog close the input form once the
			// restore finishes.
			accountBackupConfirmation.Setup(text, text2, this);
		}
	}
}
}
