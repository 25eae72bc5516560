// Stand-in for UnityEngine.UI.Text: the string it shows, kept as state.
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
	}
}
