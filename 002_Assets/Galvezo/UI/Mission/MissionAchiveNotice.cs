/*
 * Slide-in notice for an achieved mission. On open it places itself 286 units to the right, eases
 * to x 0, waits, eases back out and then closes itself. It updates the player's achieved-mission
 * count at once rather than after the animation.
 */
namespace Galvezo.UI.Mission
{
  using Galvezo.Models.Player;
  using UnityEngine;
  using UnityEngine.UI;

  public class MissionAchiveNotice : Window
  {
    [SerializeField]
    LeanTweenType inTweenType;
    [SerializeField]
    LeanTweenType outTweenType;
    [SerializeField]
    float inTime = 0.8f;
    [SerializeField]
    float outTime = 0.5f;
    [SerializeField]
    float keepTime;

    public override void OnOpen()
    {
      float slideWidth = 286f;

      var myRect = GetComponent<RectTransform>();
      myRect.anchoredPosition = Vector2.right * slideWidth;

      LeanTween.moveX(myRect, 0f, inTime)
        .setEase(inTweenType)
        .setOnComplete
        (
          () =>
          {
            // Runs only after the slide-in finishes; with the default times the notice is fully
            // shown after 0.8 s, stays for keepTime, then slides out over 0.5 s.
            LeanTween.moveX( myRect, slideWidth, outTime )
            .setEase( outTweenType )
            .setDelay( keepTime )
            .setOnComplete( () => { CloseWindow(); } );
          }
        );

      Player.Instance.MissionAchievedCount.UpdateAchieveCount();
    }
  }
}
