// Stand-in for Easy Save 2's ES2Reader: reads back, in the same order, what ES2Writer wrote
// (the format is described in ES2Writer.cs).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using ES2Internal;

/// <summary>
/// ReadValue chooses how to read by the requested type. An array reads a length and then each
/// element in turn. A UnityEngine.Object reads a kind byte that picks null, the registered ES2Type,
/// or a lookup by name.
/// </summary>
public class ES2Reader : IDisposable
{
    public BinaryReader reader;

    public ES2Reader(Stream stream)
    {
        reader = new BinaryReader(stream, System.Text.Encoding.UTF8, true);
    }

    public T Read<T>()
    {
        return (T)ReadValue(typeof(T));
    }

    public T[] ReadArray<T>()
    {
        return (T[])ReadValue(typeof(T[]));
    }

    public void Dispose()
    {
        reader.Dispose();
    }

    private object ReadValue(Type t)
    {
        if (t.IsEnum) return Enum.ToObject(t, reader.ReadInt64());
        if (t == typeof(bool)) return reader.ReadBoolean();
        if (t == typeof(int)) return reader.ReadInt32();
        if (t == typeof(float)) return reader.ReadSingle();
        if (t == typeof(string)) return reader.ReadBoolean() ? reader.ReadString() : null;
        if (t.IsArray)
        {
            int length = reader.ReadInt32();
            if (length < 0)
            {
                return null;
            }
            Type element = t.GetElementType();
            Array a = Array.CreateInstance(element, length);
            for (int i = 0; i < length; i++)
            {
                a.SetValue(ReadValue(element), i);
            }
            return a;
        }
        if (t == typeof(Vector3)) return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        if (t == typeof(Vector4)) return new Vector4(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        if (t == typeof(Color)) return ReadColor();
        if (t == typeof(Gradient))
        {
            if (!reader.ReadBoolean())
            {
                return null;
            }
            GradientColorKey[] colors = new GradientColorKey[reader.ReadInt32()];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = new GradientColorKey(ReadColor(), reader.ReadSingle());
            }
            GradientAlphaKey[] alphas = new GradientAlphaKey[reader.ReadInt32()];
            for (int i = 0; i < alphas.Length; i++)
            {
                alphas[i] = new GradientAlphaKey(reader.ReadSingle(), reader.ReadSingle());
            }
            Gradient g = new Gradient();
            g.colorKeys = colors;
            g.alphaKeys = alphas;
            return g;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            byte kind = reader.ReadByte();
            if (kind == 0)
            {
                return null;
            }
            if (kind == 1)
            {
                ES2Type es2Type = ES2TypeManager.GetES2Type(t);
                if (es2Type == null)
                {
                    throw new NotSupportedException("ES2 stand-in: no ES2Type is registered for " + t.FullName + ".");
                }
                return es2Type.Read(this);
            }
            return FindByName(t, reader.ReadString());
        }
        // Any other type, such as Vector2, Quaternion, double or long, throws in this stub,
        // whereas Easy Save 2 reads those built-in types.
        throw new NotSupportedException("ES2 stand-in: no way to read type " + t.FullName + ".");
    }

    private Color ReadColor()
    {
        return new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    }

    // A reference written by name: an active GameObject, or a component in the loaded scene, with
    // that name; null when there is none.
    private static UnityEngine.Object FindByName(Type t, string name)
    {
        if (t == typeof(GameObject))
        {
            return GameObject.Find(name);
        }
        if (typeof(Component).IsAssignableFrom(t))
        {
            return UnityEngine.Object.FindObjectsOfType(t).FirstOrDefault(o => o.name == name);
        }
        return null;
    }
}
