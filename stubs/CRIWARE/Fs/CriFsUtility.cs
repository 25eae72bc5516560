// Stand-in for CriFsUtility and CriFsBindRequest (CRI File System): binding a local CPK finishes at once; the request's error tells when the file is not there.
using System.Collections;
using System.IO;
using UnityEngine;

public static class CriFsUtility
{
	public static CriFsBindRequest BindCpk(CriFsBinder targetBinder, string srcPath)
	{
		return new CriFsBindRequest(targetBinder.Bind(srcPath), File.Exists(srcPath) ? null : "Failed to bind CPK file: " + srcPath);
	}
}

public class CriFsBindRequest
{
	internal CriFsBindRequest(uint bindId, string error)
	{
		this.bindId = bindId;
		this.error = error;
	}

	public uint bindId { get; private set; }

	// null when the bind succeeded.
	public string error { get; private set; }

	public YieldInstruction WaitForDone(MonoBehaviour mb)
	{
		return mb.StartCoroutine(Done());
	}

	static IEnumerator Done()
	{
		yield break;
	}
}
