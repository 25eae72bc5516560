// Stand-in for TMPro.TextAlignmentOptions: the alignment values the game sets (TMP's own numbers), plus TopLeft, TMP's default.
namespace TMPro
{
	public enum TextAlignmentOptions
	{
		TopLeft = 257,
		Center = 514,
	}
}
