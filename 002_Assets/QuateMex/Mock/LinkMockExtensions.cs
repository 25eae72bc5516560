/*
 * Converts strings to and from a form where null and empty differ. Null becomes an empty string,
 * an empty string becomes two quote characters, and anything else passes through unchanged.
 * UnescapeNull reverses this.
 */
namespace QuateMex.Mock
{
    public static class LinkMockExtensions
    {
        public static string EscapedNull { get { return EscapeNull(null); } }

        public static string EscapeNull(this string realValue)
        {
            if (realValue == null) return string.Empty;
            if (realValue == string.Empty) return "\"\"";
            return realValue;
        }

        public static string UnescapeNull(this string inspectorValue)
        {
            if (inspectorValue == null || inspectorValue == string.Empty) return null;
            if (inspectorValue == "\"\"") return string.Empty;
            return inspectorValue;
        }
    }
}
