// Stand-in for UnityEngine.EventSystems.EventSystem: the current event system and raycasts over the enabled GraphicRaycasters.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();

		public static EventSystem current
		{
			get { return systems.Count > 0 ? systems[0] : null; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			systems.Add(this);
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
			base.OnDisable();
		}

		/// <summary>
		/// Unity's sort also weighs raycaster priority, sorting layer and distance.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			foreach (var raycaster in GraphicRaycaster.active.ToArray())
			{
				if (raycaster != null && raycaster.IsActive())
					raycaster.Raycast(eventData, raycastResults);
			}
			// topmost first: higher sortingOrder, then later in drawing order
			raycastResults.Sort((a, b) => a.sortingOrder != b.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder) : b.depth.CompareTo(a.depth));
		}

		/// <summary>
		/// Unity answers from the input module's last raycast; this one raycasts anew.
		/// </summary>
		public bool IsPointerOverGameObject()
		{
			var eventData = new PointerEventData(this);
			var mouse = Input.mousePosition;
			eventData.position = new Vector2(mouse.x, mouse.y);
			var results = new List<RaycastResult>();
			RaycastAll(eventData, results);
			return results.Count > 0;
		}
	}
}
