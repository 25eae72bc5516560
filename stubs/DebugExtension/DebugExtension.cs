// Stand-in for the "Debug Extension" editor library: gizmo-style debug drawing, which draws nothing here.
using UnityEngine;

public static class DebugExtension
{
	public static void DrawCapsule(Vector3 start, Vector3 end, Color color, float radius = 1)
	{
	}
}
