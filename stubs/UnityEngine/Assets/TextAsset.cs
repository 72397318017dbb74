// Stand-in for UnityEngine.TextAsset: a text file asset holding its text.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string _text;

        public TextAsset()
            : this("")
        {
        }

        public TextAsset(string text)
        {
            _text = text ?? "";
        }

        public string text { get { return _text; } }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(_text); } }

        public override string ToString()
        {
            return _text;
        }
    }
}
