// Stand-in for UnityEngine.UI.InputField: holds the text typed into it (the host's `type`
// command sets it).
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }
}
