// Stand-in for UnityEngine IMGUI (GUILayout, GUILayoutOption, GUIStyle, GUIStyleState, FontStyle): styles keep their settings; nothing is drawn.
namespace UnityEngine
{
    public enum FontStyle
    {
        Bold = 1,
    }

    public sealed class GUILayoutOption
    {
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public FontStyle fontStyle { get; set; }
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
    }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
    }
}
