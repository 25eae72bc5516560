/*
 * Creates guide arrows from a prefab under the canvas child named "GuideArrow". Initilize must be
 * called with that canvas first, because CreateGuideIndicationArrow parents each new arrow to the
 * transform it finds there.
 */
namespace Galvezo.Scene.Action.Indication
{
	using UnityEngine;

	public class IndicationArrowController : MonoBehaviour
	{
		const string guideArrowRootName = "GuideArrow";

		[SerializeField] private GuideIndicationArrow guideIndicationArrowPrefab = null;

		private Transform guideArrowRoot;

		public void Initilize(Transform canvas)
		{
			// Find returns null when the canvas has no "GuideArrow" child, so the .transform
			// access here fails in that case.
			this.guideArrowRoot = canvas.Find(IndicationArrowController.guideArrowRootName).transform;
		}

		public GuideIndicationArrow CreateGuideIndicationArrow(Vector3 initialPosition)
		{
			var arrow = InstantiateArrowPrefab(guideIndicationArrowPrefab, this.guideArrowRoot, guideArrowRootName) as GuideIndicationArrow;
			return arrow;
		}

		private IndicationArrow InstantiateArrowPrefab(IndicationArrow arrowPrefab, Transform parent, string ArrowRootName)
		{
			var arrow = Instantiate(arrowPrefab) as IndicationArrow;
			// Passing false keeps the prefab's local layout under the new parent instead of
			// preserving its world placement.
			arrow.transform.SetParent(parent, false);
			arrow.transform.localPosition = Vector3.zero;
			return arrow;
		}
	}
}
