// Stand-in for UnityEngine.UI.Slider: a value in 0..1 that fires onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public virtual float value
		{
			get { return m_Value; }
			set
			{
				// Always clamps to 0..1, unlike Unity, which clamps to minValue..maxValue.
				var newValue = Mathf.Clamp01(value);
				if (m_Value == newValue)
					return;
				m_Value = newValue;
				m_OnValueChanged.Invoke(newValue);
			}
		}
	}
}
