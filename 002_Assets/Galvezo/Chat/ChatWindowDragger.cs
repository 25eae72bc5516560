/*
 * Passes each UI drag's pointer delta on through onDrag, which starts as an empty delegate so
 * raising it needs no null check.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Galvezo.Chat
{
	public class ChatWindowDragger : UIBehaviour, IDragHandler, IEventSystemHandler
	{
		public event Action<Vector2> onDrag = delegate
		{
		};

		public void OnDrag(PointerEventData pointerEventData)
		{
			onDrag(pointerEventData.delta);
		}
	}
}
