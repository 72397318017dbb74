// Stand-in for UnityEngine.Texture and its setting enums (FilterMode, TextureWrapMode,
// TextureFormat): the size and sampling settings every texture carries.
namespace UnityEngine
{
    public enum FilterMode
    {
        Bilinear = 1
    }

    public enum TextureWrapMode
    {
        Repeat = 0
    }

    // Only the pixel layouts the stand-in keeps; the numbers are Unity's.
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        protected Texture()
        {
            filterMode = FilterMode.Bilinear;
            wrapMode = TextureWrapMode.Repeat;
            anisoLevel = 1;
        }

        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
        public float mipMapBias { get; set; }
    }
}
