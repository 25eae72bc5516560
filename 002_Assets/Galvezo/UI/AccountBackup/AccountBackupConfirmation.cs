/*
 * Final step of restoring an account from a password backup. InputRestoreAccount opens this dialog
 * and passes in both passwords and itself. On confirm, the dialog darkens the screen and asks the
 * link service to restore the account. On success it logs in to the link server and then sends a
 * RestoreDeviceRequest with the session token and OS type. The Darken Push is matched by exactly
 * one Pop on every result path.
 */
using System;
using QuateMex;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.AccountBackup
{
public class AccountBackupConfirmation : Window
{
	private string userPassword;

	private string generatedPassword;

	/// <summary>
	/// The input window that opened this dialog; it is closed after a successful restore or an
	/// unexpected failure, but left open when the input is invalid so the user can retry.
	/// </summary>
	private Window window;

	public override bool OnBackKey()
	{
		PlayBackKeySe();
		CloseWindow();
		return true;
	}

	public void Setup(string userPassword, string generatedPassword, Window window)
	{
		this.userPassword = userPassword;
		this.generatedPassword = generatedPassword;
		this.window = window;
	}

	public void OnConfirm()
	{
		// Blocks input while the asynchronous restore runs; each branch below pops it exactly
		// once.
		Darken.Instance.Push();
		global::QuateMex.LinkAuth.RestoreWithPasswordBackup(userPassword, generatedPassword, delegate(global::QuateMex.LinkRestoreAccountResult result, string deviceToken)
		{
			switch (result.Code)
			{
			case global::QuateMex.LinkRestoreAccountResultCode.Success:
				// The success branch returns early, so the shared Pop and CloseWindow below never
				// run here; the innermost subscribe callback performs them once the device request
				// completes.
				global::QuateMex.LinkAuth.LoginToLinkServer(delegate(global::QuateMex.LinkLoginResult loginResult, string sessionToken)
				{
					RestoreDeviceRequest restoreDeviceRequest = new RestoreDeviceRequest();
					restoreDeviceRequest.LinkSessionToken = sessionToken;
					restoreDeviceRequest.OsType = Platform.OSType();
					restoreDeviceRequest.Send().Subscribe(delegate
					{
						SingletonMonoBehaviour<Controller>.Instance.ShowTextDialog(new MessageId("Msg_Common_2680"), null);
						window.CloseWindow();
						CloseWindow();
						Darken.Instance.Pop();
					});
				});
				return;
			// Both the Invalid and the default branch fall through to the shared Pop and
			// CloseWindow below.
			case global::QuateMex.LinkRestoreAccountResultCode.Invalid:
				SingletonMonoBehaviour<Controller>.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_2690"), null);
				break;
			default:
				SingletonMonoBehaviour<Controller>.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_2700"), null);
				window.CloseWindow();
				break;
			}
			Darken.Instance.Pop();
			CloseWindow();
		});
	}
}
}
