// Stand-in for UnityEngine.ColorUtility: HTML color strings to and from Color.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		// "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA", or one of Unity's color names.
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color();
			if (string.IsNullOrEmpty(htmlString)) return false;
			if (htmlString[0] != '#') return TryNamed(htmlString.ToLowerInvariant(), out color);
			string hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				string longHex = "";
				foreach (char ch in hex) longHex += new string(ch, 2);
				hex = longHex;
			}
			if (hex.Length != 6 && hex.Length != 8) return false;
			uint v;
			if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v)) return false;
			if (hex.Length == 6) v = (v << 8) | 0xFF;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}

		public static string ToHtmlStringRGB(Color color)
		{
			Color32 c = color;
			return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
		}

		static bool TryNamed(string name, out Color color)
		{
			uint rgb;
			switch (name)
			{
				case "red": rgb = 0xFF0000; break;
				case "cyan": case "aqua": rgb = 0x00FFFF; break;
				case "blue": rgb = 0x0000FF; break;
				case "darkblue": rgb = 0x0000A0; break;
				case "lightblue": rgb = 0xADD8E6; break;
				case "purple": rgb = 0x800080; break;
				case "yellow": rgb = 0xFFFF00; break;
				case "lime": rgb = 0x00FF00; break;
				case "fuchsia": case "magenta": rgb = 0xFF00FF; break;
				case "white": rgb = 0xFFFFFF; break;
				case "silver": rgb = 0xC0C0C0; break;
				case "grey": case "gray": rgb = 0x808080; break;
				case "black": rgb = 0x000000; break;
				case "orange": rgb = 0xFFA500; break;
				case "brown": rgb = 0xA52A2A; break;
				case "maroon": rgb = 0x800000; break;
				case "green": rgb = 0x008000; break;
				case "olive": rgb = 0x808000; break;
				case "navy": rgb = 0x000080; break;
				case "teal": rgb = 0x008080; break;
				default: color = new Color(); return false;
			}
			color = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
			return true;
		}
	}
}
