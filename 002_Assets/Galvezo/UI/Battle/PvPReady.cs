/*
 * A pre-match window whose logout button, once Regist is called, reports LogoutReason.CANCEL to
 * the callback; each Regist call adds another listener.
 */
using System;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;


namespace Galvezo.UI.Battle
{
  public class PvPReady : Window
  {
    [SerializeField]
    private UnityEngine.UI.Button logoutButton = null;

    public override void OnOpen()
    {
      base.OnOpen();
    }

    public void Regist(Action<LogoutReason> onLogout)
    {
      logoutButton.onClick.AddListener(() => {
        onLogout(LogoutReason.CANCEL);
      });
    }
  }
}
