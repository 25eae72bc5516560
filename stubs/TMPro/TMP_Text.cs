// Stand-in for TMPro.TMP_Text: text, alignment, wrapping, sizing, outline and font material kept as state; preferredHeight measured plainly from the text; no mesh is built.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		static readonly Regex s_LineBreakTag = new Regex("<br>", RegexOptions.IgnoreCase);
		static readonly Regex s_Tag = new Regex("<[^<>]*>");

		[SerializeField] protected string m_text = string.Empty;
		[SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
		[SerializeField] protected float m_fontSize = 36f;
		[SerializeField] protected float m_fontSizeMax = 72f;
		[SerializeField] protected bool m_enableAutoSizing;
		[SerializeField] protected bool m_enableWordWrapping = true;
		[SerializeField] protected bool m_isRichText = true;
		[SerializeField] protected Color32 m_outlineColor = new Color32(0, 0, 0, 255);
		[SerializeField] protected Material m_fontMaterial;

		public virtual string text
		{
			get { return m_text; }
			// Unlike TMP, setting the text here marks neither layout nor mesh dirty.
			set { m_text = value; }
		}

		public TextAlignmentOptions alignment
		{
			get { return m_textAlignment; }
			set { m_textAlignment = value; }
		}

		public bool enableAutoSizing
		{
			get { return m_enableAutoSizing; }
			set { m_enableAutoSizing = value; }
		}

		public float fontSizeMax
		{
			get { return m_fontSizeMax; }
			set { m_fontSizeMax = value; }
		}

		public bool enableWordWrapping
		{
			get { return m_enableWordWrapping; }
			set { m_enableWordWrapping = value; }
		}

		public bool richText
		{
			get { return m_isRichText; }
			set { m_isRichText = value; }
		}

		public Color32 outlineColor
		{
			get { return m_outlineColor; }
			set { m_outlineColor = value; }
		}

		// Without a font asset the instance material is the one last assigned (else the graphic's material).
		public virtual Material fontMaterial
		{
			get { return m_fontMaterial != null ? m_fontMaterial : material; }
			set { m_fontMaterial = value; SetMaterialDirty(); }
		}

		// Lines of the shown text (rich-text tags stripped, <br> breaks, wrapped to the rect width
		// at fontSize * 0.5 per character) times fontSize * 1.2; auto sizing measures at fontSizeMax.
		public virtual float preferredHeight
		{
			get
			{
				if (string.IsNullOrEmpty(m_text))
					return 0f;
				string shown = m_text;
				if (m_isRichText)
					shown = s_Tag.Replace(s_LineBreakTag.Replace(shown, "\n"), string.Empty);
				float size = m_enableAutoSizing ? m_fontSizeMax : m_fontSize;
				float width = rectTransform != null ? rectTransform.rect.width : 0f;
				bool wrap = m_enableWordWrapping && width > 0f;
				// TMP measures glyph metrics instead. Here a width of 180 at size 36 fits 10
				// characters per line, so a 25-character line takes 3 lines and is 129.6 high.
				int perLine = wrap ? Math.Max(1, (int)(width / (size * 0.5f))) : 1;
				int lines = 0;
				foreach (string line in shown.Replace("\r\n", "\n").Split('\n'))
					lines += !wrap || line.Length == 0 ? 1 : (line.Length + perLine - 1) / perLine;
				return lines * size * 1.2f;
			}
		}

		// No mesh to build.
		public virtual void ForceMeshUpdate() { }
	}
}
