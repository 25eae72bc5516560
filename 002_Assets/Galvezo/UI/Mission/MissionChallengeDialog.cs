/*
 * Popup dialog asking whether to take on a mission. SetUp shows the mission's description and
 * wires the challenge button to the given action, while cancel and the back key close the dialog.
 * Opening and closing run the base handlers through the popup animation helpers.
 */
namespace Galvezo.UI.Mission
{
  using UnityEngine;
  using UnityEngine.UI;

  public class MissionChallengeDialog : Window
  {
    [SerializeField]
    Button challengeButton;
    [SerializeField]
    Button cancelButton;

    [SerializeField]
    private SyncText missionDescription;

    public override void OnOpen()
    {
      cancelButton.onClick.AddListener( () => { CloseWindow(); } );
      this.PopupOpen( base.OnOpen );
    }

    public override void OnClose()
    {
      this.PopupClose( base.OnClose );
    }

    public override bool OnBackKey()
    {
      PlayBackKeySe();
      CloseWindow();
      return true;
    }

    public void SetUp(string missionId, System.Action onClickChallengeButton)
    {
      // A null action leaves the challenge button without a listener added here.
      if( onClickChallengeButton != null )
      {
        challengeButton.onClick.AddListener( () => { onClickChallengeButton(); } );
      }

      missionDescription.SyncDesc( missionId );

    }
  }


}
