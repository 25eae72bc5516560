namespace Galvezo.Chat
{
    using Galvezo.UI;

    /// <summary>
    /// チャットから開くダイアログの基底
    /// クエスト終了時などに ChatController.CloseAllChatWindows でまとめて閉じる対象
    /// </summary>
    public abstract class ChatDialogWindowBase : Window
    {
    }
}
