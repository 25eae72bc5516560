/*
 * Dialog bridge whose two methods both throw LinkException at once, so their callbacks never run.
 */
namespace QuateMex.Impl
{
    public class LinkUIDummyBridge : LinkUIBridge
    {
        public LinkUIDummyBridge() { }

        public override void ShowAlertDialog(string title, string message, LinkUIBridge.ShowAlertDialogCallback callback)
        {
            throw new LinkException("Not implemented.");
        }

        public override void ShowConfirmDialog(string title, string message, string yes, string no, int alertTextColor, LinkUIBridge.ShowConfirmDialogCallback callback)
        {
            throw new LinkException("Not implemented.");
        }
    }
}
