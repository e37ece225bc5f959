// Stand-in for Unity UI (UnityEngine.UI.Text): text and its layout settings; nothing is drawn, sizes come from the TextGenerator.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		private TextGenerator m_textGenerator;
		private string m_text = "";

		/// <summary>
		/// A null text is kept as "".
		/// </summary>
		public string text
		{
			get { return m_text; }
			set { m_text = value ?? ""; }
		}
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMinSize { get; set; }
		public int resizeTextMaxSize { get; set; }
		public bool supportRichText { get; set; } = true;

		/// <summary>
		/// The generator laid out with the current text (nothing is cut, so every character is visible).
		/// </summary>
		public TextGenerator cachedTextGenerator
		{
			get
			{
				if (m_textGenerator == null)
				{
					m_textGenerator = new TextGenerator();
				}
				m_textGenerator.Populate(text, GenerationSettings());
				return m_textGenerator;
			}
		}

		public float preferredWidth
		{
			get { return cachedTextGenerator.GetPreferredWidth(text, GenerationSettings()); }
		}

		public float preferredHeight
		{
			get { return cachedTextGenerator.GetPreferredHeight(text, GenerationSettings()); }
		}

		private TextGenerationSettings GenerationSettings()
		{
			TextGenerationSettings settings = new TextGenerationSettings();
			settings.color = color;
			settings.font = font;
			settings.fontSize = fontSize;
			settings.fontStyle = fontStyle;
			settings.horizontalOverflow = horizontalOverflow;
			settings.verticalOverflow = verticalOverflow;
			settings.lineSpacing = lineSpacing;
			settings.resizeTextForBestFit = resizeTextForBestFit;
			settings.resizeTextMinSize = resizeTextMinSize;
			settings.resizeTextMaxSize = resizeTextMaxSize;
			settings.richText = supportRichText;
			settings.textAnchor = alignment;
			settings.scaleFactor = 1f;
			return settings;
		}
	}
}
