/*
 * ES2 type handler for UI Text that saves alignment, horizontal and vertical overflow, font style
 * and hideFlags. It does not save the string, font or size. Read(reader) gets or creates a Text
 * and delegates to Read(reader, c).
 */
using UnityEngine;
using UnityEngine.UI;

using ES2Internal;

public class ES2UserType_UnityEngineUIText : ES2Type
{
    public override void Write(object obj, ES2Writer writer)
    {
        var component = (Text)obj;

        writer.Write<TextAnchor>(component.alignment);
        writer.Write<HorizontalWrapMode>(component.horizontalOverflow);
        writer.Write<VerticalWrapMode>(component.verticalOverflow);
        writer.Write<FontStyle>(component.fontStyle);
        writer.Write<HideFlags>(component.hideFlags);
    }

    public override object Read(ES2Reader reader)
    {
        var component = ES2Type.GetOrCreate<Text>();
        Read(reader, component);
        return component;
    }

    /// <summary>
    /// Reads the five values in exactly the order Write writes them. Reordering either side would
    /// give every later property the wrong value.
    /// </summary>
    public override void Read(ES2Reader reader, object c)
    {
        var component = (Text)c;

        component.alignment = reader.Read<TextAnchor>();
        component.horizontalOverflow = reader.Read<HorizontalWrapMode>();
        component.verticalOverflow = reader.Read<VerticalWrapMode>();
        component.fontStyle = reader.Read<FontStyle>();
        component.hideFlags = reader.Read<HideFlags>();
    }

    public ES2UserType_UnityEngineUIText() : base(typeof(Text))
    { }
}
