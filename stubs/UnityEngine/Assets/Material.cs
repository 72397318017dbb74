// Stand-in for UnityEngine.Material and UnityEngine.Shader: named holders; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

        internal Shader()
        {
        }

        // There are no shader files: each name gives one shared holder of that name.
        public static Shader Find(string name)
        {
            Shader shader;
            if (!_found.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                _found[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        internal Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Shader shader { get; set; }
    }
}
