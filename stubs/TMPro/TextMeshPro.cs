// Stand-in for TMPro.TextMeshPro: the world-space text component; all its state lives in TMP_Text.
namespace TMPro
{
	public class TextMeshPro : TMP_Text
	{
	}
}
