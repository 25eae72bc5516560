/*
 * Two key enums. ClientSaveDataKey has 17 members, CacheServerHost 0 to Reviewed 16.
 * SceneSharedKey has 16 members, ServerAddresses 0 to DisconnectedFromQuest 15. Both declare
 * SessionToken, but as separate types with values 15 and 1, so one cannot stand in for the other
 * without a cast.
 */
namespace Galvezo.Utility
{
    public enum ClientSaveDataKey
    {
        CacheServerHost,
        CacheServerPort,
        ApiServerHost,
        ApiServerPort,
        AssetBundleHost,
        AssetBundlePort,
        UserName,
        LastLoginDateTime,
        LastPlayedQuests,
        DeckCharacterListSortParam,
        StrengthCharacterListSortParam,
        EquipCardListSortParam,
        StrengthCardListSortParam,
        AutoMode,
        UseTeamIndex,
        SessionToken,
        Reviewed
    }

    /// <summary>
    /// RealTimeServerAuthToken, RealTimeServerAdress and RealTimeServerPort are 11 to 13.
    /// </summary>
    public enum SceneSharedKey
    {
        ServerAddresses,
        SessionToken,
        MasterVersion,
        SelectingQuestID,
        SelectingStageInstanceID,
        PrivateQuest,
        UsedSignboard,
        OpenQuestSelect,
        DebugCharacterReset,
        TutorialSkip,
        DisplayMissionAchievedNotice,
        RealTimeServerAuthToken,
        RealTimeServerAdress,
        RealTimeServerPort,
        FinishedJoiningQuest,
        DisconnectedFromQuest
    }
}
