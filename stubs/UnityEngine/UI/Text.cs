// Stand-in for UnityEngine.UI.Text: the string it shows, kept as state, and the height it needs.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = string.Empty;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public virtual float flexibleHeight
		{
			get { return -1f; }
		}

		// Lines of the text, wrapped to the rect width at 7 units a character, times a line height of 16 (Unity's default font size 14).
		public virtual float preferredHeight
		{
			get
			{
				float width = rectTransform.rect.width;
				int perLine = System.Math.Max(1, (int)(width / 7f));
				int lines = 0;
				foreach (string line in m_Text.Split('\n'))
					lines += width > 0f ? System.Math.Max(1, (line.Length + perLine - 1) / perLine) : 1;
				return lines * 16f;
			}
		}
	}
}
