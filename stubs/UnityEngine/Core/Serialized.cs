// Stand-in engine (not Unity API): what a scene file would have filled, and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    /// <summary>Lets a stand-in class copy itself when its owner is instantiated.</summary>
    public interface IInstantiateCopy
    {
        object CopyForInstantiate(Func<object, object> remap);
    }

    public static class Serialized
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_stubs = typeof(Object).Assembly;

        /// <summary>The fields Unity serializes on a game class (public or [SerializeField]).</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != s_stubs; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral)
                        yield return f;
        }

        public static bool IsGameType(Type t) { return t.Assembly != s_stubs && !t.Assembly.GetName().Name.StartsWith("System"); }

        /// <summary>Fills each null serialized reference as a scene file would have.</summary>
        public static void Fill(Component c) { Fill(c, 0); }

        /// <summary>
        /// Unity never builds children, adds components or searches the scene to fill a component's
        /// fields. This stub does. A null array or List becomes an empty one. A null component
        /// reference is taken from the same GameObject first, then from the scene for game types.
        /// Failing both, a child named after the field is found or created and given the component.
        /// GameObject and Transform fields get such a child directly.
        /// </summary>
        static void Fill(Component c, int depth)
        {
            if (depth > 3) return;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                Type ft = f.FieldType;
                if ((ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))) && f.GetValue(c) == null)
                    f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                if (!typeof(Object).IsAssignableFrom(ft)) continue;
                if (f.GetValue(c) is Object current && current) continue;
                Object value = null;
                if (ft == typeof(GameObject) || ft == typeof(Transform))
                {
                    Transform child = Child(c, f.Name);
                    value = ft == typeof(Transform) ? child : child.gameObject;
                }
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    value = c.GetComponent(ft);
                    if (!value && IsGameType(ft)) value = Object.FindObjectOfType(ft);
                    if (!value && !ft.IsAbstract)
                    {
                        Transform child = Child(c, f.Name);
                        Component made = child.gameObject.GetComponent(ft) ?? child.gameObject.AddComponent(ft);
                        value = made;
                    }
                }
                else value = Assets.Placeholder(ft, f.Name);
                if (value) f.SetValue(c, value);
            }
        }

        static Transform Child(Component c, string name)
        {
            Transform t = c.transform.Find(name);
            if (t != null) return t;
            bool asset = Engine.CreatingAsset;
            Engine.CreatingAsset = c.gameObject._isAsset;
            GameObject go = new GameObject(name);
            Engine.CreatingAsset = asset;
            if (c.transform is RectTransform) go.AddComponent<RectTransform>();
            go.transform.SetParent(c.transform, false);
            return go.transform;
        }
    }

    /// <summary>Instantiate: copies a GameObject with its children and components, field values
    /// included, and points references inside the copy at the copies.</summary>
    internal static class Instantiator
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Copy(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return CopyAsset(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Engine.BeginBuild();
            GameObject copy;
            try
            {
                copy = CopyTree(srcGo, map);
                copy.name = srcGo.name + "(Clone)";
                foreach (var pair in map.ToList()) if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
            }
            finally { Engine.EndBuild(null); }
            return (Object)map[original];
        }

        static Object CopyAsset(Object original)
        {
            Object o = (Object)Activator.CreateInstance(original.GetType(), true);
            foreach (Type t in Chain(original.GetType()))
                foreach (FieldInfo f in t.GetFields(Fields)) f.SetValue(o, f.GetValue(original));
            o._destroyed = false;
            o.name = original.name + "(Clone)";
            return o;
        }

        static IEnumerable<Type> Chain(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) yield return t;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name);
            map[src] = go;
            go.tag = src.tag;
            go.layer = src.layer;
            go._activeSelf = src._activeSelf;
            if (src.transform is RectTransform srt)
            {
                RectTransform rt = go.AddComponent<RectTransform>();
                rt.sizeDelta = srt.sizeDelta; rt.pivot = srt.pivot; rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax;
            }
            go.transform._localPosition = src.transform._localPosition;
            go.transform._localScale = src.transform._localScale;
            go.transform._localRotation = src.transform._localRotation;
            map[src.transform] = go.transform;
            foreach (Component c in src._components.ToArray())
            {
                if (c is Transform || c._destroyed) continue;
                Component nc = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)nc)._enabled = b._enabled;
                map[c] = nc;
            }
            foreach (Transform child in src.transform._children.ToArray())
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform._parent = go.transform;
                go.transform._children.Add(cc.transform);
                Engine.RemoveRoot(cc);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            bool game = Serialized.IsGameType(src.GetType());
            HashSet<FieldInfo> serialized = new HashSet<FieldInfo>(Serialized.SerializedFields(src.GetType()));
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly && !typeof(IInstantiateCopy).IsAssignableFrom(f.FieldType)) continue;
                    if (Serialized.IsGameType(t) && !serialized.Contains(f)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Object) return v;
            if (v is IInstantiateCopy ic) return ic.CopyForInstantiate(x => Remap(x, map));
            if (v is Array arr)
            {
                Array na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(Remap(arr.GetValue(i), map), i);
                return na;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)v) nl.Add(Remap(o, map));
                return nl;
            }
            if (t.IsClass && t != typeof(string) && t.IsSerializable && Serialized.IsGameType(t))
            {
                object clone = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(clone, Remap(f.GetValue(v), map));
                return clone;
            }
            return v;
        }
    }
}
