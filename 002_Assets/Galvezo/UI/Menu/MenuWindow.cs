/*
 * Menu window whose button handlers each open another window through the shared Controller
 * singleton: a player profile filled from the Player singleton, web view pages for help and
 * contact, an account backup caution that leads on to the password window, and a support window.
 * Opening and closing only defer to the base window.
 */
namespace Galvezo.UI.Menu {

  using UnityEngine;
  using UnityEngine.UI;

  using SolteRex;

  using Galvezo;
  using Galvezo.UI;
  using Galvezo.Utility;
  using Galvezo.UI.WebView;
  using Galvezo.UI.AccountBackup;

  /// <summary>
  /// メニューウィンドウ
  /// </summary>
  public class MenuWindow : Window
  {
    public override void OnOpen()
    {
      base.OnOpen();
    }

    public override void OnClose()
    {
      base.OnClose();
    }

    /// <summary>
    /// Reports the back key as handled without closing the window or playing a sound.
    /// </summary>
    public override bool OnBackKey()
    {
      return true;
    }

    //プレイヤー情報ウィンドウを開く
    public void OnClickPlayerInfo()
    {
      var detail = SingletonMonoBehaviour<Controller>.Instance.AddWindow<OwnPlayerProfile>( WindowType.DetailOwnPlayer, Layer.FrontBack, true );
      string code = Galvezo.Models.Player.Player.Instance.AccountCode;
      string name = Galvezo.Models.Player.Player.Instance.PlayerName.Value;
      detail.Setup( code, name );
    }

    //ヘルプ
    public void OnClickHelp()
    {
      var window = SingletonMonoBehaviour<Controller>.Instance.ShowWebViewWindow();
      window.LoadURL( UrlType.Help );
    }

    //引き継ぎ
    public void OnClickSuccession()
    {
      var adaptive    = SingletonMonoBehaviour<Controller>.Instance.AddWindow<AccountBackupCaution>( WindowType.AccountBackupCaution, Layer.FrontBack, true );
      // The password window is not opened here; the caution window receives a callback that opens
      // it, so it appears only when that window invokes the callback.
      adaptive.Setup( () => SingletonMonoBehaviour<Controller>.Instance.AddWindow( WindowType.AccountPassword, Layer.FrontBack, true ) );
    }

    //支援元
    public void OnClickOther()
    {
      var support      = SingletonMonoBehaviour<Controller>.Instance.AddWindow<SupportOthersWindow>( WindowType.SupportOtherWindow, Layer.FrontBack, true );

    }

    //お問い合わせ
    public void OnClickContact()
    {
      var window = SingletonMonoBehaviour<Controller>.Instance.ShowWebViewWindow();
      window.LoadURL( UrlType.Faq );
    }

  }
}
