/*
 * Maps a mission condition's type to the screen where the player can work on it.
 * ChallengeFunctionExists tells callers whether a type has a handler, and ChallengeByCondition
 * dispatches to that handler; both switch on the same nine types, so a type added to one must be
 * added to the other. Quest clear conditions are first checked for an existing, released quest
 * inside its schedule, and a failed check shows a message dialog without navigating. The other
 * handlers open a window through the Controller or chat singletons, or focus a lobby signboard.
 */
namespace Galvezo.UI.Mission {

  using System.Linq;
  using UnityEngine;

  using SolteRex;

  using Galvezo.Utility;
  using Galvezo.Models.Player;
  using Galvezo.Scene.Lobby.Signboard;
  using Galvezo.Chat;

  //　ミッション挑戦リンクランチャークラス
  public class MissionChallengeLauncher
  {

    /// <summary>
    /// 「挑戦する」ボタンに指定する処理が既定で定義されているかどうか
    /// </summary>
    /// <returns>false : 必ず画面の指定遷移を呼び出した後にメニューを遷移する</returns>
    public bool ChallengeFunctionExists(MissionConditionSetting condition)
    {
      // Returns true for exactly the types ChallengeByCondition handles; for any other type that
      // method does nothing.
      switch( condition.conditionType )
      {
        case MissionConditionType.QuestClear:    // クエストクリア
        case MissionConditionType.MultiPlay:   // マルチプレイ
        case MissionConditionType.UsingKanban:   // 看板を使用する
        case MissionConditionType.ReachingCharacterLevel:   // キャラクターレベルが指定レベルに達する
        case MissionConditionType.ReachingCharacterMarginalBreak: // キャラクターの限界突破段階が指定の値に達する
        case MissionConditionType.ReachingCharacterAwakenLevel: // キャラクターの覚醒段階が指定の段階に達する
        case MissionConditionType.ReachingSkillCardLevel: // スキルカードレベルが指定レベルに達する
        case MissionConditionType.ChallengeMasteryLevelUp: // 闘技場マスタリーレベルが１段階上昇する
        case MissionConditionType.JoinGroup: // グループに参加する
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// 対象の条件によって画面を遷移する
    /// </summary>
    public void ChallengeByCondition(MissionConditionSetting condition)
    {
      // Types outside the nine cases fall through with no navigation and no message.
      switch( condition.conditionType )
      {
        case MissionConditionType.QuestClear:    // クエストクリア
          ToChallengeQuestClear( condition );
          break;
        case MissionConditionType.MultiPlay:   // マルチプレイ
          ToChallengeMultiPlay();
          break;
        case MissionConditionType.UsingKanban:   // 看板を使用する
          ToChallengeUsingKanban();
          break;
        case MissionConditionType.ReachingCharacterLevel:   // キャラクターレベルが指定レベルに達する
          ToChallengeReachingCharacterLevel();
          break;
        case MissionConditionType.ReachingCharacterMarginalBreak: // キャラクターの限界突破段階が指定の値に達する
          ToChallengeReachingCharacterMarginalBreak();
          break;
        case MissionConditionType.ReachingCharacterAwakenLevel: // キャラクターの覚醒段階が指定の段階に達する
          ToChallengeReachingCharacterAwakenLevel();
          break;
        case MissionConditionType.ReachingSkillCardLevel: // スキルカードレベルが指定レベルに達する
          ToChallengeReachingSkillCardLevel();
          break;
        case MissionConditionType.ChallengeMasteryLevelUp: // 闘技場マスタリーレベルが１段階上昇する
          ToChallengeChallengeMasteryLevelUp();
          break;
        case MissionConditionType.JoinGroup: // グループに参加する
          ToChallengeJoinGroup();
          break;
      }
    }



    /// <summary>
    /// クエストが挑戦可能期間かどうか
    /// </summary>
    private bool CheckQuestDurationPeriod(QuestID questId)
    {
      // questMaster is read without a null check, so this must run only after the quest was found,
      // as ToChallengeQuestClear ensures.
      var questMaster = Locator.Instance.Quest.GetOrDefault( questId );
      var schedules = Locator.Instance.Quest.GetOrDefaultQuestSchedule( questMaster.chapterId );
      // A chapter with no schedules counts as always open.
      if( !schedules.Any() )
      {
        return true;
      }

      var now = TimeSynchronizer.Now;

      // Open means at least one schedule contains today's date and also matches the current time
      // of day and weekday; for example, a schedule dated for now but limited to other weekdays
      // yields false.
      var yearSeasons = schedules.Where( x => x.IsInSeasonDate( now ) );
      if( yearSeasons.Any( x => x.IsInSeasonTime( now ) && x.IsInSeasonDayOfWeek( now.DayOfWeek ) ) )
      {
        return true;
      }

      return false;
    }



    /// <summary>
    /// クエストクリア条件
    /// </summary>
    private void ToChallengeQuestClear(MissionConditionSetting condition)
    {
      // The cast throws if the setting for a QuestClear type is not a ConditionQuestClear.
      var conditionQuestClear = (ConditionQuestClear)condition;
      var questId             = conditionQuestClear.questId;
      // Without a quest id the checks are skipped and the quest selection opens directly.
      if( questId != null )
      {
        // Checks run in order: missing quest, not released, outside its schedule; the first
        // failure shows its own message and returns before the quest selection opens.
        if( Locator.Instance.Quest.GetOrDefault( questId ) == null )
        {
          SingletonMonoBehaviour<Controller>.Instance.ShowSimpleDialog( new MessageId("Msg_Mission_0220") );
          return;
        }

        if( !Player.Instance.QuestProgress.IsRelease( questId ) )
        {
          SingletonMonoBehaviour<Controller>.Instance.ShowSimpleDialog( new MessageId("Msg_Mission_0230") );
          return;
        }

        if( !CheckQuestDurationPeriod( questId ) )
        {
          SingletonMonoBehaviour<Controller>.Instance.ShowSimpleDialog( new MessageId("Msg_Mission_0240") );
          return;
        }
      }
      SingletonMonoBehaviour<Controller>.Instance.OpenQuestSelectWindow();
    }

    /// <summary>
    /// マルチプレイ条件
    /// </summary>
    private void ToChallengeMultiPlay()
    {
      SingletonMonoBehaviour<Controller>.Instance.OpenQuestSelectWindow();
    }

    /// <summary>
    /// 看板を使用する条件
    /// </summary>
    private void ToChallengeUsingKanban()
    {
      // Expects a GameObject named SceneController that holds the lobby controller; joinables is a
      // lazy query, so each FirstOrDefault below enumerates the signboard list again.
      var lobby = GameObject.Find( "SceneController" ).GetComponent<Galvezo.Scene.Lobby.Controller>();
      var joinables = lobby.GetInvitationSignboardList()
        .Where( i => i.IsJoinable() );

      var activeObject = joinables.FirstOrDefault( i => i.gameObject.activeInHierarchy );
      var unActiveObject = joinables.FirstOrDefault( i => !i.gameObject.activeInHierarchy );

      // A joinable signboard that is active in the hierarchy is focused first, otherwise an
      // inactive one; with no joinable signboard nothing happens.
      if( activeObject )
      {
        activeObject.SetFocus();
      }
      else if( unActiveObject )
      {
        unActiveObject.SetFocus();
      }
    }

    /// <summary>
    /// キャラクターレベル条件
    /// </summary>
    private void ToChallengeReachingCharacterLevel()
    {
      SingletonMonoBehaviour<Controller>.Instance.OpenCharacterStrengtheningWindow();
    }

    /// <summary>
    /// キャラクター限界突破条件
    /// </summary>
    private void ToChallengeReachingCharacterMarginalBreak()
    {
      // Limit break uses the same strengthening window as character level, while awaken level
      // opens the piece window instead.
      SingletonMonoBehaviour<Controller>.Instance.OpenCharacterStrengtheningWindow();
    }

    /// <summary>
    /// キャラクター覚醒条件
    /// </summary>
    private void ToChallengeReachingCharacterAwakenLevel()
    {
      SingletonMonoBehaviour<Controller>.Instance.OpenCharacterPieceWindow();
    }

    /// <summary>
    /// スキルカードレベル条件
    /// </summary>
    private void ToChallengeReachingSkillCardLevel()
    {
      SingletonMonoBehaviour<Controller>.Instance.OpenSkillCardStrengtheingWindow();
    }

    /// <summary>
    /// 闘技場マスタリーレベル条件
    /// </summary>
    private void ToChallengeChallengeMasteryLevelUp()
    {
      // Arena mastery level shares the skill card strengthening window.
      SingletonMonoBehaviour<Controller>.Instance.OpenSkillCardStrengtheingWindow();
    }

    /// <summary>
    /// グループに参加する条件
    /// </summary>
    private void ToChallengeJoinGroup()
    {
      ChatController.Instance.Window.OpenGroupSearchWindow();
    }


  }
}
