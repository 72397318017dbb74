// Stand-in for UnityEngine.UI.Text and its layout enums (TextAnchor, HorizontalWrapMode,
// VerticalWrapMode, FontStyle): holds the string and how it would be laid out; nothing is drawn.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperRight = 2
    }

    public enum HorizontalWrapMode
    {
        Wrap
    }

    public enum VerticalWrapMode
    {
        Truncate
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string _text = "";

        // Unity keeps an empty string rather than null.
        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public FontStyle fontStyle { get; set; } = FontStyle.Normal;

        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

        public HorizontalWrapMode horizontalOverflow { get; set; } = HorizontalWrapMode.Wrap;

        public VerticalWrapMode verticalOverflow { get; set; } = VerticalWrapMode.Truncate;
    }
}
