/*
 * Dialog shown when a battle is lost; it offers only a leave action, which the owner supplies
 * through RegisterEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Battle
{
internal class BattleFailedConfirmation : Window
{
    [SerializeField]
    private Button leaveButton;

    /// <summary>
    /// Starts as an empty delegate, so pressing leave before RegisterEvent does not throw.
    /// </summary>
    private Action onLeave = delegate
    {
    };

    public override void OnOpen()
    {
        base.OnOpen();
        this.leaveButton.onClick.AddListener(delegate
        {
            this.onLeave();
        });
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    /// <summary>
    /// Returns true without closing, so the back key is consumed and the dialog stays open until
    /// leave is pressed.
    /// </summary>
    public override bool OnBackKey()
    {
        return true;
    }

    public void RegisterEvent(Action onLeave)
    {
        this.onLeave = onLeave;
    }
}
}
