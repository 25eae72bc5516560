// Stand-in for CriWare (CRIWARE Unity plugin): the folder where installed sound and movie data are kept, the player's temporary cache folder as on a desktop player.
using UnityEngine;

public static class CriWare
{
	public static string installTargetPath
	{
		get { return Application.temporaryCachePath; }
	}
}
