// Stand-in for UnityEngine.RectTransformUtility: screen/world conversions as plain geometry (overlay canvases: world xy is screen pixels).
namespace UnityEngine
{
	public sealed class RectTransformUtility
	{
		RectTransformUtility() { }

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null)
				return new Vector2(worldPoint.x, worldPoint.y);
			var p = cam.WorldToScreenPoint(worldPoint);
			return new Vector2(p.x, p.y);
		}

		// Used by GraphicRaycaster: is the screen point inside the rect (screen-space overlay, no camera).
		internal static bool ContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			if (rect == null)
				return false;
			var local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			var r = rect.rect;
			return local.x >= r.x && local.x <= r.x + r.width && local.y >= r.y && local.y <= r.y + r.height;
		}
	}
}
