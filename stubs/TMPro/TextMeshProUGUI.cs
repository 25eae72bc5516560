// Stand-in for TMPro.TextMeshProUGUI: the UI (canvas) text component; all its state lives in TMP_Text.
namespace TMPro
{
	public class TextMeshProUGUI : TMP_Text
	{
	}
}
