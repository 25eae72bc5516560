// Stand-in for TouchScript.Layers.UILayer (TouchScript): the touch layer over the UI; it keeps the layer mask it hits (every layer by default).
using UnityEngine;

namespace TouchScript.Layers
{
	public class UILayer : MonoBehaviour
	{
		public LayerMask LayerMask { get; set; } = -1;
	}
}
