// Stand-in for Unity's UI Text (UnityEngine.UI) and the text enums (UnityEngine), headless: keeps its text and style,
// draws nothing; preferred sizes are a rough estimate from the character count and font size.
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }

    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic, ILayoutElement
    {
        static readonly Regex s_RichTag = new Regex(@"</?(b|i|size|color|material|quad)\b[^>]*>", RegexOptions.Compiled);

        // A Text made in the editor (as in every view) has Unity's built-in Arial font.
        [SerializeField] Font m_Font = s_BuiltinFont;
        static readonly Font s_BuiltinFont = new Font("Arial");
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] bool m_BestFit;
        [SerializeField] int m_MinSize = 10;
        [SerializeField] int m_MaxSize = 40;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_AlignByGeometry;
        [SerializeField] bool m_RichText = true;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] protected string m_Text = "";

        protected Text() { }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text)) return;
                    m_Text = "";
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public Font font
        {
            get { return m_Font; }
            set
            {
                if (m_Font == value) return;
                m_Font = value;
                SetAllDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                if (m_FontSize == value) return;
                m_FontSize = value;
                SetLayoutDirty();
            }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            // This setter and the other plain setters below only store the value. Unity's mark the
            // Text dirty when the value changes. The measurement cache below still notices a new
            // style, but no layout rebuild is queued.
            set { m_FontStyle = value; }
        }

        public bool resizeTextForBestFit
        {
            get { return m_BestFit; }
            set { m_BestFit = value; }
        }

        public int resizeTextMinSize
        {
            get { return m_MinSize; }
            set { m_MinSize = value; }
        }

        public int resizeTextMaxSize
        {
            get { return m_MaxSize; }
            set { m_MaxSize = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public bool alignByGeometry
        {
            get { return m_AlignByGeometry; }
            set { m_AlignByGeometry = value; }
        }

        public bool supportRichText
        {
            get { return m_RichText; }
            set
            {
                if (m_RichText == value) return;
                m_RichText = value;
                SetLayoutDirty();
            }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set
            {
                if (m_HorizontalOverflow == value) return;
                m_HorizontalOverflow = value;
                SetLayoutDirty();
            }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return m_VerticalOverflow; }
            set { m_VerticalOverflow = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set
            {
                if (m_LineSpacing == value) return;
                m_LineSpacing = value;
                SetLayoutDirty();
            }
        }

        /// <summary>
        /// This always gives the canvas scale factor. For a non-dynamic font, Unity's returns the
        /// font's own size divided by fontSize instead.
        /// </summary>
        public float pixelsPerUnit
        {
            get
            {
                var c = canvas;
                return c != null ? c.scaleFactor : 1f;
            }
        }

        /// <summary>
        /// This is always null here. Unity's returns the font material's texture when there is one.
        /// </summary>
        public override Texture mainTexture { get { return null; } }

        // ---- Layout: a rough estimate from the font's advances (Font stand-in: the size for wide characters, half of it
        // for the others), lines of size + size/7 ----

        string VisibleText { get { return m_RichText && m_Text != null && m_Text.IndexOf('<') >= 0 ? s_RichTag.Replace(m_Text, "") : (m_Text ?? ""); } }

        static bool IsWide(char c)
        {
            return c >= 0x1100 && (c <= 0x115F || c >= 0x2E80 && c <= 0xA4CF || c >= 0xAC00 && c <= 0xD7A3 || c >= 0xF900 && c <= 0xFAFF
                || c >= 0xFE30 && c <= 0xFE4F || c >= 0xFF00 && c <= 0xFF60 || c >= 0xFFE0 && c <= 0xFFE6);
        }

        float Advance(char c)
        {
            if (char.IsControl(c)) return 0f;
            CharacterInfo info;
            if (m_Font != null && m_Font.GetCharacterInfo(c, out info, m_FontSize, m_FontStyle)) return info.advance;
            return IsWide(c) ? m_FontSize : (m_FontSize + 1) / 2;
        }

        float LineHeight { get { return (m_FontSize + m_FontSize / 7) * m_LineSpacing; } }

        // Measurements kept while text and style stay the same: one unwrapped, one at the last wrapping width.
        struct Measure
        {
            public string text;
            public Font font;
            public int size;
            public FontStyle style;
            public bool rich;
            public float width, widest;
            public int lines;
        }

        Measure m_Unwrapped, m_Wrapped;

        // Number of lines once wrapped to the width (no wrapping for a width of zero or less).
        int CountLines(float width, out float widest)
        {
            var m = width > 0f ? m_Wrapped : m_Unwrapped;
            if (ReferenceEquals(m.text, m_Text) && m.font == m_Font && m.size == m_FontSize && m.style == m_FontStyle && m.rich == m_RichText && m.width == width)
            {
                widest = m.widest;
                return m.lines;
            }
            widest = 0f;
            int lines = 0;
            foreach (var line in VisibleText.Split('\n'))
            {
                lines++;
                float w = 0f;
                foreach (char c in line)
                {
                    float cw = Advance(c);
                    // A line breaks between any two characters here. Unity's generator breaks at
                    // spaces where it can, so wrapped line counts can differ from Unity's.
                    if (width > 0f && w + cw > width && w > 0f)
                    {
                        lines++;
                        widest = Mathf.Max(widest, w);
                        w = 0f;
                    }
                    w += cw;
                }
                widest = Mathf.Max(widest, w);
            }
            m = new Measure { text = m_Text, font = m_Font, size = m_FontSize, style = m_FontStyle, rich = m_RichText, width = width, widest = widest, lines = lines };
            if (width > 0f) m_Wrapped = m;
            else m_Unwrapped = m;
            return lines;
        }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        public virtual float minWidth { get { return 0f; } }

        public virtual float preferredWidth
        {
            get
            {
                float widest;
                // Unity divides its preferred sizes by pixelsPerUnit, but these estimates are not
                // scaled by the canvas.
                CountLines(0f, out widest);
                return widest;
            }
        }

        public virtual float flexibleWidth { get { return -1f; } }

        public virtual float minHeight { get { return 0f; } }

        public virtual float preferredHeight
        {
            get
            {
                float widest;
                float width = m_HorizontalOverflow == HorizontalWrapMode.Wrap && rectTransform != null ? rectTransform.rect.width : 0f;
                return CountLines(width, out widest) * LineHeight;
            }
        }

        public virtual float flexibleHeight { get { return -1f; } }

        public virtual int layoutPriority { get { return 0; } }
    }
}
