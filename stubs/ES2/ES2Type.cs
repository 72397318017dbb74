// Stand-in for Easy Save 2's ES2Type and ES2Internal.ES2TypeManager: the base class of the
// ES2UserType_* serializers and the table that finds the serializer for a type.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using ES2Internal;

public abstract class ES2Type
{
    // The type this serializer reads and writes.
    public Type type;
    // An id a serializer may set for itself; this stand-in's format does not use it.
    public byte key;

    protected ES2Type(Type type)
    {
        this.type = type;
    }

    public abstract void Write(object data, ES2Writer writer);

    public abstract object Read(ES2Reader reader);

    // Reads into an object that already exists.
    public abstract void Read(ES2Reader reader, object obj);

    // A new instance to read into: a component on a new GameObject named after the type, or a
    // plain new object.
    public static T GetOrCreate<T>()
    {
        if (typeof(Component).IsAssignableFrom(typeof(T)))
        {
            GameObject go = new GameObject(typeof(T).Name);
            Component existing = go.GetComponent(typeof(T));
            return (T)(object)(existing != null ? existing : go.AddComponent(typeof(T)));
        }
        return (T)Activator.CreateInstance(typeof(T), true);
    }
}

namespace ES2Internal
{
    // Finds ES2Type subclasses in the loaded assemblies (each needs a constructor without
    // arguments) and hands out one instance per handled type.
    public static class ES2TypeManager
    {
        private static readonly Dictionary<Type, ES2Type> Types = new Dictionary<Type, ES2Type>();
        private static readonly HashSet<Assembly> Scanned = new HashSet<Assembly>();

        // The serializer registered for exactly this type, or null.
        public static ES2Type GetES2Type(Type t)
        {
            lock (Types)
            {
                ES2Type found;
                if (Types.TryGetValue(t, out found))
                {
                    return found;
                }
                ScanNewAssemblies();
                Types.TryGetValue(t, out found);
                return found;
            }
        }

        private static void ScanNewAssemblies()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!Scanned.Add(assembly))
                {
                    continue;
                }
                Type[] candidates;
                try
                {
                    candidates = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    candidates = e.Types;
                }
                foreach (Type c in candidates)
                {
                    if (c == null || c.IsAbstract || !typeof(ES2Type).IsAssignableFrom(c) || c.GetConstructor(Type.EmptyTypes) == null)
                    {
                        continue;
                    }
                    ES2Type instance = (ES2Type)Activator.CreateInstance(c);
                    if (instance.type != null && !Types.ContainsKey(instance.type))
                    {
                        Types[instance.type] = instance;
                    }
                }
            }
        }
    }
}
