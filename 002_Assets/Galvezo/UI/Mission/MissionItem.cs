/*
 * List row for one mission. SetUp fills the reward icon, frame, time limit, progress gauge,
 * buttons and title from the given values, then keeps the end time so that Update can redraw the
 * countdown every frame. Reaching the progress end point switches the frame, the progress label
 * and the button to their completed forms. The go and receive buttons run the caller's actions,
 * and a long tap on the reward icon is forwarded to the caller.
 */
namespace Galvezo.UI.Mission {

  using UnityEngine;
  using UnityEngine.UI;

  using SolteRex;

  using Galvezo.Icon;
  using Galvezo.Utility;

  using MsgIdMission = SolteRex.MessageId;

  /// <summary>
  /// ミッション・アイテムUI。
  /// </summary>
  public class MissionItem : MonoBehaviour
  {
    /* ########## ########## ########## ########## */

    /* 各要素 */
    public enum ButtonType
    {
      None,
      Go,
      Recieve,
    }
    /* 各インスタンス */
    [SerializeField]
    // UI Asset
    private BooleanMultiSpriteImage frameImage;

    [SerializeField]
    // 報酬アイコン部の設定
    private RewardIcon rewardIcon;

    [SerializeField]
    // タイムリミット部　親UI
    private Transform timeLimitParent;

    [SerializeField]
    // タイムリミット部　"**時間" or "**日間" のテキスト部分（タイムリミット前）
    private Transform timeLimitLabelParentDefault;

    [SerializeField]
    // タイムリミット部　"**時間" or "**日間" のテキスト部分（タイムリミット後）
    private Transform timeLimitLabelParentEnd;

    [SerializeField]
    // タイムリミット部　タイムリミットまで後　"**日間"
    private SyncText timeLimitTextDay;

    [SerializeField]
    // タイムリミット部　タイムリミットまで後　"**:**"
    private SyncText timeLimitTextTime;

    [SerializeField]
    // 進捗状況部　パーセント分のゲージ部
    private RectTransform progressGaugeTrans;

    [SerializeField]
    // 進捗状況部（タイムリミット前のテキスト）
    private SyncText progressLabelDefault;

    [SerializeField]
    // 進捗状況部（タイムリミット後のテキスト）
    private SyncText progressLabelComplete;

    [SerializeField]
    // 進捗状況部　挑戦へ行くボタン
    private Button goButton;

    [SerializeField]
    // 進捗状況部　報酬受け取るボタン
    private Button recieveButton;

    [SerializeField]
    // ミッション名
    private SyncText missionTitle;

    // タイムリミットの文言
    private static readonly MsgIdMission timeLimitFormatDay = new MsgIdMission( "Msg_Mission_0100" );
    private static readonly MsgIdMission timeLimitFormatTime = new MsgIdMission( "Msg_Mission_0110" );
    // タイムリミット終了後の文言
    private static readonly MsgIdMission progressLabelFormat = new MsgIdMission( "Msg_Mission_0120" );
    // 保持している、タイムリミット（クリア済みの場合はnull）
    private System.DateTime? endTime;

    /* ########## ########## ########## ########## */

    private void Update()
    {
      // A null end time means there is no countdown, so the row is not redrawn; the value comes
      // from the last SetUp call.
      if( endTime != null )
      {
        SetTimeLimit( endTime );
      }
    }

    /// <summary>
    /// 使用フォーマットを設定する
    /// </summary>
    private void SetFrame(bool isComplete)
    {
      frameImage.Flag = isComplete;
    }

    /// <summary>
    /// タイムリミット存在有無、文言を設定する。
    /// </summary>
    private void SetTimeLimit(System.DateTime? endTime)
    {
      // タイムリミットの表示/非表示
      timeLimitParent.gameObject.SetActive( endTime != null );
      if( endTime == null )
      {
        // 以下終了時刻が存在しない場合は実行しない
        return;
      }

      // 日数で表示を切り替える
      var span = ( (System.DateTime)endTime - TimeSynchronizer.Now );
      // At least one whole day left shows only the day text, otherwise the hours and minutes text;
      // for example, 1 day 3 hours shows the day form with 1, while 5 hours 7 minutes shows 05 and
      // 07.
      bool dayFlag = span.Days >= 1;
      timeLimitTextDay.gameObject.SetActive( dayFlag );
      timeLimitTextTime.gameObject.SetActive( !dayFlag );

      // 文言構成 : %d時間 / %d:%d ( 残りX日)
      timeLimitTextDay.SyncFormat( timeLimitFormatDay, span.Days );
      // Both texts are refreshed on every call even though only one is active, so switching
      // between them needs no extra step.
      timeLimitTextTime.SyncFormat( timeLimitFormatTime, span.Hours.ToString("00"), span.Minutes.ToString("00") );

      // タイムリミット前/後で 残り時間X日間/X時間を表示切替わり
      timeLimitLabelParentDefault.gameObject.SetActive( span.TotalSeconds > 0 );
      // Once the end time is reached, with zero or negative seconds remaining, the end label
      // replaces the default one.
      timeLimitLabelParentEnd.gameObject.SetActive( span.TotalSeconds <= 0 );
    }

    /// <summary>
    /// 進捗を設定する。
    /// </summary>
    private void SetProgress(int currentPsrogress, int endPointOfProgress)
    {
      // ゲージのスケール値を算出
      float scale = ( endPointOfProgress <= 0 ? 1f : (float)currentPsrogress / (float)endPointOfProgress );
      // A non-positive end point counts as a full gauge; otherwise the x scale is the ratio, for
      // example 3 of 5 gives 0.6.
      progressGaugeTrans.localScale = new Vector3( scale, 1f, 1f );

      // ゴールした際の文言処理
      bool complete = currentPsrogress >= endPointOfProgress;
      // complete uses the same test as achieve in SetUp, so the progress label and the button
      // switch together.
      progressLabelDefault.gameObject.SetActive( !complete );
      progressLabelComplete.gameObject.SetActive( complete );

      // 文言構成 : (%d/%d)
      progressLabelDefault.SyncFormat( progressLabelFormat, currentPsrogress, endPointOfProgress );
    }

    /// <summary>
    /// ボタン文言を設定する。
    /// </summary>
    private void SetButton(ButtonType buttonType, System.Action onClickGoButton, System.Action onClickRecieveButton)
    {
      // SetUp passes Recieve once progress reaches the end point, otherwise Go when a go action is
      // given, else None; for example, 2 of 5 with no go action hides both buttons.
      goButton.gameObject.SetActive( buttonType == ButtonType.Go );
      recieveButton.gameObject.SetActive( buttonType == ButtonType.Recieve );

      // Listeners are cleared before adding, so a reused row does not keep actions added by an
      // earlier SetUp.
      goButton.onClick.RemoveAllListeners();
      if( onClickGoButton != null )
      {
        goButton.onClick.AddListener( () => { onClickGoButton(); } );
      }

      recieveButton.onClick.RemoveAllListeners();
      if( onClickRecieveButton != null )
      {
        recieveButton.onClick.AddListener( () => { onClickRecieveButton(); } );
      }
    }

    /// <summary>
    /// ミッション名
    /// </summary>
    private void SetUpMissionTitle(string missionId)
    {
      missionTitle.SyncName( missionId );
    }


    /* ########## ########## ########## ########## */

    /// <summary>
    /// UI設定
    /// </summary>
    ///   ? はnull許容
    public void SetUp(
      string missionId,               // ミッションID
      int currentPsrogress,           // ミッションの現在進捗
      int endPointOfProgress,         // ミッションの最大進捗
      RewardSetting reward,           // 報酬
      System.DateTime? endTime,       // ？ミッションの終了予定時刻
      System.Action onClickGoButton,  // ？進捗状況部　挑戦へ行くボタン
      System.Action onClickRecieveButton, // ？進捗状況部　報酬受け取るボタン
      System.Action<SolteRex.RewardType, RewardID, int> onLongTapRewardIcon
    )
    {
      // 1. フォーマット設定
      // 2. 報酬アイコン設定
      // 3. 進捗ゲージ設定
      // (ミッションの条件を満しているかどうか判断する)

      // 報酬獲得済みかどうか
      bool achieve = currentPsrogress >= endPointOfProgress;

      // 報酬
      rewardIcon.Set( reward, true );
      rewardIcon.OnLongTap += onLongTapRewardIcon;

      // 使用フォーマット
      SetFrame( achieve );

      // タイムリミット
      SetTimeLimit( endTime );

      // 進捗
      SetProgress( currentPsrogress, endPointOfProgress );

      // ボタン文言
      SetButton(
        achieve ? ButtonType.Recieve : ( onClickGoButton != null ? ButtonType.Go : ButtonType.None ),
        onClickGoButton,
        onClickRecieveButton
      );

      // ミッション文言
      SetUpMissionTitle( missionId );

      // Stored after the first SetTimeLimit call, so Update redraws the countdown only from the
      // next frame on.
      this.endTime = endTime;
    }

  }
}
