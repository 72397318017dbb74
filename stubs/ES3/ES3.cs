// Stand-in for Easy Save 3 (ES3): keyed values saved as one JSON object per file under
// Application.persistentDataPath. A relative path is relative to that folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

public static class ES3
{
    // Each file is a JSON object {"key": value, ...}. Values are written like Unity serializes
    // them: public fields only (Color as {"r","g","b","a"}), byte[] as base64, and a Sprite as its
    // texture's PNG with its rect, pivot and pixels per unit.
    private static readonly JsonSerializerOptions Options = MakeOptions();

    public static void Save<T>(string key, T value, string filePath)
    {
        string path = FullPath(filePath);
        JsonObject file = ReadFile(path) ?? new JsonObject();
        // The value is stored bare under its key, whereas Easy Save 3 stores each key as an object
        // that holds a __type and a value.
        file[key] = JsonSerializer.SerializeToNode(value, Options);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, file.ToJsonString(Options));
    }

    public static T Load<T>(string key, string filePath)
    {
        string path = FullPath(filePath);
        JsonObject file = ReadFile(path);
        if (file == null)
        {
            throw new FileNotFoundException("File \"" + filePath + "\" could not be found.", path);
        }
        JsonNode node;
        if (!file.TryGetPropertyValue(key, out node))
        {
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + filePath + "\".");
        }
        return node == null ? default(T) : node.Deserialize<T>(Options);
    }

    public static bool FileExists(string filePath)
    {
        return File.Exists(FullPath(filePath));
    }

    public static void DeleteFile(string filePath)
    {
        string path = FullPath(filePath);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public static bool DirectoryExists(string folderPath)
    {
        return Directory.Exists(FullPath(folderPath));
    }

    public static void DeleteDirectory(string folderPath)
    {
        string path = FullPath(folderPath);
        if (Directory.Exists(path))
        {
            Directory.Delete(path, true);
        }
    }

    private static string FullPath(string filePath)
    {
        return Path.GetFullPath(Path.Combine(Application.persistentDataPath, filePath));
    }

    private static JsonObject ReadFile(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        return JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
    }

    private static JsonSerializerOptions MakeOptions()
    {
        DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
        resolver.Modifiers.Add(FieldsOnly);
        JsonSerializerOptions options = new JsonSerializerOptions();
        options.IncludeFields = true;
        options.NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals;
        options.TypeInfoResolver = resolver;
        options.Converters.Add(new SpriteConverter());
        return options;
    }

    // Unity's serializer keeps public fields and ignores properties; do the same.
    private static void FieldsOnly(JsonTypeInfo info)
    {
        if (info.Kind != JsonTypeInfoKind.Object)
        {
            return;
        }
        for (int i = info.Properties.Count - 1; i >= 0; i--)
        {
            FieldInfo field = info.Properties[i].AttributeProvider as FieldInfo;
            if (field == null || field.IsNotSerialized)
            {
                info.Properties.RemoveAt(i);
            }
        }
    }

    private sealed class SpriteConverter : JsonConverter<Sprite>
    {
        public override void Write(Utf8JsonWriter writer, Sprite value, JsonSerializerOptions options)
        {
            Rect r = value.rect;
            writer.WriteStartObject();
            writer.WriteString("name", value.name);
            writer.WriteString("textureName", value.texture.name);
            writer.WriteBase64String("png", value.texture.EncodeToPNG());
            writer.WriteStartArray("rect");
            writer.WriteNumberValue(r.x);
            writer.WriteNumberValue(r.y);
            writer.WriteNumberValue(r.width);
            writer.WriteNumberValue(r.height);
            writer.WriteEndArray();
            writer.WriteStartArray("pivot");
            writer.WriteNumberValue(r.width == 0 ? 0f : value.pivot.x / r.width);
            writer.WriteNumberValue(r.height == 0 ? 0f : value.pivot.y / r.height);
            writer.WriteEndArray();
            writer.WriteNumber("pixelsPerUnit", value.pixelsPerUnit);
            writer.WriteEndObject();
        }

        public override Sprite Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            JsonElement e = JsonElement.ParseValue(ref reader);
            Texture2D tex = new Texture2D(0, 0);
            if (!tex.LoadImage(e.GetProperty("png").GetBytesFromBase64()))
            {
                throw new FormatException("The saved sprite does not hold a readable PNG.");
            }
            tex.name = e.GetProperty("textureName").GetString();
            JsonElement r = e.GetProperty("rect");
            JsonElement p = e.GetProperty("pivot");
            Sprite sprite = Sprite.Create(tex,
                new Rect(r[0].GetSingle(), r[1].GetSingle(), r[2].GetSingle(), r[3].GetSingle()),
                new Vector2(p[0].GetSingle(), p[1].GetSingle()),
                e.GetProperty("pixelsPerUnit").GetSingle());
            sprite.name = e.GetProperty("name").GetString();
            return sprite;
        }
    }
}
