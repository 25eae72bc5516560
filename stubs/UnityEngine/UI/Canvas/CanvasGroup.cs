// Stand-in for UnityEngine.CanvasGroup: alpha and the interactable/blocksRaycasts switches that Selectable and GraphicRaycaster read.
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;

		public bool interactable { get; set; } = true;

		public bool blocksRaycasts { get; set; } = true;
	}
}
