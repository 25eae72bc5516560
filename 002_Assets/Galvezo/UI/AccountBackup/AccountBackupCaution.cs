/*
 * Confirmation dialog that runs a caller-supplied action when OK is pressed and then closes
 * itself; the back key closes it without running the action.
 */
using System;
using UnityEngine;

namespace Galvezo.UI.AccountBackup
{
public class AccountBackupCaution : Window
{
    private Action onClick;

    public override bool OnBackKey()
    {
        this.PlayBackKeySe();
        this.CloseWindow();
        return true;
    }

    public void Setup(Action onClick)
    {
        this.onClick = onClick;
    }

    /// <summary>
    /// Setup must have been called before OK is pressed, because the stored action is invoked with
    /// no null check; it runs before the window closes.
    /// </summary>
    public void OnClickOK()
    {
        this.onClick();
        this.CloseWindow();
    }
}
}
