// Stand-in for UnityEngine.Screen: a landscape phone screen of 1334 x 750 pixels with no notch (the safe area is the whole screen).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1334; }
        }

        public static int height
        {
            get { return 750; }
        }

        public static Rect safeArea
        {
            get { return new Rect(0, 0, width, height); }
        }
    }
}
