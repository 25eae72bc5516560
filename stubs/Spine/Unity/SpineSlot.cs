// Stand-in for Spine.Unity.SpineSlot: the inspector attribute that marks a string field as a slot name; it does nothing at run time.
using System;

namespace Spine.Unity
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SpineSlot : Attribute
	{
		public SpineSlot(string startsWith = "", string dataField = "", bool containsBoundingBoxes = false, bool includeNone = true) { }
	}
}
