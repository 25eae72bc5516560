// Stand-in for UniClipboard (the UniClipboard library): the device clipboard, here a text kept in the process.
public class UniClipboard
{
	internal static string s_Text = "";

	public static void SetText(string str)
	{
		s_Text = str;
	}
}
