// Stand-in for UnityEngine.TextAsset: a text file asset holding its text.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string _text;

        public TextAsset(string text)
        {
            _text = text ?? "";
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
