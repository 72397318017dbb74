/*
 * ES2 type handler for RectTransform that stores only hideFlags, with no position, size or
 * anchors. Read(reader) gets or creates a RectTransform and fills it through Read(reader, c) from
 * that single value.
 */
using UnityEngine;
using UnityEngine.UI;

using ES2Internal;

public class ES2UserType_UnityEngineRectTransform : ES2Type
{
    public override void Write(object obj , ES2Writer writer)
    {
        var component = (RectTransform)obj;

	writer.Write<HideFlags>(component.hideFlags);
	}

	public override object Read(ES2Reader reader)
	{
        var component = ES2Type.GetOrCreate<RectTransform>();
        Read(reader, component);
        return component;
	}

    public override void Read(ES2Reader reader , object c)
    {
        var component = (RectTransform)c;
			
	component.hideFlags = reader.Read<HideFlags>();
	}

	public ES2UserType_UnityEngineRectTransform() : base(typeof(RectTransform))
	{  }
}
