// Stand-in for UnityEngine.UI.GraphicRaycaster: finds the raycast-target Graphics of its Canvas under a screen point (overlay geometry).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : UIBehaviour
	{
		internal static readonly List<GraphicRaycaster> active = new List<GraphicRaycaster>();

		protected override void OnEnable()
		{
			base.OnEnable();
			active.Add(this);
		}

		protected override void OnDisable()
		{
			active.Remove(this);
			base.OnDisable();
		}

		internal void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			var canvas = GetComponent<Canvas>();
			if (canvas == null)
				return;
			var graphics = GetComponentsInChildren<Graphic>();
			for (var i = 0; i < graphics.Length; i++)
			{
				var graphic = graphics[i];
				if (graphic == null || !graphic.IsActive() || !graphic.raycastTarget)
					continue;
				if (!RectTransformUtility.ContainsScreenPoint(graphic.rectTransform, eventData.position))
					continue;
				if (BlockedByGroup(graphic.transform))
					continue;
				resultAppendList.Add(new RaycastResult { gameObject = graphic.gameObject, sortingOrder = canvas.sortingOrder, depth = i });
			}
		}

		/// <summary>
		/// Every ancestor is checked. Unity stops climbing at a CanvasGroup whose
		/// ignoreParentGroups is set.
		/// </summary>
		static bool BlockedByGroup(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.blocksRaycasts)
					return true;
			}
			return false;
		}
	}
}
