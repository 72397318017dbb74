// Stand-in for Resources and AssetBundle, and the plain-text prefab format they and the host's
// scene files share. The format, one object a line:
//   /Name @inactive @tag=T @layer=N @pos=x,y[,z] @size=w,h @scale=s[,s] @rect   a GameObject; indent = depth
//   +TypeName                                      a component on the last GameObject
//   .field = value                                 a field or property of the last component
//   .event => REF Type.Method [arg]                a persistent call wired to a UnityEvent field
//                                                  (Type: a component's, or GameObject: GameObject.SetActive false)
// Values: numbers, true/false, enum names, "text" (\n for new lines), x,y[,z[,w]] for vectors,
// rects and colours, [a; b; c] for arrays and lists, and references: child:path/in/this/file
// (. for the root), find:path (a scene object), prefab:Resources/path, sprite:name or asset:name
// (a blank placeholder of the field's type), null.
// An asset bundle is a text file of sections: "@sprite NAME", "@text NAME" (its lines follow up
// to "@end"), and "@prefab NAME" (prefab lines follow up to "@end").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine.StandIn
{
    public static class Assets
    {
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static string s_resourcesDir;

        /// <summary>The folder Resources.Load reads: NURIE_RESOURCES, else src/Resources above here.</summary>
        public static string ResourcesDir
        {
            get
            {
                if (s_resourcesDir != null) return s_resourcesDir;
                string env = Environment.GetEnvironmentVariable("NURIE_RESOURCES");
                if (!string.IsNullOrEmpty(env)) return s_resourcesDir = env;
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources")))
                            return s_resourcesDir = Path.Combine(d.FullName, "src", "Resources");
                return s_resourcesDir = Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
            }
            set { s_resourcesDir = value; }
        }

        public static Type FindType(string name)
        {
            lock (s_types)
            {
                if (s_types.TryGetValue(name, out Type t)) return t;
                IEnumerable<Type> all = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => !a.IsDynamic && !a.GetName().Name.StartsWith("System") && !a.GetName().Name.StartsWith("Microsoft"))
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } });
                t = all.Where(x => x.FullName == name || x.Name == name).OrderBy(x => x.FullName == name ? 0 : 1).ThenBy(x => Serialized.IsGameType(x) ? 0 : 1).FirstOrDefault();
                if (t == null) throw new Exception("prefab: unknown type " + name);
                return s_types[name] = t;
            }
        }

        /// <summary>A blank placeholder of an asset type, named as asked.</summary>
        public static Object Placeholder(Type type, string name)
        {
            Object o;
            if (type == typeof(Sprite) || type == typeof(Object))
                o = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(4, 4);
            else if (type == typeof(TextAsset)) o = new TextAsset("");
            else if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type.IsAbstract) return null;
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        /// <summary>Builds the roots a prefab text describes. Asset roots are outside the scene.</summary>
        public static List<GameObject> Build(string text, bool asAsset, Func<string, Object> extraRef = null)
        {
            var roots = new List<GameObject>();
            var stack = new List<(int indent, GameObject go)>();
            var deferred = new List<Action>();
            GameObject go = null, root = null;
            Component comp = null;
            bool wasAsset = Engine.CreatingAsset;
            Engine.CreatingAsset = asAsset;
            Engine.BeginBuild();
            var built = new List<GameObject>();
            try
            {
                foreach (string raw in text.Replace("\r", "").Split('\n'))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    int indent = raw.Length - raw.TrimStart().Length;
                    if (line[0] == '/')
                    {
                        string[] parts = line.Substring(1).Split(new[] { " @" }, StringSplitOptions.None);
                        while (stack.Count > 0 && stack[stack.Count - 1].indent >= indent) stack.RemoveAt(stack.Count - 1);
                        go = new GameObject(parts[0].Trim());
                        built.Add(go);
                        if (stack.Count == 0) { roots.Add(go); root = go; }
                        else go.transform.SetParent(stack[stack.Count - 1].go.transform, false);
                        stack.Add((indent, go));
                        comp = null;
                        foreach (string attr in parts.Skip(1)) ApplyAttribute(go, attr.Trim());
                    }
                    else if (line[0] == '+')
                    {
                        Type t = FindType(line.Substring(1).Trim());
                        comp = go.AddComponent(t);
                    }
                    else if (line[0] == '.')
                    {
                        Component target = comp;
                        GameObject owner = root;
                        int ev = line.IndexOf("=>", StringComparison.Ordinal);
                        int eq = line.IndexOf('=');
                        if (ev > 0 && ev <= eq)
                        {
                            string member = line.Substring(1, ev - 1).Trim();
                            string call = line.Substring(ev + 2).Trim();
                            deferred.Add(() => WireEvent(target, member, call, owner, extraRef));
                        }
                        else
                        {
                            string member = line.Substring(1, eq - 1).Trim();
                            string value = line.Substring(eq + 1).Trim();
                            deferred.Add(() => SetMember(target, member, value, owner, extraRef));
                        }
                    }
                    else throw new Exception("prefab: cannot read line: " + line);
                }
                foreach (Action a in deferred) a();
            }
            finally
            {
                Engine.CreatingAsset = wasAsset;
                Engine.EndBuild(built);
            }
            if (asAsset)
                foreach (GameObject g in built)
                    foreach (Component c in g._components.ToArray()) if (c is MonoBehaviour) Serialized.Fill(c);
            return roots;
        }

        static void ApplyAttribute(GameObject go, string attr)
        {
            string key = attr, value = "";
            int eq = attr.IndexOf('=');
            if (eq > 0) { key = attr.Substring(0, eq); value = attr.Substring(eq + 1); }
            float[] n = value.Length > 0 && key != "tag" ? value.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray() : new float[0];
            switch (key)
            {
                case "inactive": go._activeSelf = false; break;
                case "tag": go.tag = value; break;
                case "layer": go.layer = (int)n[0]; break;
                case "rect": go.AddComponent<RectTransform>(); break;
                case "pos": go.transform.localPosition = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0); break;
                case "scale": go.transform.localScale = n.Length == 1 ? new Vector3(n[0], n[0], 1) : new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 1); break;
                case "size":
                    RectTransform rt = go.transform as RectTransform ?? go.AddComponent<RectTransform>();
                    rt.sizeDelta = new Vector2(n[0], n[1]);
                    break;
                default: throw new Exception("prefab: unknown attribute @" + key);
            }
        }

        static void SetMember(object target, string path, string value, GameObject root, Func<string, Object> extraRef)
        {
            string[] parts = path.Split('.');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                object next = GetMember(target, parts[i], out Type _);
                if (next == null) throw new Exception("prefab: " + parts[i] + " is null on " + target);
                target = next;
            }
            string name = parts[parts.Length - 1];
            MemberInfo m = Member(target.GetType(), name);
            Type mt = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
            object v = Parse(mt, value, root, extraRef);
            if (m is FieldInfo fi) fi.SetValue(target, v); else ((PropertyInfo)m).SetValue(target, v);
        }

        static object GetMember(object target, string name, out Type type)
        {
            MemberInfo m = Member(target.GetType(), name);
            if (m is FieldInfo f) { type = f.FieldType; return f.GetValue(target); }
            PropertyInfo p = (PropertyInfo)m;
            type = p.PropertyType;
            return p.GetValue(target);
        }

        static MemberInfo Member(Type type, string name)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, all | BindingFlags.DeclaredOnly);
                if (f != null) return f;
                PropertyInfo p = t.GetProperty(name, all | BindingFlags.DeclaredOnly);
                if (p != null) return p;
            }
            throw new Exception("prefab: " + type.Name + " has no member " + name);
        }

        static void WireEvent(Component target, string member, string call, GameObject root, Func<string, Object> extraRef)
        {
            object ev = GetMember(target, member, out Type _);
            string[] parts = call.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            GameObject receiverGo = (GameObject)Parse(typeof(GameObject), parts[0], root, extraRef);
            string[] tm = parts[1].Split('.');
            Type rtype = FindType(string.Join(".", tm.Take(tm.Length - 1)));
            string method = tm[tm.Length - 1];
            string arg = parts.Length > 2 ? parts[2] : null;
            Action<GameObject, object[]> invoke = (receiverCopy, args) =>
            {
                Object receiver = !receiverCopy ? null : rtype == typeof(GameObject) ? receiverCopy : receiverCopy.GetComponent(rtype);
                if (!receiver) return;
                MethodInfo mi = rtype.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1)).First();
                object[] a = arg == null ? new object[0] : new[] { Parse(mi.GetParameters()[0].ParameterType, arg, root, extraRef) };
                object r = mi.Invoke(receiver, a);
                if (r is IEnumerator e && receiver is MonoBehaviour mb) mb.StartCoroutine(e);
            };
            ev.GetType().GetMethod("AddPersistentCall").Invoke(ev, new object[] { receiverGo, invoke });
        }

        public static object Parse(Type type, string value, GameObject root, Func<string, Object> extraRef = null)
        {
            value = value.Trim();
            if (value == "null") return null;
            if (type == typeof(string)) return Unquote(value);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                string inner = value.Trim('[', ']').Trim();
                string[] items = inner.Length == 0 ? new string[0] : inner.Split(';');
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (string item in items) list.Add(Parse(et, item, root, extraRef));
                if (!type.IsArray) return list;
                Array arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(bool)) return bool.Parse(value);
            if (type == typeof(int)) return int.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(long)) return long.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return float.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(double)) return double.Parse(value, CultureInfo.InvariantCulture);
            float[] n() => value.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(Vector2)) { float[] v = n(); return new Vector2(v[0], v[1]); }
            if (type == typeof(Vector3)) { float[] v = n(); return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0); }
            if (type == typeof(Color)) { float[] v = n(); return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1); }
            if (type == typeof(Rect)) { float[] v = n(); return new Rect(v[0], v[1], v[2], v[3]); }
            if (typeof(Object).IsAssignableFrom(type)) return Reference(type, value, root, extraRef);
            throw new Exception("prefab: cannot read a " + type.Name + " from " + value);
        }

        static string Unquote(string v)
        {
            if (v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"') v = v.Substring(1, v.Length - 2);
            return v.Replace("\\n", "\n");
        }

        static Object Reference(Type type, string value, GameObject root, Func<string, Object> extraRef)
        {
            int colon = value.IndexOf(':');
            string kind = colon < 0 ? "" : value.Substring(0, colon), arg = colon < 0 ? value : value.Substring(colon + 1);
            GameObject go = null;
            switch (kind)
            {
                case "child": go = arg == "." ? root : root.transform.Find(arg)?.gameObject; break;
                case "find": go = Engine.Roots().Select(r => r.name == arg.Split('/')[0] ? (arg.Contains("/") ? r.transform.Find(arg.Substring(arg.IndexOf('/') + 1))?.gameObject : r) : null).FirstOrDefault(x => x != null); break;
                case "prefab": go = Resources.Load<GameObject>(arg); break;
                case "sprite":
                case "asset":
                    Object extra = extraRef?.Invoke(arg);
                    return extra != null && type.IsInstanceOfType(extra) ? extra : Placeholder(type, arg);
                default: throw new Exception("prefab: unknown reference " + value);
            }
            if (go == null) throw new Exception("prefab: no object at " + value);
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            if (type == typeof(Transform)) return go.transform;
            Component c = go.GetComponent(type);
            if (c == null) throw new Exception("prefab: no " + type.Name + " on " + value);
            return c;
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        static string FindFile(string path, string ext)
        {
            string dir = Assets.ResourcesDir;
            string want = path.Replace('\\', '/') + ext;
            if (!Directory.Exists(dir)) return null;
            return Directory.EnumerateFiles(dir, "*" + ext, SearchOption.AllDirectories)
                .FirstOrDefault(f => string.Equals(Path.GetRelativePath(dir, f).Replace('\\', '/'), want, StringComparison.OrdinalIgnoreCase));
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>
        /// Unity's Load gives null for a path with no resource, but here an untyped load of a
        /// missing path returns a blank placeholder sprite named after the file.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string file = FindFile(path, ".prefab");
            if (file != null) return Assets.Build(File.ReadAllText(file), true)[0];
            if (type != typeof(Object)) return null;
            return Assets.Placeholder(typeof(Sprite), Path.GetFileName(path));
        }

        /// <summary>
        /// Finishes at once and unloads nothing, whereas Unity's call frees unused assets in the
        /// background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }

    /// <summary>Stand-in bundles: the text format described at the top of this file.</summary>
    public sealed class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();
        readonly Dictionary<string, Func<Type, Object>> _assets = new Dictionary<string, Func<Type, Object>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> _made = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            AssetBundle b = new AssetBundle { name = "bundle" };
            string[] lines = Encoding.UTF8.GetString(binary).Replace("\r", "").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (!line.StartsWith("@")) continue;
                string[] head = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                string kind = head[0], name = head.Length > 1 ? head[1] : "";
                if (kind == "@name") { b.name = name; continue; }
                if (kind == "@sprite") { b._assets[name] = t => Assets.Placeholder(t == typeof(Object) ? typeof(Sprite) : t, name); continue; }
                var body = new StringBuilder();
                for (i++; i < lines.Length && lines[i].Trim() != "@end"; i++) body.Append(lines[i]).Append('\n');
                string text = body.ToString();
                if (kind == "@text") b._assets[name] = t => new TextAsset(text.TrimEnd('\n')) { name = name };
                else if (kind == "@prefab") b._assets[name] = t => Assets.Build(text, true, b.SpriteRef)[0];
            }
            s_loaded.Add(b);
            return b;
        }

        Object SpriteRef(string name) { return _assets.ContainsKey(name) ? LoadAsset(name, typeof(Sprite)) : null; }

        /// <summary>
        /// The bundle is already loaded when this returns, unlike Unity, which loads it in the
        /// background.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var r = new AssetBundleCreateRequest();
            r.assetBundle = LoadFromMemory(binary);
            r.Finish();
            return r;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (AssetBundle b in s_loaded.ToList()) b.Unload(unloadAllObjects); }

        public bool Contains(string name) { return _assets.ContainsKey(name); }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        public Object LoadAsset(string name, Type type)
        {
            if (!_assets.TryGetValue(name, out Func<Type, Object> make)) return null;
            string key = name + "|" + type.Name;
            if (!_made.TryGetValue(key, out Object o) || !o) _made[key] = o = make(type);
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(o) ? o : null;
        }


        /// <summary>
        /// The argument is ignored, so nothing already loaded from the bundle is destroyed, unlike
        /// Unity, where true also destroys those objects.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            s_loaded.Remove(this);
            _destroyed = true;
        }
    }
}
