// Stand-in for UnityEngine.EventSystems.PointerEventData: the pointer state handed to the handler interfaces.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }

		// The selected object of the event system when the event was made (BaseEventData.selectedObject).
		public GameObject selectedObject { get; set; }

		public Vector2 position { get; set; }

		public Vector2 delta { get; set; }

		public float clickTime { get; set; }
	}
}
