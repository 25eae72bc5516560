namespace Galvezo.UI.WebView
{
    public enum UrlType
    {
        Information,
        Help,
        Tokusyo,
        Shikin,
        PurcaseLimit,
        Copyright,
        Terms,
        Privacy,
        Faq,
        PlayStore
    }
}
