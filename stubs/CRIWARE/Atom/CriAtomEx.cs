// Stand-in for CriAtomEx (CRI ADX2): the resume modes, the cue information of an ACB, and the registered ACF (kept as its path; nothing is read from it).
public static class CriAtomEx
{
	public enum ResumeMode
	{
		AllPlayback = 0,
		PausedPlayback = 1,
		PreparedPlayback = 2,
	}

	public struct CueInfo
	{
		public string name;
	}

	internal static string s_AcfPath;

	/// <summary>
	/// The binder is ignored here, unlike the real call.
	/// </summary>
	public static void RegisterAcf(CriFsBinder binder, string acfPath)
	{
		s_AcfPath = acfPath;
	}

	public static void UnregisterAcf()
	{
		s_AcfPath = null;
	}
}
