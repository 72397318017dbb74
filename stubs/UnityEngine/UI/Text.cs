// Stand-in for UnityEngine.UI.Text and its layout enums (TextAnchor, HorizontalWrapMode,
// VerticalWrapMode, FontStyle): holds the string and how it would be laid out; nothing is drawn.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string _text = "";
        private Font _font;
        private int _fontSize = 14;
        private FontStyle _fontStyle = FontStyle.Normal;
        private TextAnchor _alignment = TextAnchor.UpperLeft;
        private HorizontalWrapMode _horizontalOverflow = HorizontalWrapMode.Wrap;
        private VerticalWrapMode _verticalOverflow = VerticalWrapMode.Truncate;

        // Unity keeps an empty string rather than null.
        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public Font font
        {
            get { return _font; }
            set { _font = value; }
        }

        public int fontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        public FontStyle fontStyle
        {
            get { return _fontStyle; }
            set { _fontStyle = value; }
        }

        public TextAnchor alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return _horizontalOverflow; }
            set { _horizontalOverflow = value; }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return _verticalOverflow; }
            set { _verticalOverflow = value; }
        }
    }
}
