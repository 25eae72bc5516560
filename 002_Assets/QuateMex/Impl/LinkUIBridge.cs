/*
 * Abstract dialog bridge with two dialogs: an alert with a single confirming answer, and a confirm
 * dialog whose callback receives true for yes.
 */
namespace QuateMex.Impl
{
    /// <summary>
    /// LINK Commonのブリッジ共通クラス
    /// </summary>
    public abstract class LinkUIBridge
    {
        public abstract void ShowAlertDialog(string title, string message, ShowAlertDialogCallback callback);

        public abstract void ShowConfirmDialog(string title, string message, string yes, string no, int alertTextColor, ShowConfirmDialogCallback callback);

        public delegate void ShowAlertDialogCallback();
        public delegate void ShowConfirmDialogCallback(bool isYes);
    }
}
