// Stand-in for UnityEngine.UI.Slider (uGUI): value kept within [minValue, maxValue]; a change invokes onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unlike uGUI, no fill or handle is updated here; the clamping, the same-value return and the
	/// callback match it.
	/// </summary>
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public float value { get { return m_Value; } set { Set(value); } }

		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : (m_Value - m_MinValue) / (m_MaxValue - m_MinValue); }
			set { Set(m_MinValue + (m_MaxValue - m_MinValue) * Mathf.Clamp01(value)); }
		}

		void Set(float input)
		{
			float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == clamped)
				return;
			m_Value = clamped;
			m_OnValueChanged.Invoke(clamped);
		}
	}
}
