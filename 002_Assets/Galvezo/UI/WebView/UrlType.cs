/*
 * Fifteen URL kinds, numbered Information 0 to giftcode_search 14; some names are lowercase with
 * underscores and are used as written.
 */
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
        PlayStore,
        creale,
        contact_us,
        license,
        episode,
        giftcode_search
    }
}
