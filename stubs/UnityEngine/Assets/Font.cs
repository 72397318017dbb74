// Stand-in for UnityEngine.Font: a named holder; text is never drawn here.
namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }

        // There are no system fonts to load: the holder only takes the name.
        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            Font font = new Font();
            font.name = fontname;
            return font;
        }
    }
}
