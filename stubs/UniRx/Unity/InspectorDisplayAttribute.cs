// Stand-in for UniRx's inspector attributes (InspectorDisplay, MultilineReactiveProperty, RangeReactiveProperty): plain field markers, on System.Attribute.
using System;

namespace UniRx
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class InspectorDisplayAttribute : Attribute
	{
		/// <summary>
		/// The arguments are dropped, whereas UniRx keeps them as FieldName and
		/// NotifyPropertyChanged for its inspector drawer.
		/// </summary>
		public InspectorDisplayAttribute(string fieldName, bool notifyPropertyChanged)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class MultilineReactivePropertyAttribute : Attribute
	{
		public MultilineReactivePropertyAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class RangeReactivePropertyAttribute : Attribute
	{
		public RangeReactivePropertyAttribute(float min, float max)
		{
		}
	}
}
