/*
 * Five tutorial start points, numbered ShowBattleResult 0 to AfterTeamTutorial 4.
 */
namespace Galvezo.Models.Tutorial
{
    public enum TutorialStartTiming
    {
        ShowBattleResult,
        ShowQuestList,
        ShowLobbyAfterSkitQuest,
        AfterCastTutorialGasha,
        AfterTeamTutorial
    }
}
