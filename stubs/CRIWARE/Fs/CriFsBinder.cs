// Stand-in for CriFsBinder (CRI File System): a binder that keeps the CPK files bound to it by bind id; the files are local and are not opened.
using System.Collections.Generic;

public class CriFsBinder
{
	static readonly Dictionary<uint, string> s_Bound = new Dictionary<uint, string>();
	static uint s_LastId;

	readonly List<uint> m_BindIds = new List<uint>();

	public CriFsBinder()
	{
	}

	internal uint Bind(string path)
	{
		if (++s_LastId == 0) s_LastId = 1;
		s_Bound[s_LastId] = path;
		m_BindIds.Add(s_LastId);
		return s_LastId;
	}

	public static void Unbind(uint bindId)
	{
		s_Bound.Remove(bindId);
	}

	public void Dispose()
	{
		foreach (var bindId in m_BindIds) Unbind(bindId);
		m_BindIds.Clear();
	}
}
