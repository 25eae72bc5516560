// Stand-in for CriAtomExAcb (CRI ADX2): a loaded cue sheet holding its cue names. The stand-in's .acb file is UTF-8 text, one cue name per line; the .awb is not read.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CriAtomExAcb
{
	CriAtomEx.CueInfo[] m_Cues;

	CriAtomExAcb(CriAtomEx.CueInfo[] cues)
	{
		m_Cues = cues;
	}

	// null (and an error in the log) when the file cannot be read, as the real loader does.
	public static CriAtomExAcb LoadAcbFile(CriFsBinder binder, string acbPath, string awbPath)
	{
		// binder and awbPath go unused, unlike the real loader.
		if (!File.Exists(acbPath))
		{
			Debug.LogError("[CRIWARE] Failed to load ACB file: " + acbPath);
			return null;
		}
		var cues = new List<CriAtomEx.CueInfo>();
		foreach (var line in File.ReadAllLines(acbPath))
		{
			var name = line.Trim();
			if (name.Length > 0) cues.Add(new CriAtomEx.CueInfo { name = name });
		}
		return new CriAtomExAcb(cues.ToArray());
	}

	public CriAtomEx.CueInfo[] GetCueInfoList()
	{
		return (CriAtomEx.CueInfo[])m_Cues.Clone();
	}

	public void Dispose()
	{
		m_Cues = new CriAtomEx.CueInfo[0];
	}
}
