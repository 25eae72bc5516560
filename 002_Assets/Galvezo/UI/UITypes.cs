/*
 * UI enums and small contracts. Layer and FadeMask set explicit values, while the other enums
 * number from 0 by position. ICardHolder and ICharacterHolder each expose one read-only RPC model.
 * IRecycleLayoutElement sets new data and a new anchored position through separate calls.
 */
namespace Galvezo.UI
{
    /// <summary>
    /// Normal is 0 and the default.
    /// </summary>
    public enum CreateType
    {
        Normal,
        DontDestroyInScene,
        DontDestroy
    }

    public enum FadeMask
    {
        /// <summary>
        /// None is -1, so a default FadeMask, value 0, is Horizontal, not None.
        /// </summary>
        None = -1,
        Horizontal = 0,
        Spherical = 1
    }

    internal interface ICardHolder
    {
        Galvezo.Network.Rpc.SkillCard Card { get; }
    }

    internal interface ICharacterHolder
    {
        Galvezo.Network.Rpc.Character Character { get; }
    }

    /// <summary>
    /// UpdateParameter takes the element's typed data, and SetAnchoredPosition takes a Vector2.
    /// </summary>
    public interface IRecycleLayoutElement<T>
    {
        void UpdateParameter(T param);
        void SetAnchoredPosition(UnityEngine.Vector2 pos);
    }

    /// <summary>
    /// Values start at 10 and rise by one, so default(Layer) is 0 and matches no member; Back 10 is
    /// lowest and Front 14 highest.
    /// </summary>
    public enum Layer
    {
        Back = 10,
        BackFront = 11,
        Chat = 12,
        FrontBack = 13,
        Front = 14
    }

    /// <summary>
    /// Seven sort keys, Rarity 0 to Defense 6; Rarity is the default.
    /// </summary>
    public enum SortType
    {
        Rarity,
        Obtain,
        Level,
        Hp,
        Ap,
        Attack,
        Defense
    }

    /// <summary>
    /// 105 members: Unknown is 0 and the default, and the rest follow in case-insensitive
    /// alphabetical order up to WebViewWindow 104. Inserting a member in that order renumbers every
    /// member after it.
    /// </summary>
    public enum WindowType
    {
        Unknown,
        AccountBackupCaution,
        AccountBackupConfirmation,
        AccountBackupRegistered,
        AccountPassword,
        AccountRestored,
        ActiveGokuiDetailPopup,
        BattleFailed,
        BattleInformation,
        BattleSkit,
        BattleUI,
        CharacterDirection,
        CharacterLimitBreakDirection,
        CharacterLimitBreaker,
        CharacterStrengthener,
        CharacterStrengthening,
        ChatCommonConfirm,
        ChatCommonConfirmDenial,
        ChatCommonConfirmNegative,
        ChatMemberAddList,
        ChatMemberInformation,
        ChatNotesDialog,
        ChatNoticeDialog,
        ChatNotification,
        ChatRoomCreate,
        ChatRoomList,
        ChatRoomSearch,
        ChatRoomSetting,
        ChatWindow,
        Deck,
        DeckCharacterList,
        DefaultMenuWindow,
        DetailCard,
        DetailCharacter,
        DetailItem,
        DetailOtherPlayer,
        DetailOwnPlayer,
        Dialog,
        DialogError,
        DialogForced,
        DialogNameConfirm,
        DialogNameInput,
        DialogSimple,
        DialogTextInput,
        EventQuestInformation,
        FilterDialog,
        Footer,
        GashaCastDialog,
        GashaCharacterReleaseDirectionWindow,
        GashaDirectionWindow,
        GashaMainWindow,
        GashaResultWindow,
        GokuiDetailWindow,
        GStoneDetail,
        Header,
        HeaderMenu,
        LobbySkit,
        MemberList,
        Menu,
        MissionAchiveNotice,
        MissionChallengeDialog,
        MissionWindow,
        OptionWindow,
        ParcelDetail,
        ParcelReceive,
        PieceAwakenConfirmation,
        PieceCharacterAwakenDirection,
        PieceCharacterReleaseDirection,
        PieceManageWindow,
        Post,
        Purchase,
        PurchaseAgeChecking,
        PurchaseHistory,
        PurchaseParentalConsenting,
        PvPMain,
        PvPReady,
        QuestCategory,
        QuestChapterEvent,
        QuestChapterMain,
        QuestChapterMemory,
        QuestController,
        QuestDetailBattle,
        QuestDetailSkit,
        QuestEpisode,
        QuestInformation,
        QuestReward,
        QuestSelect,
        RecieveRewardPopup,
        Result,
        ResultVictoryDirection,
        ReviewGuidance,
        SkillCardDirection,
        SkillCardEquipment,
        SkillCardStrengtheing,
        SkillCardStrengtheningConfirmation,
        SkitWindow,
        SortWindow,
        StampWindow,
        SupportOtherWindow,
        SupportWindow,
        TeamSelectDialog,
        TermsOfServiceDialog,
        TitleWindow,
        TutorialPlayerWindow,
        UiPointing,
        WebViewWindow
    }
}
