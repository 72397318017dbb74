// Stand-in for Easy Save 2's ES2Writer: writes values in order to a stream through a
// BinaryWriter; ES2Reader reads them back in the same order.
using System;
using System.IO;
using UnityEngine;
using ES2Internal;

// The format: numbers and bools as BinaryWriter writes them; enums as Int64; a string or
// array starts with a bool or Int32 count (-1 for null); Vector3/4 and Color as their floats;
// a Gradient as its colour and alpha keys. A UnityEngine.Object
// starts with a byte: 0 null, 1 written by the ES2Type registered for the declared type, 2 a
// reference by name (read back by finding a live object of that name).
public class ES2Writer : IDisposable
{
    public BinaryWriter writer;

    public ES2Writer(Stream stream)
    {
        writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true);
    }

    public void Write<T>(T param)
    {
        WriteValue(typeof(T), param);
    }

    public void Write<T>(T[] param)
    {
        WriteValue(typeof(T[]), param);
    }

    public void Dispose()
    {
        writer.Flush();
        writer.Dispose();
    }

    private void WriteValue(Type t, object v)
    {
        if (t.IsEnum)
        {
            writer.Write(Convert.ToInt64(v));
        }
        else if (t == typeof(bool)) writer.Write((bool)v);
        else if (t == typeof(int)) writer.Write((int)v);
        else if (t == typeof(float)) writer.Write((float)v);
        else if (t == typeof(string))
        {
            writer.Write(v != null);
            if (v != null)
            {
                writer.Write((string)v);
            }
        }
        else if (t.IsArray)
        {
            Array a = (Array)v;
            writer.Write(a == null ? -1 : a.Length);
            if (a != null)
            {
                Type element = t.GetElementType();
                foreach (object item in a)
                {
                    WriteValue(element, item);
                }
            }
        }
        else if (t == typeof(Vector3))
        {
            Vector3 x = (Vector3)v;
            Floats(x.x, x.y, x.z);
        }
        else if (t == typeof(Vector4))
        {
            Vector4 x = (Vector4)v;
            Floats(x.x, x.y, x.z, x.w);
        }
        else if (t == typeof(Color))
        {
            Color x = (Color)v;
            Floats(x.r, x.g, x.b, x.a);
        }
        else if (t == typeof(Gradient))
        {
            Gradient g = (Gradient)v;
            writer.Write(g != null);
            if (g != null)
            {
                GradientColorKey[] colors = g.colorKeys;
                writer.Write(colors.Length);
                foreach (GradientColorKey k in colors)
                {
                    Floats(k.color.r, k.color.g, k.color.b, k.color.a, k.time);
                }
                GradientAlphaKey[] alphas = g.alphaKeys;
                writer.Write(alphas.Length);
                foreach (GradientAlphaKey k in alphas)
                {
                    Floats(k.alpha, k.time);
                }
            }
        }
        else if (typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            UnityEngine.Object o = (UnityEngine.Object)v;
            ES2Type es2Type = ES2TypeManager.GetES2Type(t);
            if (o == null)
            {
                writer.Write((byte)0);
            }
            else if (es2Type != null)
            {
                writer.Write((byte)1);
                es2Type.Write(o, this);
            }
            else
            {
                writer.Write((byte)2);
                writer.Write(o.name ?? "");
            }
        }
        else
        {
            throw new NotSupportedException("ES2 stand-in: no way to write type " + t.FullName + ".");
        }
    }

    private void Floats(params float[] values)
    {
        foreach (float f in values)
        {
            writer.Write(f);
        }
    }
}
