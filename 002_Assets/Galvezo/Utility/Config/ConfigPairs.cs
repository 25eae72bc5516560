/*
 * Serializable key-value pairs: an AdjustHandler.EventType with a token string, and a UrlType with
 * a url string. Neither struct prevents the same key from appearing in more than one entry.
 */
namespace Galvezo.Utility.Config
{
    [System.Serializable]
    public struct AdjustTokenPair
    {
        public AdjustHandler.EventType key;
        public string token;
    }

    [System.Serializable]
    public struct UrlSetting
    {
        public Galvezo.UI.WebView.UrlType type;
        public string url;
    }
}
