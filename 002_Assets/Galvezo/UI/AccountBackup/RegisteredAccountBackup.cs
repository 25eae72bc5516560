/*
 * Shows the user password and the generated password after a successful backup registration, with
 * a button that copies the generated password to the clipboard.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.AccountBackup
{
public class RegisteredAccountBackup : Window
{
	[SerializeField]
	private Text userPasswordText;

	[SerializeField]
	private Text generatedPasswordText;

	[SerializeField]
	private Button copyButton;

	public override void OnOpen()
	{
		// Only the generated password is copied; the user password text is not.
		copyButton.onClick.AddListener(delegate
		{
			UniClipboard.SetText(generatedPasswordText.text);
		});
	}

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
}
}
