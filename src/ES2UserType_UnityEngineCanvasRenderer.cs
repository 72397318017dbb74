/*
 * ES2 type handler for CanvasRenderer that stores only hideFlags. Read(reader) gets or creates a
 * CanvasRenderer and fills it through Read(reader, c), which reads the same single value that
 * Write writes.
 */
using UnityEngine;
using UnityEngine.UI;

using ES2Internal;

public class ES2UserType_UnityEngineCanvasRenderer : ES2Type
{
    public override void Write(object obj , ES2Writer writer)
    {
        var component = (CanvasRenderer)obj;

	writer.Write<HideFlags>(component.hideFlags);
	}

	public override object Read(ES2Reader reader)
	{
        var component = ES2Type.GetOrCreate<CanvasRenderer>();
        Read(reader, component);
        return component;
	}

    public override void Read(ES2Reader reader , object c)
    {
        var component = (CanvasRenderer)c;
			
	component.hideFlags = reader.Read<HideFlags>();
	}

	public ES2UserType_UnityEngineCanvasRenderer() : base(typeof(CanvasRenderer))
	{  }
}
