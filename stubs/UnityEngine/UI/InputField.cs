// Stand-in for UnityEngine.UI.InputField: the entered text (shown in its text component; the placeholder shown while empty) and onEndEdit; there is no keyboard editing.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] Graphic m_Placeholder;
		[SerializeField] Text m_TextComponent;
		[SerializeField] string m_Text = string.Empty;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? string.Empty;
				if (m_Placeholder != null)
					m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
				if (m_TextComponent != null)
					m_TextComponent.text = m_Text;
			}
		}

		// The Text that shows what is typed.
		public Text textComponent
		{
			get { return m_TextComponent; }
			set { m_TextComponent = value; }
		}

		public Graphic placeholder
		{
			get { return m_Placeholder; }
			set { m_Placeholder = value; }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}
	}
}
