// Stand-in for UnityEngine.Material: a named holder; nothing is rendered.
namespace UnityEngine
{
    public class Material : Object
    {
        internal Material()
        {
        }
    }
}
